// Stand-in for AForge.Video.FFMPEG, which no registry here serves and which wraps Windows
// builds of FFmpeg's libraries: the video file writer, handing on to Debian's ffmpeg program.
// Frames go to it as raw 24-bit BGR on its standard input; it writes MPEG-4 video into the file.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace AForge.Video.FFMPEG
{
    public class VideoFileWriter : IDisposable
    {
        public void Open(string fileName, int width, int height, int frameRate)
        {
            ProcessStartInfo info = new ProcessStartInfo("ffmpeg", string.Format(
                "-loglevel error -y -f rawvideo -pix_fmt bgr24 -s {0}x{1} -r {2} -i - -c:v mpeg4 \"{3}\"",
                width, height, frameRate, fileName));
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            mProcess = Process.Start(info);
            mWidth = width;
            mHeight = height;
        }

        public void WriteVideoFrame(Bitmap frame)
        {
            if (frame.Width != mWidth || frame.Height != mHeight)
            {
                throw new ArgumentException("The frame is not of the video's size.");
            }
            BitmapData data = frame.LockBits(new Rectangle(0, 0, mWidth, mHeight), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            try
            {
                byte[] row = new byte[mWidth * 3];
                for (int y = 0; y < mHeight; y++)
                {
                    Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                    mProcess.StandardInput.BaseStream.Write(row, 0, row.Length);
                }
            }
            finally
            {
                frame.UnlockBits(data);
            }
        }

        /// <summary>
        /// Ends ffmpeg's input and waits for it, so the file is whole when this returns.
        /// </summary>
        public void Close()
        {
            if (mProcess != null)
            {
                mProcess.StandardInput.Close();
                mProcess.WaitForExit();
                mProcess.Dispose();
                mProcess = null;
            }
        }

        public void Dispose()
        {
            Close();
        }

        private Process mProcess;
        private int mWidth;
        private int mHeight;
    }
}
