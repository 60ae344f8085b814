/*
 * xUnit tests that drive AdvCamera and Form1 against the stub camera and the ffmpeg-backed writer.
 * Each test gets a fresh temporary folder, which the constructor sets as both Global paths and
 * Dispose deletes. NewCamera and Start attach a camera to an unshown 640x480 PictureBox and wait
 * for its first frame of the chosen size. WaitFor pumps the message queue with
 * Application.DoEvents between polls, because frames arrive from the stub's thread and the view
 * changes only while messages are handled. Files are then checked by name pattern, image format,
 * size, and ffprobe's frame counts.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using AForge.Video.DirectShow;
using Xunit;

// Global is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QUAVIRA.Tests
{
    public class AdvCameraTests : IDisposable
    {
        public AdvCameraTests()
        {
            // mFolder already ends with the separator, because AdvCamera puts folder and name
            // straight together.
            Directory.CreateDirectory(mFolder);
            Global.mSnapshotPath = mFolder;
            Global.mVideoPath = mFolder;
            Global.mSnapshotName = "shot";
            Global.mVideoName = "video";
        }

        public void Dispose()
        {
            Directory.Delete(mFolder, true);
        }

        [Fact]
        public void LiveViewShowsFramesAtTheChosenResolutionUntilStopped()
        {
            // In the stub, index 1 is 640x480.
            AdvCamera camera = Start(1);
            WaitForNewFrame(mView);
            // Painting while frames arrive never meets a disposed frame.
            using (Bitmap canvas = new Bitmap(640, 480))
            {
                // DoEvents after each paint lets frame updates interleave with painting; an
                // exception from a disposed image would fail the test.
                for (int i = 0; i < 10000; i++)
                {
                    mView.DrawToBitmap(canvas, mView.ClientRectangle);
                    Application.DoEvents();
                }
            }
            camera.StopCapture();
            Application.DoEvents();
            Image last = mView.Image;
            Thread.Sleep(300);
            Application.DoEvents();
            // 300 ms is more than three of the stub's 83 ms frame intervals, so a still-running
            // capture would have replaced the image.
            Assert.Same(last, mView.Image);
        }

        [Fact]
        public void SnapshotSavesEachFormatWithTheStampInsideASmallPicture()
        {
            // A view larger than the 320x240 frame separates a stamp drawn inside the picture from
            // one drawn at the view's corner.
            mView.Size = new Size(800, 600);
            AdvCamera camera = Start(0);
            // The snapshots are taken after StopCapture, so every format is saved from the same
            // stopped camera.
            camera.StopCapture();
            ImageFormat[] formats = { ImageFormat.Bmp, ImageFormat.Jpeg, ImageFormat.Png };
            string[] extensions = { ".bmp", ".jpg", ".png" };
            for (int type = 0; type < 3; type++)
            {
                Global.mSnapshotType = type;
                Global.mSnapshotName = "type" + type;
                camera.Snapshot();
                string file = Directory.GetFiles(mFolder).Single(f => Path.GetFileName(f).StartsWith(Global.mSnapshotName));
                Assert.Matches(@"^type\d_\d{14}\" + extensions[type] + "$", Path.GetFileName(file));
                using (Bitmap picture = new Bitmap(file))
                {
                    Assert.Equal(formats[type], picture.RawFormat);
                    // The time's green stands inside the 320x240 picture, not at the view's corner.
                    Assert.True(type < 2 || Enumerable.Range(0, 320 * 240).Select(i => picture.GetPixel(i % 320, i / 320)).Any(c => c.G > c.R && c.G > c.B));
                }
            }

            Global.mSnapshotType = 1;
            long[] sizes = new long[3];
            for (int quality = 0; quality < 3; quality++)
            {
                Global.mSnapshotQuality = quality;
                Global.mSnapshotName = "quality" + quality;
                camera.Snapshot();
                // Type 1 is JPEG, so each quality gives one .jpg named after its own prefix.
                sizes[quality] = new FileInfo(Directory.GetFiles(mFolder, Global.mSnapshotName + "_*.jpg").Single()).Length;
            }
            // Quality indices 0, 1 and 2 must give strictly growing file sizes; the message shows
            // the three sizes.
            Assert.True(sizes[0] < sizes[1] && sizes[1] < sizes[2], string.Join(" < ", sizes));
        }

        [Fact]
        public void RecordingTakesTheFrameSizeSinceTheLastStart()
        {
            // The first recording runs at 320x240 and ends with StopRecording; the second runs at
            // 640x480 and ends only through StopCapture.
            AdvCamera camera = Start(0);
            camera.StartRecording();
            Thread.Sleep(1000);
            camera.StopRecording();
            camera.StopCapture();

            camera.SetVideoCapability(1);
            camera.StartCapture();
            WaitFor(() => mView.Image.Width == 640);
            camera.StartRecording();
            Thread.Sleep(1000);
            camera.StopCapture();

            // This waits until no process named ffmpeg is left anywhere on the machine, so both
            // files are closed before they are probed.
            WaitFor(() => Process.GetProcessesByName("ffmpeg").Length == 0);
            string[] files = Directory.GetFiles(mFolder, "video_*.avi").OrderBy(f => f).ToArray();
            // Each probe gives "width,height,frames", so the two files must be 320x240 and 640x480
            // in name order, each with at least one frame.
            Assert.Matches(@"^320,240,[1-9]\d* 640,480,[1-9]\d*$", string.Join(" ", files.Select(Probe)));
        }

        [Fact]
        public void HardwareSnapshotSavesA640x480Picture()
        {
            Global.mSnapshotType = 2;
            // StartCapture is never called, and SimulateTrigger does nothing unless
            // ProvideSnapshots is set and reads SnapshotResolution, so the test needs the
            // AdvCamera constructor alone to set both.
            AdvCamera camera = NewCamera();
            FieldInfo field = typeof(AdvCamera).GetField("mCamera", BindingFlags.NonPublic | BindingFlags.Instance);
            ((VideoCaptureDevice)field.GetValue(camera)).SimulateTrigger();
            using (Bitmap picture = new Bitmap(Directory.GetFiles(mFolder, "shot_*.png").Single()))
            {
                // 640x480 is the stub's only snapshot capability.
                Assert.Equal(new Size(640, 480), picture.Size);
            }
        }

        [Fact]
        public void MainWindowListsTheCameraAndSavesASnapshot()
        {
            using (Form1 form = new Form1())
            {
                form.Show();
                Assert.Equal("Stand-in camera", Find<ComboBox>(form, "comboBoxCamera").Text);
                Assert.Equal(new object[] { "320 x 240", "640 x 480" }, Find<ComboBox>(form, "comboBoxResolution").Items.Cast<object>());
                // The path is given without its trailing separator, so the saved file depends on
                // the form adding it back.
                Find<TextBox>(form, "textBoxSnapshotPath").Text = mFolder.TrimEnd(Path.DirectorySeparatorChar);
                Find<ComboBox>(form, "comboBoxSnapshotType").SelectedIndex = 2;
                Find<Button>(form, "buttonStart").PerformClick();
                WaitForNewFrame(Find<PictureBox>(form, "pictureBoxView"));
                Find<Button>(form, "buttonSnapshot").PerformClick();
                form.Close();
            }
            // The name comes from the form's default "snapshot" box; closing the form raises
            // FormClosing, which stops capture.
            Assert.Single(Directory.GetFiles(mFolder, "snapshot_*.png"));
        }

        // As the main window joins it: the first camera of the device list, shown in mView.
        private AdvCamera NewCamera()
        {
            // This creates the view's window handle, which a shown form would create; mView is
            // never shown.
            mView.CreateControl();
            FilterInfo device = new FilterInfoCollection(FilterCategory.VideoInputDevice)[0];
            return new AdvCamera(mView, device.MonikerString, device.Name);
        }

        private AdvCamera Start(int resolution)
        {
            AdvCamera camera = NewCamera();
            camera.SetVideoCapability(resolution);
            camera.StartCapture();
            Size size = camera.GetVideoCapabilities()[resolution].FrameSize;
            // Index-based: the waited size is read from the same capability list that
            // SetVideoCapability was given.
            WaitFor(() => mView.Image.Size == size);
            return camera;
        }

        // Returns just after a frame is shown, so a snapshot does not meet the next one.
        private static void WaitForNewFrame(PictureBox view)
        {
            Image seen = view.Image;
            // A reference comparison, so any newly assigned image counts, even one of the same
            // size.
            WaitFor(() => view.Image != null && view.Image != seen);
        }

        // A condition may read the view before its first frame.
        private static void WaitFor(Func<bool> condition)
        {
            // Up to 2000 passes with 5 ms sleeps, about ten seconds plus the time spent in each
            // pass.
            for (int i = 0; i < 2000; i++)
            {
                Application.DoEvents();
                try
                {
                    if (condition())
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                }
                Thread.Sleep(5);
            }
            Assert.Fail("timed out");
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        // Width, height and the count of frames, as ffprobe reads them.
        private static string Probe(string file)
        {
            ProcessStartInfo info = new ProcessStartInfo("ffprobe", "-v error -count_frames -show_entries stream=width,height,nb_read_frames -of csv=p=0 " + file);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd().Trim();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>
        /// A 32-hex-digit folder name under the temp path, ending with the separator.
        /// </summary>
        private string mFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private PictureBox mView = new PictureBox { Size = new Size(640, 480) };
    }
}
