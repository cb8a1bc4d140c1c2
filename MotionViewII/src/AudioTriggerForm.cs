/*
 * Hosts one AudioTrigger filling the window and takes PlayBack's icon; a user close only hides it,
 * so the same control and its threshold come back at the next Show.
 */
using System.Windows.Forms;

namespace MotionViewII
{
    // The audio trigger's window: arm it and set the sound level that starts a recording.
    public class AudioTriggerForm : Form
    {
        public AudioTrigger.AudioTrigger audioTrigger1;

        public AudioTriggerForm(PlayBack playBack)
        {
            InitializeComponent();
            Icon = playBack.Icon;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }

        private void InitializeComponent()
        {
            this.audioTrigger1 = new AudioTrigger.AudioTrigger();
            this.SuspendLayout();
            this.audioTrigger1.Dock = DockStyle.Fill;
            this.audioTrigger1.Name = "audioTrigger1";
            this.ClientSize = new System.Drawing.Size(320, 110);
            this.Controls.Add(this.audioTrigger1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "AudioTriggerForm";
            this.Text = "Audio Trigger";
            this.ResumeLayout(false);
        }
    }
}
