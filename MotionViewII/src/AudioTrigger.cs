/*
 * Runs a timer only while Armed is checked; each tick shows the microphone level on LevelBar and
 * raises AudioTriggerEvent when the level goes from below Threshold to at or above it.
 */
using System;
using System.Windows.Forms;

namespace AudioTrigger
{
    // While armed, watches the microphone's sound level and raises AudioTriggerEvent each time the
    // level rises past the threshold.
    public class AudioTrigger : UserControl
    {
        public delegate void AudioTriggerDetected(object sender, EventArgs e);
        public event AudioTriggerDetected AudioTriggerEvent;

        public CheckBox Armed;
        public TrackBar Threshold;
        private ProgressBar LevelBar;
        private Timer levelTimer;
        bool above;

        public AudioTrigger()
        {
            InitializeComponent();
        }

        private void levelTimer_Tick(object sender, EventArgs e)
        {
            // Held to 0-100 because a ProgressBar rejects values outside its range.
            int level = Math.Max(0, Math.Min(100, Microphone.Microphone.Level));
            LevelBar.Value = level;
            bool wasAbove = above;
            // With threshold 50, levels 40, 60, 70 raise the event once, at 60; it can fire again
            // only after a level under 50.
            above = level >= Threshold.Value;
            if (above && !wasAbove && Armed.Checked && AudioTriggerEvent != null)
                AudioTriggerEvent(this, EventArgs.Empty);
        }

        private void Armed_CheckedChanged(object sender, EventArgs e)
        {
            levelTimer.Enabled = Armed.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                levelTimer.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.Armed = new CheckBox();
            this.Threshold = new TrackBar();
            this.LevelBar = new ProgressBar();
            this.levelTimer = new Timer();
            ((System.ComponentModel.ISupportInitialize)(this.Threshold)).BeginInit();
            this.SuspendLayout();
            this.Armed.AutoSize = true;
            this.Armed.Dock = DockStyle.Top;
            this.Armed.Name = "Armed";
            this.Armed.Text = "Start recording when the sound passes the threshold";
            this.Armed.CheckedChanged += new EventHandler(this.Armed_CheckedChanged);
            this.Threshold.Dock = DockStyle.Top;
            this.Threshold.Maximum = 100;
            this.Threshold.Name = "Threshold";
            this.Threshold.TickFrequency = 10;
            this.Threshold.Value = 50;
            this.LevelBar.Dock = DockStyle.Top;
            this.LevelBar.Name = "LevelBar";
            this.levelTimer.Tick += new EventHandler(this.levelTimer_Tick);
            this.Controls.Add(this.Threshold);
            this.Controls.Add(this.LevelBar);
            this.Controls.Add(this.Armed);
            this.Name = "AudioTrigger";
            this.Size = new System.Drawing.Size(300, 100);
            ((System.ComponentModel.ISupportInitialize)(this.Threshold)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
