/*
 * Hosts one MotionCapture2010 in a black panel and refits it to the panel whenever the panel
 * resizes. When a capture ends, it keeps the capture's file name. The zoom buttons stay hidden
 * until showCamControls is set. They ask the camera for its zoom range through a passthrough
 * command and step within that range. When the call fails or reports no range, the step goes to
 * DigitalZoomNeeded listeners instead. A mouse press on the capture raises
 * CaptureControlSelectedEvent with this control as sender.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CaptureControl
{
	// One camera's panel: its MotionCapture2010 in VideoPanel, with zoom buttons that use the camera's
	// own zoom and ask for a digital zoom when the camera has none.
	public class CaptureControl : UserControl
	{
		public delegate void ZoomEvent(object sender, int zoomAmount);
		public event ZoomEvent DigitalZoomNeeded;
		public delegate void CaptureControlSelected(object sender);
		public event CaptureControlSelected CaptureControlSelectedEvent;

		/// <summary>
		/// Stays empty until the first VideoCaptureEnd.
		/// </summary>
		public string lastFileCaptured = "";

		public CaptureControl()
		{
			InitializeComponent();
		}

		bool camControlsShown;
		public bool showCamControls
		{
			get { return camControlsShown; }
			// The buttons share VideoPanel with the capture, so BringToFront keeps them drawn
			// above it.
			set { camControlsShown = camControls.Visible = value; camControls.BringToFront(); }
		}

		// the camera picture keeps its aspect, centred in VideoPanel
		public void resizePanels()
		{
			int w = axMotionCapture1.MCAP_VideoWidth, h = axMotionCapture1.MCAP_VideoHeight;
			Rectangle r = VideoPanel.ClientRectangle;
			// With no video size yet the scale can't be worked out, so the capture simply fills
			// the panel.
			if (w <= 0 || h <= 0)
			{
				axMotionCapture1.Bounds = r;
				return;
			}
			// For example, 640x480 video in a 400x400 panel gives s = min(0.625, 0.833) = 0.625,
			// so the capture is 400x300 at (0, 50).
			double s = Math.Min((double)r.Width / w, (double)r.Height / h);
			axMotionCapture1.SetBounds((int)(r.Width - w * s) / 2, (int)(r.Height - h * s) / 2, (int)(w * s), (int)(h * s));
		}

		private void Zoom_Click(object sender, EventArgs e)
		{
			int step = sender == ZoomInBtn ? 1 : -1;
			string command = "Zoom:getzoomrange~magic", s2 = "";
			int min = 0, max = 0, current = 0, l2 = 0, l3 = 0;
			if (axMotionCapture1.MCAP_Passthrough(ref command, ref s2, ref min, ref max, ref current) != 0 || max <= min)
			{
				if (DigitalZoomNeeded != null)
					DigitalZoomNeeded(this, step);
				return;
			}
			// Each step is a tenth of the range, at least 1, clamped to it: with range 0..100 at
			// 95, zooming in gives min(100, 105) = 100.
			int zoom = Math.Max(min, Math.Min(max, current + step * Math.Max(1, (max - min) / 10)));
			command = "Zoom:setzoomrange~magic";
			axMotionCapture1.MCAP_Passthrough(ref command, ref s2, ref zoom, ref l2, ref l3);
		}

		private void axMotionCapture1_MouseDown(object sender, MouseEventArgs e)
		{
			if (CaptureControlSelectedEvent != null)
				CaptureControlSelectedEvent(this);
		}

		private void axMotionCapture1_VideoCaptureEnd(object sender, EventArgs e)
		{
			lastFileCaptured = axMotionCapture1.MCAP_videoFileName;
		}

		public Panel VideoPanel;
		public MotionCapture2010.MotionCapture2010 axMotionCapture1;
		private FlowLayoutPanel camControls;
		private Button ZoomInBtn;
		private Button ZoomOutBtn;

		private void InitializeComponent()
		{
			this.VideoPanel = new System.Windows.Forms.Panel();
			this.camControls = new System.Windows.Forms.FlowLayoutPanel();
			this.ZoomInBtn = new System.Windows.Forms.Button();
			this.ZoomOutBtn = new System.Windows.Forms.Button();
			this.axMotionCapture1 = new MotionCapture2010.MotionCapture2010();
			this.VideoPanel.SuspendLayout();
			this.camControls.SuspendLayout();
			this.SuspendLayout();
			// 
			// VideoPanel
			// 
			this.VideoPanel.BackColor = System.Drawing.Color.Black;
			this.VideoPanel.Controls.Add(this.camControls);
			this.VideoPanel.Controls.Add(this.axMotionCapture1);
			this.VideoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.VideoPanel.Name = "VideoPanel";
			this.VideoPanel.Resize += new System.EventHandler(this.VideoPanel_Resize);
			// 
			// camControls
			// 
			this.camControls.AutoSize = true;
			this.camControls.Controls.Add(this.ZoomInBtn);
			this.camControls.Controls.Add(this.ZoomOutBtn);
			this.camControls.Name = "camControls";
			this.camControls.Visible = false;
			// 
			// ZoomInBtn
			// 
			this.ZoomInBtn.BackColor = System.Drawing.SystemColors.Control;
			this.ZoomInBtn.Name = "ZoomInBtn";
			this.ZoomInBtn.Size = new System.Drawing.Size(28, 24);
			this.ZoomInBtn.Text = "+";
			this.ZoomInBtn.Click += new System.EventHandler(this.Zoom_Click);
			// 
			// ZoomOutBtn
			// 
			this.ZoomOutBtn.BackColor = System.Drawing.SystemColors.Control;
			this.ZoomOutBtn.Name = "ZoomOutBtn";
			this.ZoomOutBtn.Size = new System.Drawing.Size(28, 24);
			this.ZoomOutBtn.Text = "-";
			this.ZoomOutBtn.Click += new System.EventHandler(this.Zoom_Click);
			// 
			// axMotionCapture1
			// 
			this.axMotionCapture1.Name = "axMotionCapture1";
			this.axMotionCapture1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.axMotionCapture1_MouseDown);
			this.axMotionCapture1.VideoCaptureEnd += new MotionCapture2010.MotionCapture2010.VideoCaptureEndEvent(this.axMotionCapture1_VideoCaptureEnd);
			// 
			// CaptureControl
			// 
			this.Controls.Add(this.VideoPanel);
			this.Name = "CaptureControl";
			this.Size = new System.Drawing.Size(320, 240);
			this.VideoPanel.ResumeLayout(false);
			this.camControls.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void VideoPanel_Resize(object sender, EventArgs e)
		{
			resizePanels();
		}
	}
}
