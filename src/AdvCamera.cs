/*
 * Runs one DirectShow camera behind a PictureBox, showing live frames, recording them to AVI files
 * and saving still snapshots. Frames arrive in cam_NewFrame on the capture device's thread: each
 * replaces the latest bitmap, a copy is handed to the PictureBox through BeginInvoke, and while
 * recording a timestamped copy is queued. StartRecording starts a thread running DoRecord, which
 * drains that queue into AVI files, opening a new file once the split time has passed. Snapshots
 * come either from the device's hardware snapshot event or from the displayed image, and are saved
 * in the format set in Global. StartCapture should run before StartRecording, because the video
 * size is taken from delivered frames.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using AForge.Video.DirectShow;
using AForge.Video;
using AForge.Video.FFMPEG;

using QUAVIRA.Properties;
using System.Drawing.Imaging;

namespace QUAVIRA
{
    class AdvCamera
    {
        private const int DISPOSE_BITMAP = 1;

        private void WriteDebug(string str)
        {
        }

        /// <summary>
        /// Subscribes the overlay painter and the frame handler here; the device only begins
        /// delivering frames when StartCapture calls Start.
        /// </summary>
        public AdvCamera(PictureBox pictureBox, string monikerString, string cameraName)
        {
            mName = cameraName;
            mDisplay = pictureBox;
            mDisplay.Paint += new PaintEventHandler(DrawMessage);
            this.mCamera = new VideoCaptureDevice(monikerString);
            this.mCamera.NewFrame += new NewFrameEventHandler(cam_NewFrame);
            // Both capability lists are read once and cached; GetVideoCapabilities and
            // SetVideoCapability use this cached array.
            this.mVideoCapabilities = mCamera.VideoCapabilities;
            this.mSnapshotCapabilities = mCamera.SnapshotCapabilities;

            //get snapshot resolution.
            if (mSnapshotCapabilities != null && mSnapshotCapabilities.Length > 0)
            {
                foreach (var videoCapabilities in mSnapshotCapabilities)
                {
                    // Only a 640x480 snapshot capability enables hardware snapshots; the last
                    // match wins and the handler is attached once.
                    if (videoCapabilities.FrameSize.Width == 640 && videoCapabilities.FrameSize.Height == 480)
                    {
                        mCamera.ProvideSnapshots = true;
                        mCamera.SnapshotResolution = videoCapabilities;
                        mCamera.SnapshotFrame -= new NewFrameEventHandler(videoDevice_SnapshotFrame);
                        mCamera.SnapshotFrame += new NewFrameEventHandler(videoDevice_SnapshotFrame);
                    }
                }
            }
        }

        public void StartCapture()
        {
            // Clearing the flag makes the next frame re-measure the size, so a resolution picked
            // through SetVideoCapability reaches the recorder.
            mIsResolutionSet = false;
            this.mCamera.Start();
        }

        public void StopCapture()
        {
            // Recording is stopped before the device, so the recorder thread can drain the frames
            // already queued.
            if (mIsRecording)
            {
                StopRecording();
            }
            if (this.mCamera.IsRunning)
            {
                this.mCamera.Stop();
            }
        }

        /// <summary>
        /// Runs on every PictureBox paint and draws over the shown image without changing it: the
        /// clock sits 200 pixels from the right edge and 30 from the bottom, and a blinking marker
        /// appears while recording.
        /// </summary>
        private void DrawMessage(object sender, PaintEventArgs e)
        {
            try
            {
                int x = mDisplay.Width - 200;
                int y = mDisplay.Height - 30;

                using (Font drawFont = new Font("Tahoma", 10, FontStyle.Bold))
                {
                    e.Graphics.DrawString(DateTime.Now.ToString(), drawFont, Brushes.Green, new Point(x, y));
                    if (mIsRecording)
                    {
                        // The counter makes the marker blink: it is hidden while the count is 0 to
                        // 10, shown from 11 to 20, reset to 0 at 20 and then incremented to 1, so
                        // after the first cycle it shows for about ten paints and hides for ten.
                        if (mShowRecordMarkerCount > 10)
                        {
                            e.Graphics.DrawString("[RECORDING]", drawFont, Brushes.Red, new Point(2, 14));

                            if (mShowRecordMarkerCount == 20)
                            {
                                mShowRecordMarkerCount = 0;
                            }
                        }
                        mShowRecordMarkerCount++;
                    }
                }

            }
            catch (Exception)
            { }
        }

        private void cam_NewFrame(object sender, NewFrameEventArgs eventArgs)
        {
            try
            {
                WriteDebug("new frame");

                // The previous latest frame is released before it is replaced, so only one frame
                // copy is held here between events.
                if (mbitmap != null)
                {
                    mbitmap.Dispose();
                }

                // A clone is kept so the frame stays usable after the event handler returns.
                mbitmap = (Bitmap)eventArgs.Frame.Clone();

                if (!mIsResolutionSet)
                {
                    mWidth = mbitmap.Width;
                    mHeight = mbitmap.Height;
                    mIsResolutionSet = true;
                }

                // PictureBox image is a separate clone, swapped on the window's thread so a paint
                // never meets a disposed image.
                Bitmap display = (Bitmap)mbitmap.Clone();
                mDisplay.BeginInvoke(new Action(() =>
                {
                    if (mDisplay.Image != null)
                    {
                        mDisplay.Image.Dispose();
                    }

                    mDisplay.Image = display;
                }));

                if (mIsRecording)
                {
                    // Here the time is drawn into the pixels, so recorded frames carry it. The
                    // live view only gets it painted on top by DrawMessage.
                    int x = mbitmap.Width - 200;
                    int y = mbitmap.Height - 30;
                    Graphics g = Graphics.FromImage(mbitmap);
                    using (Font drawFont = new Font("Tahoma", 10, FontStyle.Bold))
                    {
                        g.DrawString(DateTime.Now.ToString(), drawFont, Brushes.Green, new Point(x, y));
                    }
                    g.Dispose();
 
                    // Each queued clone belongs to the recorder thread, which disposes it after
                    // writing. mbitmap itself is disposed when the next frame arrives.
                    mRecordFrames.Enqueue((Bitmap)mbitmap.Clone());
                }
            }
            catch (InvalidOperationException)
            {

            }
        }

        /// <summary>
        /// Runs on the thread made by StartRecording and is the only consumer of mRecordFrames.
        /// </summary>
        private void DoRecord()
        {
            VideoFileWriter writer = null;
            DateTime start = DateTime.MinValue;
            // The loop waits briefly while the queue is empty; after StopRecording clears the
            // flag, it writes the frames still queued before the file is closed.
            do
            {
                // Because start begins at DateTime.MinValue, the first pass always opens a file.
                // After that a new file opens once more than mVideoSplitTime + 1 minutes have
                // passed; with a split time of 4, files roll over just after 5 minutes.
                if ((DateTime.Now - start).TotalMinutes > Global.mVideoSplitTime + 1)
                {
                    if (writer != null)
                    {
                        writer.Close();
                        writer.Dispose();
                    }
                    writer = new VideoFileWriter();
                    // Width and height come from the first frame since the last start, so frames
                    // must have arrived before recording starts or the file opens with zero size.
                    // Files are written at 12 frames per second regardless of the camera rate.
                    writer.Open(Global.mVideoPath + Global.mVideoName + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".avi", mWidth, mHeight, 12);
                    start = DateTime.Now;
                }

                Bitmap bitmap;
                if (mRecordFrames.TryDequeue(out bitmap))
                {
                    using (bitmap)
                    {
                        // The using block releases the dequeued clone as soon as it has been
                        // written.
                        writer.WriteVideoFrame(bitmap);
                    }
                }
                else
                {
                    Thread.Sleep(10);
                }
            } while (mIsRecording || !mRecordFrames.IsEmpty);

            if (writer != null)
            {
                writer.Close();
                writer.Dispose();
            }
        }

        public void StartRecording()
        {
            // The guard keeps a second call from starting another writer thread while one is
            // running.
            if (!mIsRecording)
            {
                mIsRecording = true;
                Thread recordThread = new Thread(DoRecord);
                recordThread.Start();
            }
        }

        public void StopRecording()
        {
            // This only clears the flag and returns at once; the recorder thread closes the file
            // later, after it has written the queued frames.
            mIsRecording = false;
        }

        public VideoCapabilities[] GetVideoCapabilities()
        {
            return mVideoCapabilities;
        }

        public void SetVideoCapability(int index)
        {
            // The index refers to the cached array from the constructor; an index out of range
            // throws IndexOutOfRangeException.
            mCamera.VideoResolution = mVideoCapabilities[index];
        }

        /// <summary>
        /// Handles frames from the device's hardware snapshot trigger, saving a copy in the
        /// configured format.
        /// </summary>
        void videoDevice_SnapshotFrame(object sender, NewFrameEventArgs eventArgs)
        {
            Bitmap bitmapImage = (Bitmap)eventArgs.Frame.Clone();
            Snapshot(bitmapImage);
            bitmapImage.Dispose();
            // This sleep blocks the thread that raised the snapshot event for one second after
            // each save.
            Thread.Sleep(1000);
        }

        public void Snapshot()
        {
            // The source is the image the UI thread last assigned, so the clock is drawn into a
            // copy here; DrawMessage's overlay is not part of that image.
            using (Bitmap bitmapImage = (Bitmap)mDisplay.Image.Clone())
            {
                int x = bitmapImage.Width - 200;
                int y = bitmapImage.Height - 30;
                Graphics g = Graphics.FromImage(bitmapImage);
                using (Font drawFont = new Font("Tahoma", 10, FontStyle.Bold))
                {
                    g.DrawString(DateTime.Now.ToString(), drawFont, Brushes.Green, new Point(x, y));
                }
                g.Dispose();
            
                Snapshot(bitmapImage);
            }
        }

        /// <summary>
        /// Format codes: 0 saves BMP, 1 saves JPEG, and any other value saves PNG. Files are named
        /// path + name + "_" + a second-resolution timestamp + extension.
        /// </summary>
        void Snapshot(Bitmap bitmap)
        {
            if (Global.mSnapshotType == 0)
            {
                SnapshotBMP(bitmap);
            }
            else if (Global.mSnapshotType == 1)
            {
                SnapshotJPEG(bitmap);
            }
            else
            {
                SnapshotPNG(bitmap);
            }
        }

        void SnapshotBMP(Bitmap bitmap)
        {
            bitmap.Save(Global.mSnapshotPath + Global.mSnapshotName + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".bmp", ImageFormat.Bmp);
        }

        void SnapshotJPEG(Bitmap bitmap)
        {
            ImageCodecInfo myImageCodecInfo;
            Encoder myEncoder;
            EncoderParameter myEncoderParameter;
            EncoderParameters myEncoderParameters;

            // Get an ImageCodecInfo object that represents the JPEG codec.
            myImageCodecInfo = GetEncoderInfo("image/jpeg");

            // Create an Encoder object based on the GUID
            // for the Quality parameter category.
            myEncoder = Encoder.Quality;

            // Create an EncoderParameters object.
            // An EncoderParameters object has an array of EncoderParameter
            // objects. In this case, there is only one
            // EncoderParameter object in the array.
            myEncoderParameters = new EncoderParameters(1);

            // Quality code 0 maps to JPEG quality 25, 1 to 50, and any other value to 75.
            if (Global.mSnapshotQuality == 0)
            {
                myEncoderParameter = new EncoderParameter(myEncoder, 25L);
                myEncoderParameters.Param[0] = myEncoderParameter;
                bitmap.Save(Global.mSnapshotPath + Global.mSnapshotName + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg", myImageCodecInfo, myEncoderParameters);
                myEncoderParameter.Dispose();
            }
            else if (Global.mSnapshotQuality == 1)
            {
                myEncoderParameter = new EncoderParameter(myEncoder, 50L);
                myEncoderParameters.Param[0] = myEncoderParameter;
                bitmap.Save(Global.mSnapshotPath + Global.mSnapshotName + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg", myImageCodecInfo, myEncoderParameters);
                myEncoderParameter.Dispose();
            }
            else
            {
                myEncoderParameter = new EncoderParameter(myEncoder, 75L);
                myEncoderParameters.Param[0] = myEncoderParameter;
                bitmap.Save(Global.mSnapshotPath + Global.mSnapshotName + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg", myImageCodecInfo, myEncoderParameters);
                myEncoderParameter.Dispose();
            }
        }

        void SnapshotPNG(Bitmap bitmap)
        {
            bitmap.Save(Global.mSnapshotPath + Global.mSnapshotName + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".png", ImageFormat.Png);
        }

        /// <summary>
        /// Returns the first installed GDI+ encoder whose MIME type matches exactly, or null if
        /// none does.
        /// </summary>
        private static ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            int j;
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }

        private PictureBox mDisplay;
        private string mName;

        private VideoCaptureDevice mCamera;
        private VideoCapabilities[] mVideoCapabilities;
        private VideoCapabilities[] mSnapshotCapabilities;
        bool mIsResolutionSet = false;
        int mWidth;
        int mHeight;

        /// <summary>
        /// Volatile because the UI thread sets it while the capture and recorder threads read it.
        /// </summary>
        volatile bool mIsRecording = false;
        int mShowRecordMarkerCount = 0;

        public string mRecordingPath = "recording";
        /// <summary>
        /// A thread-safe queue that hands frames from the capture thread (producer) to the recorder
        /// thread (consumer).
        /// </summary>
        ConcurrentQueue<Bitmap> mRecordFrames = new ConcurrentQueue<Bitmap>();

        /// <summary>
        /// The most recent frame, owned by cam_NewFrame and replaced on each event.
        /// </summary>
        Bitmap mbitmap = null;
    }
}
