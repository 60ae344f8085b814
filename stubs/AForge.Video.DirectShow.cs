// Stand-in for AForge.Video.DirectShow, which no registry here serves and which needs Windows:
// one generated camera, not a device. SimulateTrigger stands for its snapshot button.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Threading;

namespace AForge.Video.DirectShow
{
    public static class FilterCategory
    {
        /// <summary>
        /// This stub makes a new random Guid on each run and only compares it with itself, unlike
        /// AForge, where this is the fixed DirectShow video input category id.
        /// </summary>
        public static readonly Guid VideoInputDevice = Guid.NewGuid();
    }

    public class FilterInfo
    {
        public FilterInfo(string name, string monikerString)
        {
            Name = name;
            MonikerString = monikerString;
        }

        public string Name { get; private set; }
        public string MonikerString { get; private set; }
    }

    public class FilterInfoCollection : List<FilterInfo>
    {
        public FilterInfoCollection(Guid category)
        {
            if (category == FilterCategory.VideoInputDevice)
            {
                Add(new FilterInfo("Stand-in camera", "stand-in"));
            }
        }
    }

    public class VideoCapabilities
    {
        public VideoCapabilities(int width, int height)
        {
            FrameSize = new Size(width, height);
        }

        public Size FrameSize { get; private set; }
    }

    public class VideoCaptureDevice
    {
        public VideoCaptureDevice(string monikerString)
        {
            // monikerString is ignored and the capabilities are fixed; AForge queries them from
            // the device that the moniker names.
            VideoCapabilities = new[] { new VideoCapabilities(320, 240), new VideoCapabilities(640, 480) };
            SnapshotCapabilities = new[] { new VideoCapabilities(640, 480) };
        }

        public event NewFrameEventHandler NewFrame;
        public event NewFrameEventHandler SnapshotFrame;

        public VideoCapabilities[] VideoCapabilities { get; private set; }
        public VideoCapabilities[] SnapshotCapabilities { get; private set; }
        public VideoCapabilities VideoResolution { get; set; }
        public VideoCapabilities SnapshotResolution { get; set; }
        public bool ProvideSnapshots { get; set; }

        public bool IsRunning { get { return mThread != null; } }

        public void Start()
        {
            if (mThread == null)
            {
                Size size = (VideoResolution ?? VideoCapabilities[0]).FrameSize;
                mStop = false;
                mThread = new Thread(() => Run(size));
                mThread.IsBackground = true;
                mThread.Start();
            }
        }

        public void Stop()
        {
            if (mThread != null)
            {
                mStop = true;
                mThread.Join();
                mThread = null;
            }
        }

        public void SimulateTrigger()
        {
            if (ProvideSnapshots)
            {
                Raise(SnapshotFrame, SnapshotResolution.FrameSize, 0);
            }
        }

        private void Run(Size size)
        {
            for (int count = 0; !mStop; count++)
            {
                Raise(NewFrame, size, count);
                // An 83 ms pause gives about 12 frames a second, where AForge delivers frames at
                // the device's own pace.
                Thread.Sleep(83);
            }
        }

        private void Raise(NewFrameEventHandler handler, Size size, int count)
        {
            using (Bitmap frame = new Bitmap(size.Width, size.Height, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(frame))
                using (Brush background = new LinearGradientBrush(Point.Empty, new Point(size.Width, size.Height), Color.Navy, Color.DarkRed))
                {
                    g.FillRectangle(background, 0, 0, size.Width, size.Height);
                    g.FillRectangle(Brushes.White, count * 8 % size.Width, 0, 16, size.Height);
                }
                if (handler != null)
                {
                    handler(this, new NewFrameEventArgs(frame));
                }
            }
        }

        private volatile bool mStop;
        private Thread mThread;
    }
}
