// Stand-in for AForge.Video, which no registry here serves: the frame event that a video
// source raises, with only the members that QUAVIRA calls.
using System;
using System.Drawing;

namespace AForge.Video
{
    public delegate void NewFrameEventHandler(object sender, NewFrameEventArgs eventArgs);

    public class NewFrameEventArgs : EventArgs
    {
        public NewFrameEventArgs(Bitmap frame)
        {
            Frame = frame;
        }

        /// <summary>
        /// Belongs to the source and is disposed after the event; a handler keeps a clone.
        /// </summary>
        public Bitmap Frame { get; private set; }
    }
}
