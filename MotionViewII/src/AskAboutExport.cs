/*
 * Fixed dialog closed with OK or Cancel; Escape cancels. After OK, the caller reads the public
 * FileName text and the ThisVideo or MergeAll choice. Flow breaks set the message, name box,
 * choices and buttons in rows.
 */
using System.Windows.Forms;

namespace MotionViewII
{
    // Asks how to export the marked range: the new file's name, and this player's video alone or
    // all the open players merged into one.
    public class AskAboutExport : Form
    {
        public TextBox FileName;
        public RadioButton ThisVideo;
        public RadioButton MergeAll;
        private Label message;
        private Button OkButton;
        private Button CancelBtn;
        private FlowLayoutPanel panel;

        public AskAboutExport()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.panel = new FlowLayoutPanel();
            this.message = new Label();
            this.FileName = new TextBox();
            this.ThisVideo = new RadioButton();
            this.MergeAll = new RadioButton();
            this.OkButton = new Button();
            this.CancelBtn = new Button();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            this.panel.AutoSize = true;
            this.panel.Controls.Add(this.message);
            this.panel.Controls.Add(this.FileName);
            this.panel.Controls.Add(this.ThisVideo);
            this.panel.Controls.Add(this.MergeAll);
            this.panel.Controls.Add(this.OkButton);
            this.panel.Controls.Add(this.CancelBtn);
            this.panel.Padding = new Padding(10);
            this.message.AutoSize = true;
            this.message.Text = "Export the range between the begin and end marks as:";
            this.panel.SetFlowBreak(this.message, true);
            this.FileName.Name = "FileName";
            this.FileName.Width = 330;
            this.panel.SetFlowBreak(this.FileName, true);
            this.ThisVideo.AutoSize = true;
            this.ThisVideo.Checked = true;
            this.ThisVideo.Name = "ThisVideo";
            this.ThisVideo.Text = "This video";
            this.MergeAll.AutoSize = true;
            this.MergeAll.Name = "MergeAll";
            this.MergeAll.Text = "All open videos merged";
            this.panel.SetFlowBreak(this.MergeAll, true);
            this.OkButton.DialogResult = DialogResult.OK;
            this.OkButton.Name = "OkButton";
            this.OkButton.Text = "Export";
            this.CancelBtn.DialogResult = DialogResult.Cancel;
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Text = "Cancel";
            this.AcceptButton = this.OkButton;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.CancelBtn;
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "AskAboutExport";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Export";
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
