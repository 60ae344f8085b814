/*
 * Main window that ties the camera list, the resolution list and the capture, snapshot and
 * recording buttons to one AdvCamera at a time. The device list is read once and the first camera
 * is selected in the constructor; each selection builds a fresh AdvCamera and refills the
 * resolutions from it. Before the Start, Snapshot and Record clicks, ApplySettings copies the
 * form's snapshot and video fields into the static Global fields; the two stop buttons copy
 * nothing. ShowRunning switches the controls between the stopped and running layouts, and closing
 * the window stops capture.
 */
using System;
using System.IO;
using System.Windows.Forms;

using AForge.Video.DirectShow;

namespace QUAVIRA
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
            // Index 0 is BMP and low quality; the test suite pairs type indices 0, 1 and 2 with
            // .bmp, .jpg and .png.
            comboBoxSnapshotType.SelectedIndex = 0;
            comboBoxSnapshotQuality.SelectedIndex = 0;
            textBoxSnapshotPath.Text = Environment.CurrentDirectory + Path.DirectorySeparatorChar;
            textBoxVideoPath.Text = textBoxSnapshotPath.Text;
            // mDevices is a field initializer, so it has already been enumerated when the
            // constructor body runs.
            foreach (FilterInfo device in mDevices)
            {
                comboBoxCamera.Items.Add(device.Name);
            }
            if (mDevices.Count > 0)
            {
                // Setting the index raises SelectedIndexChanged, which creates mCamera; with no
                // device, mCamera stays null.
                comboBoxCamera.SelectedIndex = 0;
            }
            // This call must follow the selection above, because it enables Start only when
            // mCamera is not null.
            ShowRunning(false);
        }

        private void comboBoxCamera_SelectedIndexChanged(object sender, EventArgs e)
        {
            FilterInfo device = mDevices[comboBoxCamera.SelectedIndex];
            // The camera list is disabled while running, so the replaced camera is already stopped
            // when this happens.
            mCamera = new AdvCamera(pictureBoxView, device.MonikerString, device.Name);
            comboBoxResolution.Items.Clear();
            foreach (VideoCapabilities capabilities in mCamera.GetVideoCapabilities())
            {
                comboBoxResolution.Items.Add(capabilities.FrameSize.Width + " x " + capabilities.FrameSize.Height);
            }
            // With an empty capability list, setting index 0 throws ArgumentOutOfRangeException.
            comboBoxResolution.SelectedIndex = 0;
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            ApplySettings();
            // The resolution is set before StartCapture, and only here, so a new choice takes
            // effect at the next Start.
            mCamera.SetVideoCapability(comboBoxResolution.SelectedIndex);
            mCamera.StartCapture();
            ShowRunning(true);
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            mCamera.StopCapture();
            ShowRunning(false);
        }

        private void buttonSnapshot_Click(object sender, EventArgs e)
        {
            ApplySettings();
            mCamera.Snapshot();
        }

        private void buttonRecord_Click(object sender, EventArgs e)
        {
            ApplySettings();
            mCamera.StartRecording();
        }

        private void buttonStopRecording_Click(object sender, EventArgs e)
        {
            mCamera.StopRecording();
        }

        private void ApplySettings()
        {
            Global.mSnapshotType = comboBoxSnapshotType.SelectedIndex;
            Global.mSnapshotQuality = comboBoxSnapshotQuality.SelectedIndex;
            Global.mSnapshotPath = WithSeparator(textBoxSnapshotPath.Text);
            Global.mSnapshotName = textBoxSnapshotName.Text;
            Global.mVideoPath = WithSeparator(textBoxVideoPath.Text);
            Global.mVideoName = textBoxVideoName.Text;
            // The cast truncates the decimal Value; with the NumericUpDown defaults (0 to 100, no
            // decimal places), it is a whole number of minutes.
            Global.mVideoSplitTime = (int)numericUpDownSplitTime.Value;
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // mCamera is null when no camera was ever selected.
            if (mCamera != null)
            {
                mCamera.StopCapture();
            }
        }

        // AdvCamera puts folder and file name straight together.
        private static string WithSeparator(string folder)
        {
            // For example, "/tmp/shots" becomes "/tmp/shots/" and "/tmp/shots/" stays as it is; an
            // empty box becomes the separator alone.
            return folder.EndsWith(Path.DirectorySeparatorChar.ToString()) ? folder : folder + Path.DirectorySeparatorChar;
        }

        // Snapshot and recording need a shown frame; camera and resolution are set while stopped.
        private void ShowRunning(bool running)
        {
            comboBoxCamera.Enabled = !running;
            comboBoxResolution.Enabled = !running;
            buttonStart.Enabled = !running && mCamera != null;
            buttonStop.Enabled = running;
            buttonSnapshot.Enabled = running;
            buttonRecord.Enabled = running;
            // Stop recording is enabled for the whole run, whether or not a recording is in
            // progress.
            buttonStopRecording.Enabled = running;
        }

        /// <summary>
        /// The list is enumerated once, so cameras attached later are not listed until the form is
        /// created again.
        /// </summary>
        private FilterInfoCollection mDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
        private AdvCamera mCamera;
    }
}
