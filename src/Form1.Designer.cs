using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAVIRA
{
    partial class Form1
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.pictureBoxView = new PictureBox();
            this.comboBoxCamera = new ComboBox();
            this.comboBoxResolution = new ComboBox();
            this.buttonStart = new Button();
            this.buttonStop = new Button();
            this.buttonSnapshot = new Button();
            this.buttonRecord = new Button();
            this.buttonStopRecording = new Button();
            this.comboBoxSnapshotType = new ComboBox();
            this.comboBoxSnapshotQuality = new ComboBox();
            this.labelSnapshot = new Label();
            this.textBoxSnapshotPath = new TextBox();
            this.textBoxSnapshotName = new TextBox();
            this.labelSplitTime = new Label();
            this.numericUpDownSplitTime = new NumericUpDown();
            this.labelVideo = new Label();
            this.textBoxVideoPath = new TextBox();
            this.textBoxVideoName = new TextBox();
            this.SuspendLayout();
            this.pictureBoxView.Location = new Point(12, 41);
            this.pictureBoxView.Name = "pictureBoxView";
            this.pictureBoxView.Size = new Size(640, 480);
            this.comboBoxCamera.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxCamera.Location = new Point(12, 12);
            this.comboBoxCamera.Name = "comboBoxCamera";
            this.comboBoxCamera.SelectedIndexChanged += new EventHandler(this.comboBoxCamera_SelectedIndexChanged);
            this.comboBoxResolution.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxResolution.Location = new Point(139, 12);
            this.comboBoxResolution.Name = "comboBoxResolution";
            this.comboBoxResolution.Size = new Size(90, 21);
            this.buttonStart.Location = new Point(235, 11);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Text = "Start";
            this.buttonStart.Click += new EventHandler(this.buttonStart_Click);
            this.buttonStop.Location = new Point(316, 11);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Text = "Stop";
            this.buttonStop.Click += new EventHandler(this.buttonStop_Click);
            this.buttonSnapshot.Location = new Point(397, 11);
            this.buttonSnapshot.Name = "buttonSnapshot";
            this.buttonSnapshot.Text = "Snapshot";
            this.buttonSnapshot.Click += new EventHandler(this.buttonSnapshot_Click);
            this.buttonRecord.Location = new Point(478, 11);
            this.buttonRecord.Name = "buttonRecord";
            this.buttonRecord.Text = "Record";
            this.buttonRecord.Click += new EventHandler(this.buttonRecord_Click);
            this.buttonStopRecording.Location = new Point(559, 11);
            this.buttonStopRecording.Name = "buttonStopRecording";
            this.buttonStopRecording.Size = new Size(93, 23);
            this.buttonStopRecording.Text = "Stop recording";
            this.buttonStopRecording.Click += new EventHandler(this.buttonStopRecording_Click);
            this.comboBoxSnapshotType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxSnapshotType.Items.AddRange(new object[] { "BMP", "JPEG", "PNG" });
            this.comboBoxSnapshotType.Location = new Point(12, 530);
            this.comboBoxSnapshotType.Name = "comboBoxSnapshotType";
            this.comboBoxSnapshotType.Size = new Size(60, 21);
            this.comboBoxSnapshotQuality.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxSnapshotQuality.Items.AddRange(new object[] { "Low quality", "Medium quality", "High quality" });
            this.comboBoxSnapshotQuality.Location = new Point(78, 530);
            this.comboBoxSnapshotQuality.Name = "comboBoxSnapshotQuality";
            this.comboBoxSnapshotQuality.Size = new Size(110, 21);
            this.labelSnapshot.Location = new Point(194, 533);
            this.labelSnapshot.Name = "labelSnapshot";
            this.labelSnapshot.Text = "Snapshots";
            this.textBoxSnapshotPath.Location = new Point(330, 530);
            this.textBoxSnapshotPath.Name = "textBoxSnapshotPath";
            this.textBoxSnapshotPath.Size = new Size(200, 20);
            this.textBoxSnapshotName.Location = new Point(536, 530);
            this.textBoxSnapshotName.Name = "textBoxSnapshotName";
            this.textBoxSnapshotName.Size = new Size(116, 20);
            this.textBoxSnapshotName.Text = "snapshot";
            this.labelSplitTime.Location = new Point(12, 560);
            this.labelSplitTime.Name = "labelSplitTime";
            this.labelSplitTime.Text = "Split minutes";
            this.numericUpDownSplitTime.Location = new Point(110, 557);
            this.numericUpDownSplitTime.Name = "numericUpDownSplitTime";
            this.numericUpDownSplitTime.Size = new Size(50, 20);
            this.labelVideo.Location = new Point(194, 560);
            this.labelVideo.Name = "labelVideo";
            this.labelVideo.Text = "Videos";
            this.textBoxVideoPath.Location = new Point(330, 557);
            this.textBoxVideoPath.Name = "textBoxVideoPath";
            this.textBoxVideoPath.Size = new Size(200, 20);
            this.textBoxVideoName.Location = new Point(536, 557);
            this.textBoxVideoName.Name = "textBoxVideoName";
            this.textBoxVideoName.Size = new Size(116, 20);
            this.textBoxVideoName.Text = "video";
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(664, 590);
            this.Controls.Add(this.textBoxVideoName);
            this.Controls.Add(this.textBoxVideoPath);
            this.Controls.Add(this.labelVideo);
            this.Controls.Add(this.numericUpDownSplitTime);
            this.Controls.Add(this.labelSplitTime);
            this.Controls.Add(this.textBoxSnapshotName);
            this.Controls.Add(this.textBoxSnapshotPath);
            this.Controls.Add(this.labelSnapshot);
            this.Controls.Add(this.comboBoxSnapshotQuality);
            this.Controls.Add(this.comboBoxSnapshotType);
            this.Controls.Add(this.buttonStopRecording);
            this.Controls.Add(this.buttonRecord);
            this.Controls.Add(this.buttonSnapshot);
            this.Controls.Add(this.buttonStop);
            this.Controls.Add(this.buttonStart);
            this.Controls.Add(this.comboBoxResolution);
            this.Controls.Add(this.comboBoxCamera);
            this.Controls.Add(this.pictureBoxView);
            this.Name = "Form1";
            this.Text = "QUAVIRA";
            this.FormClosing += new FormClosingEventHandler(this.Form1_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private PictureBox pictureBoxView;
        private ComboBox comboBoxCamera;
        private ComboBox comboBoxResolution;
        private Button buttonStart;
        private Button buttonStop;
        private Button buttonSnapshot;
        private Button buttonRecord;
        private Button buttonStopRecording;
        private ComboBox comboBoxSnapshotType;
        private ComboBox comboBoxSnapshotQuality;
        private Label labelSnapshot;
        private TextBox textBoxSnapshotPath;
        private TextBox textBoxSnapshotName;
        private Label labelSplitTime;
        private NumericUpDown numericUpDownSplitTime;
        private Label labelVideo;
        private TextBox textBoxVideoPath;
        private TextBox textBoxVideoName;
    }
}
