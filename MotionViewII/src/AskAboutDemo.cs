/*
 * Fixed dialog closed by OK, with public Basic and Elite radio buttons; neither starts checked, so
 * both can read false.
 */
using System.Windows.Forms;

namespace MotionViewII
{
    // Asks which edition the trial evaluates: Basic or Elite.
    public class AskAboutDemo : Form
    {
        public RadioButton Basic;
        public RadioButton Elite;
        private Label message;
        private Button OkButton;
        private FlowLayoutPanel panel;

        public AskAboutDemo()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.panel = new FlowLayoutPanel();
            this.message = new Label();
            this.Basic = new RadioButton();
            this.Elite = new RadioButton();
            this.OkButton = new Button();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            this.panel.AutoSize = true;
            this.panel.Controls.Add(this.message);
            this.panel.Controls.Add(this.Basic);
            this.panel.Controls.Add(this.Elite);
            this.panel.Controls.Add(this.OkButton);
            this.panel.FlowDirection = FlowDirection.TopDown;
            this.panel.Padding = new Padding(10);
            this.message.AutoSize = true;
            this.message.Text = "Choose the edition to evaluate for 20 minutes:";
            this.Basic.AutoSize = true;
            this.Basic.Name = "Basic";
            this.Basic.Text = "Basic edition";
            this.Elite.AutoSize = true;
            this.Elite.Name = "Elite";
            this.Elite.Text = "Elite edition";
            this.OkButton.DialogResult = DialogResult.OK;
            this.OkButton.Name = "OkButton";
            this.OkButton.Text = "OK";
            this.AcceptButton = this.OkButton;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "AskAboutDemo";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Trial";
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
