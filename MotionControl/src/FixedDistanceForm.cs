using System;
using System.Windows.Forms;
using Translator;

namespace MotionControl
{
	// A fixed scale entered without a line: so many pixels of the frame are the known distance (Canvas.Calibrate(pixels, distance)).
	public class FixedDistanceForm : CalibrateForm
	{
		public NumericUpDown Pixels;

		public FixedDistanceForm()
		{
			InitializeComponent();
			Text = Translate.translate("EnterFixedDistance");
			HelpLabel.Text = Translate.translate("FixedDistanceHelp");
		}

		private void InitializeComponent()
		{
			this.Pixels = new NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.Pixels)).BeginInit();
			this.SuspendLayout();
			// 
			// Pixels
			// 
			this.Pixels.Location = new System.Drawing.Point(12, 58);
			this.Pixels.Maximum = 10000;
			this.Pixels.Minimum = 1;
			this.Pixels.Size = new System.Drawing.Size(120, 20);
			this.Pixels.Value = 100;
			// 
			// FixedDistanceForm
			// 
			this.Controls.Add(this.Pixels);
			((System.ComponentModel.ISupportInitialize)(this.Pixels)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
