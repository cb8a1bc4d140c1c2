/*
 * A fixed-size dialog that takes a known length as free text; Enter and Escape close it as OK and
 * Cancel, and its captions come from Translate.translate.
 */
using System;
using System.Windows.Forms;
using Translator;

namespace MotionControl
{
	// Distance calibration: the real length ("1.00 m") of the line marked on the frame gives the scale (Canvas.Calibrate).
	public class CalibrateForm : Form
	{
		/// <summary>
		/// Protected so FixedDistanceForm can replace the help text after this constructor has run.
		/// </summary>
		protected Label HelpLabel;
		public TextBox KnownDistance;
		private Button OkButton;
		private Button CancelBtn;

		public CalibrateForm()
		{
			InitializeComponent();
			Text = Translate.translate("CalibrateDistanceMeasurement");
			HelpLabel.Text = Translate.translate("CalibrateHelp");
			OkButton.Text = Translate.translate("OK");
			CancelBtn.Text = Translate.translate("Cancel");
		}

		private void InitializeComponent()
		{
			this.HelpLabel = new Label();
			this.KnownDistance = new TextBox();
			this.OkButton = new Button();
			this.CancelBtn = new Button();
			this.SuspendLayout();
			// 
			// HelpLabel
			// 
			this.HelpLabel.Location = new System.Drawing.Point(12, 9);
			this.HelpLabel.Size = new System.Drawing.Size(260, 44);
			// 
			// KnownDistance
			// 
			this.KnownDistance.Location = new System.Drawing.Point(12, 84);
			this.KnownDistance.Size = new System.Drawing.Size(120, 20);
			this.KnownDistance.Text = "1.00 m";
			// 
			// OkButton
			// 
			this.OkButton.DialogResult = DialogResult.OK;
			this.OkButton.Location = new System.Drawing.Point(116, 118);
			this.OkButton.Size = new System.Drawing.Size(75, 23);
			// 
			// CancelBtn
			// 
			this.CancelBtn.DialogResult = DialogResult.Cancel;
			this.CancelBtn.Location = new System.Drawing.Point(197, 118);
			this.CancelBtn.Size = new System.Drawing.Size(75, 23);
			// 
			// CalibrateForm
			// 
			this.AcceptButton = this.OkButton;
			this.CancelButton = this.CancelBtn;
			this.ClientSize = new System.Drawing.Size(284, 153);
			this.Controls.Add(this.HelpLabel);
			this.Controls.Add(this.KnownDistance);
			this.Controls.Add(this.OkButton);
			this.Controls.Add(this.CancelBtn);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
