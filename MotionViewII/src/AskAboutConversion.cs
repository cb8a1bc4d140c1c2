/*
 * Fixed dialog returning DialogResult.Yes or No. Enter means Yes, Escape means No, and the buttons
 * sit side by side under the question.
 */
using System.Windows.Forms;

namespace MotionViewII
{
    // Asks whether to convert a clip the players cannot step through before opening it (Yes or No).
    public class AskAboutConversion : Form
    {
        private Label message;
        private Button YesButton;
        private Button NoButton;
        private FlowLayoutPanel panel;

        public AskAboutConversion()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.panel = new FlowLayoutPanel();
            this.message = new Label();
            this.YesButton = new Button();
            this.NoButton = new Button();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            this.panel.AutoSize = true;
            this.panel.Controls.Add(this.message);
            this.panel.Controls.Add(this.YesButton);
            this.panel.Controls.Add(this.NoButton);
            this.panel.Padding = new Padding(10);
            this.message.AutoSize = true;
            this.message.Text = "This video must be converted before it can be analyzed frame by frame.\nConvert it now?";
            this.panel.SetFlowBreak(this.message, true);
            this.YesButton.DialogResult = DialogResult.Yes;
            this.YesButton.Name = "YesButton";
            this.YesButton.Text = "Yes";
            this.NoButton.DialogResult = DialogResult.No;
            this.NoButton.Name = "NoButton";
            this.NoButton.Text = "No";
            this.AcceptButton = this.YesButton;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.NoButton;
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "AskAboutConversion";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Convert Video";
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
