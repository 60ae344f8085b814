/*
 * Static settings shared across the process, read by AdvCamera when naming, encoding and splitting
 * snapshot and video files.
 */
namespace QUAVIRA
{
    class Global
    {
        public static int mSnapshotType = 0; //B=0,J=1,P=2
        public static int mSnapshotQuality = 0; //0,1,2
        public static string mSnapshotPath;
        public static string mSnapshotName;
        public static string mVideoPath;
        public static string mVideoName;
        public static int mVideoSplitTime = 0;
    }
}
