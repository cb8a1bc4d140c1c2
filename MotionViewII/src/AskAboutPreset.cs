/*
 * A fixed-size dialog centred on screen; OK and Cancel, also bound to Enter and Escape, close it
 * with their result, after which callers read PresetName's text.
 */
using System.Windows.Forms;

namespace MotionViewII
{
    // Asks for a drawing preset's name: one of those listed in PresetName, or a new one typed in.
    public class AskAboutPreset : Form
    {
        public ComboBox PresetName;
        private Button OkButton;
        private Button CancelBtn;
        private FlowLayoutPanel panel;

        public AskAboutPreset()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.panel = new FlowLayoutPanel();
            this.PresetName = new ComboBox();
            this.OkButton = new Button();
            this.CancelBtn = new Button();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            this.panel.AutoSize = true;
            this.panel.Controls.Add(this.PresetName);
            this.panel.Controls.Add(this.OkButton);
            this.panel.Controls.Add(this.CancelBtn);
            this.panel.Padding = new Padding(10);
            this.PresetName.Name = "PresetName";
            this.PresetName.Width = 220;
            this.OkButton.DialogResult = DialogResult.OK;
            this.OkButton.Name = "OkButton";
            this.OkButton.Text = "OK";
            this.CancelBtn.DialogResult = DialogResult.Cancel;
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Text = "Cancel";
            this.AcceptButton = this.OkButton;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.CancelBtn;
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "AskAboutPreset";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Preset";
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
