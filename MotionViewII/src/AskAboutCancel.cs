/*
 * Fixed, always-on-top dialog with no control box, which a long job shows and then polls through
 * its public canceled flag.
 */
using System;
using System.Windows.Forms;

namespace MotionViewII
{
    // Shown while a long job runs; its Cancel button sets canceled for the job's loop to see.
    public class AskAboutCancel : Form
    {
        public bool canceled;
        private Label message;
        private Button CancelBtn;
        private FlowLayoutPanel panel;

        public AskAboutCancel()
        {
            InitializeComponent();
        }

        private void CancelBtn_Click(object sender, EventArgs e)
        {
            canceled = true;
            Hide();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // Reset only on becoming visible, so a Cancel from an earlier job never carries over.
            // The Hide in CancelBtn_Click leaves the flag true for the loop to read.
            if (Visible)
                canceled = false;
            base.OnVisibleChanged(e);
        }

        private void InitializeComponent()
        {
            this.panel = new FlowLayoutPanel();
            this.message = new Label();
            this.CancelBtn = new Button();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            this.panel.AutoSize = true;
            this.panel.Controls.Add(this.message);
            this.panel.Controls.Add(this.CancelBtn);
            this.panel.FlowDirection = FlowDirection.TopDown;
            this.panel.Padding = new Padding(10);
            this.message.AutoSize = true;
            this.message.Text = "Working, please wait...";
            this.CancelBtn.DialogResult = DialogResult.Cancel;
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Text = "Cancel";
            this.CancelBtn.Click += new EventHandler(this.CancelBtn_Click);
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.CancelBtn;
            this.ControlBox = false;
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "AskAboutCancel";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Please Wait";
            this.TopMost = true;
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
