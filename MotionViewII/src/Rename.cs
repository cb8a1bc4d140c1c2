/*
 * A modal name prompt: the caller reads FileName and canceled once it closes, and Enter or Escape
 * act as OK or Cancel.
 */
using System;
using System.Windows.Forms;

namespace MotionViewII
{
    // Asks for a file's new name; canceled stays as the caller set it unless OK is pressed.
    public class Rename : Form
    {
        public TextBox FileName;
        public bool canceled = true;
        private Button OkButton;
        private Button CancelBtn;
        private FlowLayoutPanel panel;

        public Rename()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Only OK clears the flag, so Cancel, Escape or the title bar's close button leave it
            // unchanged.
            canceled = false;
        }

        private void InitializeComponent()
        {
            this.panel = new FlowLayoutPanel();
            this.FileName = new TextBox();
            this.OkButton = new Button();
            this.CancelBtn = new Button();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            this.panel.AutoSize = true;
            this.panel.Controls.Add(this.FileName);
            this.panel.Controls.Add(this.OkButton);
            this.panel.Controls.Add(this.CancelBtn);
            this.panel.Padding = new Padding(10);
            this.FileName.Name = "FileName";
            this.FileName.Width = 260;
            this.OkButton.DialogResult = DialogResult.OK;
            this.OkButton.Name = "OkButton";
            this.OkButton.Text = "OK";
            this.OkButton.Click += new EventHandler(this.OkButton_Click);
            this.CancelBtn.DialogResult = DialogResult.Cancel;
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Text = "Cancel";
            this.AcceptButton = this.OkButton;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.CancelBtn;
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "Rename";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Rename";
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
