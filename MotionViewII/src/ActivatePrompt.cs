/*
 * Fixed dialog closed by OK. The caller reads its three public radio buttons to learn the choice;
 * ActivateNow starts checked.
 */
using System.Windows.Forms;

namespace MotionViewII
{
    // Shown when no licence is found: activate the program, use a USB key, or run in trial mode.
    public class ActivatePrompt : Form
    {
        public RadioButton ActivateNow;
        public RadioButton UsbKey;
        public RadioButton RunInTrialMode;
        private Label message;
        private Button OkButton;
        private FlowLayoutPanel panel;

        public ActivatePrompt()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.panel = new FlowLayoutPanel();
            this.message = new Label();
            this.ActivateNow = new RadioButton();
            this.UsbKey = new RadioButton();
            this.RunInTrialMode = new RadioButton();
            this.OkButton = new Button();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            this.panel.AutoSize = true;
            this.panel.Controls.Add(this.message);
            this.panel.Controls.Add(this.ActivateNow);
            this.panel.Controls.Add(this.UsbKey);
            this.panel.Controls.Add(this.RunInTrialMode);
            this.panel.Controls.Add(this.OkButton);
            this.panel.FlowDirection = FlowDirection.TopDown;
            this.panel.Padding = new Padding(10);
            this.message.AutoSize = true;
            this.message.Text = "No license was found on this computer.";
            this.ActivateNow.AutoSize = true;
            this.ActivateNow.Checked = true;
            this.ActivateNow.Name = "ActivateNow";
            this.ActivateNow.Text = "Activate the program now";
            this.UsbKey.AutoSize = true;
            this.UsbKey.Name = "UsbKey";
            this.UsbKey.Text = "My license is on a USB key (insert it now)";
            this.RunInTrialMode.AutoSize = true;
            this.RunInTrialMode.Name = "RunInTrialMode";
            this.RunInTrialMode.Text = "Run in trial mode";
            this.OkButton.DialogResult = DialogResult.OK;
            this.OkButton.Name = "OkButton";
            this.OkButton.Text = "OK";
            this.AcceptButton = this.OkButton;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "ActivatePrompt";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Activation";
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
