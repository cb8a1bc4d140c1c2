/*
 * Fixed dialog with an OK button that reports no camera and shows camera.jpg from the given
 * branding folder.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MotionViewII
{
    // Tells that no camera is connected to record from, with the brand's camera picture where it has one.
    public class AskAboutCamera : Form
    {
        private PictureBox picture;
        private Label message;
        private Button OkButton;
        private FlowLayoutPanel panel;

        public AskAboutCamera(string rebrandingFolder)
        {
            InitializeComponent();
            string image = Path.Combine(rebrandingFolder ?? "", "camera.jpg");
            // File.ReadAllBytes closes the file at once, so the image holds only the copy in
            // memory. Without the file, a blank 120 by 90 bitmap fills the box.
            picture.Image = File.Exists(image) ? Image.FromStream(new MemoryStream(File.ReadAllBytes(image))) : new Bitmap(120, 90);
        }

        private void InitializeComponent()
        {
            this.panel = new FlowLayoutPanel();
            this.picture = new PictureBox();
            this.message = new Label();
            this.OkButton = new Button();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            this.panel.AutoSize = true;
            this.panel.Controls.Add(this.picture);
            this.panel.Controls.Add(this.message);
            this.panel.Controls.Add(this.OkButton);
            this.panel.FlowDirection = FlowDirection.TopDown;
            this.panel.Padding = new Padding(10);
            this.picture.Name = "picture";
            this.picture.Size = new Size(120, 90);
            this.picture.SizeMode = PictureBoxSizeMode.Zoom;
            this.message.AutoSize = true;
            this.message.Text = "No camera is connected to record from.\nConnect a camera, then choose it with Config.";
            this.OkButton.DialogResult = DialogResult.OK;
            this.OkButton.Name = "OkButton";
            this.OkButton.Text = "OK";
            this.AcceptButton = this.OkButton;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.panel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "AskAboutCamera";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "No Camera";
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
