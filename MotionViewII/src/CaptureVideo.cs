/*
 * Builds a grid of capture controls, one per PlayBack player, each under a drop-down that connects
 * the chosen camera. StartRecording fixes the connected cameras in taken, copies them into
 * recording and starts each into a file of one timestamped take. The take ends through
 * StopRecording, which ends every camera still listed, or as each camera's end event removes it
 * until none is left; both paths call beginEnding, which tells PlayBack once per take, and finish,
 * which stores each camera's file name and tells PlayBack again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace MotionViewII
{
    // The capture window: one camera panel (Cam) a player, each with the camera chosen for it.
    // A recording takes every connected camera at once into the form's captureFolder, one file a
    // camera named with its cam tag, and ends with the form's recordingIsFinishing/Finished.
    public class CaptureVideo : Form
    {
        public CaptureControl.CaptureControl[] Cam;
        public bool IsRecording;
        PlayBack playBack;
        ComboBox[] cameraChoice;
        List<int> recording = new List<int>();
        int[] taken;
        bool ending;
        private TableLayoutPanel grid;
        private FlowLayoutPanel buttons;
        private CheckBox recordAudio;
        private Button DoneButton;

        public CaptureVideo(PlayBack playBack)
        {
            this.playBack = playBack;
            InitializeComponent();
            int n = playBack.Ucontrols.Length;
            Cam = new CaptureControl.CaptureControl[n];
            cameraChoice = new ComboBox[n];
            // Up to four columns and as many rows as needed: six cameras give 4 columns and
            // (6+3)/4 = 2 rows, cells placed at i % 4, i / 4.
            grid.ColumnCount = Math.Min(n, 4);
            grid.RowCount = (n + 3) / 4;
            for (int i = 0; i < grid.ColumnCount; i++)
                grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / grid.ColumnCount));
            for (int i = 0; i < grid.RowCount; i++)
                grid.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / grid.RowCount));
            for (int i = 0; i < n; i++)
            {
                Cam[i] = new CaptureControl.CaptureControl { Dock = DockStyle.Fill, Name = "Cam" + (i + 1) };
                Cam[i].axMotionCapture1.VideoCaptureEnd += camera_VideoCaptureEnd;
                // Tag holds the camera index for the selection handler; entry 0 means no camera,
                // so entry k connects device k-1.
                cameraChoice[i] = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, Tag = i, Name = "cameraChoice" + (i + 1) };
                cameraChoice[i].Items.Add("Camera " + (i + 1) + ": none");
                cameraChoice[i].Items.AddRange(Cam[i].axMotionCapture1.MCAP_CameraList.ToArray());
                // Set before the handler is attached, so building the window connects nothing.
                cameraChoice[i].SelectedIndex = 0;
                cameraChoice[i].SelectedIndexChanged += cameraChoice_SelectedIndexChanged;
                Panel cell = new Panel { Dock = DockStyle.Fill };
                cell.Controls.Add(Cam[i]);
                cell.Controls.Add(cameraChoice[i]);
                grid.Controls.Add(cell, i % 4, i / 4);
            }
        }

        bool connected(int i)
        {
            return Cam[i].axMotionCapture1.MCAP_QueryConnected();
        }

        private void cameraChoice_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox choice = (ComboBox)sender;
            MotionCapture2010.MotionCapture2010 camera = Cam[(int)choice.Tag].axMotionCapture1;
            if (connected((int)choice.Tag))
                camera.MCAP_DisconnectCamera();
            // The audio choice is read at connection time, so changing recordAudio affects only
            // cameras chosen afterwards.
            if (choice.SelectedIndex > 0)
                camera.MCAP_ConnectCamera(choice.SelectedIndex - 1, Path.Combine(Path.GetTempPath(), "capture" + choice.Tag + ".avi"), 30, recordAudio.Checked);
        }

        // Starts recording every connected camera; false when none is connected.
        public bool StartRecording(int timeLimitSecs)
        {
            if (IsRecording)
                return true;
            // Only cameras connected at this moment take part; with none, nothing changes and the
            // caller gets false.
            taken = Enumerable.Range(0, Cam.Length).Where(connected).ToArray();
            if (taken.Length == 0)
                return false;
            recording = taken.ToList();
            Directory.CreateDirectory(playBack.captureFolder);
            // All files of a take share this stem and differ by cam tag: camera 2, with prefix
            // _cam and no suffix, ends in _cam2.avi.
            string take = playBack.captureFolder + "\\" + DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss");
            IsRecording = true;
            ending = false;
            foreach (int i in taken)
            {
                Cam[i].axMotionCapture1.MCAP_NewCaptureFile(take + playBack.camFilePrefix + (i + 1) + playBack.camFileSuffix + ".avi");
                Cam[i].axMotionCapture1.MCAP_StartCapture(timeLimitSecs);
            }
            return true;
        }

        public void StopRecording()
        {
            if (!IsRecording)
                return;
            beginEnding();
            // A copy is walked, so the loop holds even if an end call raises VideoCaptureEnd and
            // shrinks recording meanwhile.
            foreach (int i in recording.ToList())
                Cam[i].axMotionCapture1.MCAP_EndCapture();
            finish();
        }

        void beginEnding()
        {
            if (!ending)
                playBack.recordingIsFinishing();
            ending = true;
        }

        // A camera reached the time limit; the recording ends when the last one has.
        private void camera_VideoCaptureEnd(object sender, EventArgs e)
        {
            if (!IsRecording)
                return;
            beginEnding();
            // The camera is found by comparing sender, so an end from a camera not in the take, or
            // a repeated one, removes nothing.
            recording.RemoveAll(i => Cam[i].axMotionCapture1 == sender);
            if (recording.Count == 0)
                finish();
        }

        void finish()
        {
            if (!IsRecording)
                return;
            IsRecording = false;
            // taken, not recording, names the files, since recording may be empty by now.
            foreach (int i in taken)
                Cam[i].lastFileCaptured = Cam[i].axMotionCapture1.MCAP_videoFileName;
            playBack.recordingIsFinished();
        }

        public void DisconnectCamerasAndAudio()
        {
            StopRecording();
            // Index 0 is the none entry, so its handler disconnects a connected camera; boxes
            // already at 0 raise no change.
            foreach (ComboBox choice in cameraChoice)
                choice.SelectedIndex = 0;
        }

        // While open, the window shows each camera's picture; the form takes them back when it closes.
        protected override void OnVisibleChanged(EventArgs e)
        {
            // PlayBack moves each VideoPanel into its own panels; showing this window pulls them
            // back under their capture controls until PlayBack's PreviewLive handler moves them
            // out again.
            if (Visible)
                foreach (CaptureControl.CaptureControl c in Cam)
                    c.VideoPanel.Parent = c;
            base.OnVisibleChanged(e);
        }

        private void DoneButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.grid = new TableLayoutPanel();
            this.buttons = new FlowLayoutPanel();
            this.recordAudio = new CheckBox();
            this.DoneButton = new Button();
            this.buttons.SuspendLayout();
            this.SuspendLayout();
            this.grid.Dock = DockStyle.Fill;
            this.grid.Name = "grid";
            this.buttons.AutoSize = true;
            this.buttons.Controls.Add(this.DoneButton);
            this.buttons.Controls.Add(this.recordAudio);
            this.buttons.Dock = DockStyle.Bottom;
            this.recordAudio.AutoSize = true;
            this.recordAudio.Name = "recordAudio";
            this.recordAudio.Text = "Record sound with the cameras chosen next";
            this.DoneButton.Name = "DoneButton";
            this.DoneButton.Text = "Done";
            this.DoneButton.Click += new EventHandler(this.DoneButton_Click);
            this.ClientSize = new System.Drawing.Size(900, 480);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.buttons);
            this.Name = "CaptureVideo";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Cameras";
            this.buttons.ResumeLayout(false);
            this.buttons.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
