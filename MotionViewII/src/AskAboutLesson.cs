/*
 * Fixed dialog for a paused lesson: a name box exposed as filename, plus format and size choices
 * in their own rows, with WMV and 862 x 480 checked first. Three buttons set decision and close
 * the form.
 */
using System;
using System.Windows.Forms;

namespace MotionViewII
{
    // Asks what to do with a paused lesson: save it (name, format, size), resume it or discard it.
    // decision is "save", "resume" or "discard".
    public class AskAboutLesson : Form
    {
        public string decision = "save";
        public RadioButton SaveWMV;
        public RadioButton SaveMOV;
        public RadioButton SaveMP4;
        public RadioButton size862x480;
        public RadioButton size1024x576;
        public RadioButton size1280x720;
        private TextBox fileNameBox;
        private Button SaveButton;
        private Button ResumeButton;
        private Button DiscardButton;
        private FlowLayoutPanel formats;
        private FlowLayoutPanel sizes;
        private FlowLayoutPanel panel;

        public string filename
        {
            get { return fileNameBox.Text; }
            set { fileNameBox.Text = value; }
        }

        public AskAboutLesson()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each button's Tag holds its decision word, so all three buttons share this handler.
        /// Their DialogResult values, OK, Retry and Abort, close the dialog with a matching result.
        /// Enter clicks Save through AcceptButton, so it runs here too.
        /// </summary>
        private void Decide_Click(object sender, EventArgs e)
        {
            decision = (string)((Button)sender).Tag;
        }

        private void InitializeComponent()
        {
            this.panel = new FlowLayoutPanel();
            this.fileNameBox = new TextBox();
            this.formats = new FlowLayoutPanel();
            this.SaveWMV = new RadioButton();
            this.SaveMOV = new RadioButton();
            this.SaveMP4 = new RadioButton();
            this.sizes = new FlowLayoutPanel();
            this.size862x480 = new RadioButton();
            this.size1024x576 = new RadioButton();
            this.size1280x720 = new RadioButton();
            this.SaveButton = new Button();
            this.ResumeButton = new Button();
            this.DiscardButton = new Button();
            this.panel.SuspendLayout();
            this.formats.SuspendLayout();
            this.sizes.SuspendLayout();
            this.SuspendLayout();
            this.panel.AutoSize = true;
            this.panel.Controls.Add(this.fileNameBox);
            this.panel.Controls.Add(this.formats);
            this.panel.Controls.Add(this.sizes);
            this.panel.Controls.Add(this.SaveButton);
            this.panel.Controls.Add(this.ResumeButton);
            this.panel.Controls.Add(this.DiscardButton);
            this.panel.Padding = new Padding(10);
            this.panel.Size = new System.Drawing.Size(360, 10);
            this.fileNameBox.Name = "fileNameBox";
            this.fileNameBox.Width = 330;
            this.panel.SetFlowBreak(this.fileNameBox, true);
            this.formats.AutoSize = true;
            this.formats.Controls.Add(this.SaveWMV);
            this.formats.Controls.Add(this.SaveMOV);
            this.formats.Controls.Add(this.SaveMP4);
            this.panel.SetFlowBreak(this.formats, true);
            this.SaveWMV.AutoSize = true;
            this.SaveWMV.Checked = true;
            this.SaveWMV.Name = "SaveWMV";
            this.SaveWMV.Text = "WMV";
            this.SaveMOV.AutoSize = true;
            this.SaveMOV.Name = "SaveMOV";
            this.SaveMOV.Text = "MOV";
            this.SaveMP4.AutoSize = true;
            this.SaveMP4.Name = "SaveMP4";
            this.SaveMP4.Text = "MP4";
            this.sizes.AutoSize = true;
            this.sizes.Controls.Add(this.size862x480);
            this.sizes.Controls.Add(this.size1024x576);
            this.sizes.Controls.Add(this.size1280x720);
            this.panel.SetFlowBreak(this.sizes, true);
            this.size862x480.AutoSize = true;
            this.size862x480.Checked = true;
            this.size862x480.Name = "size862x480";
            this.size862x480.Text = "862 x 480";
            this.size1024x576.AutoSize = true;
            this.size1024x576.Name = "size1024x576";
            this.size1024x576.Text = "1024 x 576";
            this.size1280x720.AutoSize = true;
            this.size1280x720.Name = "size1280x720";
            this.size1280x720.Text = "1280 x 720";
            this.SaveButton.DialogResult = DialogResult.OK;
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Tag = "save";
            this.SaveButton.Text = "Save";
            this.SaveButton.Click += new EventHandler(this.Decide_Click);
            this.ResumeButton.DialogResult = DialogResult.Retry;
            this.ResumeButton.Name = "ResumeButton";
            this.ResumeButton.Tag = "resume";
            this.ResumeButton.Text = "Resume";
            this.ResumeButton.Click += new EventHandler(this.Decide_Click);
            this.DiscardButton.DialogResult = DialogResult.Abort;
            this.DiscardButton.Name = "DiscardButton";
            this.DiscardButton.Tag = "discard";
            this.DiscardButton.Text = "Discard";
            this.DiscardButton.Click += new EventHandler(this.Decide_Click);
            this.AcceptButton = this.SaveButton;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "AskAboutLesson";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Save the Lesson";
            this.formats.ResumeLayout(false);
            this.formats.PerformLayout();
            this.sizes.ResumeLayout(false);
            this.sizes.PerformLayout();
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
