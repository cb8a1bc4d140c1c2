/*
 * Wraps an AxVideoCapX player as a control whose MPL_ members open, play, pause, seek and grab
 * frames from one file at a time. MPL_videoFileName doubles as the open flag: it is empty before
 * MPL_Open succeeds and after MPL_Close. Several calls do nothing, or return null or the cached
 * value, while it is empty. Opening caches frame count, frame length and size from the player.
 * Position and frame number are cached on each seek or live read, with the frame being the
 * position divided by the frame length, rounded. The player's end and mouse-press events come out
 * as VideoEnd and this control's own MouseDown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MotionControl
{
	// The player behind PlayerControl.axMotionPlayer1: the MPL_ members over the VideoCapX player,
	// as MotionCapture2010 wraps the VideoCapX capture.
	public class MotionPlayer : UserControl
	{
		public MotionPlayer()
		{
			InitializeComponent();
			axVideoCapX1.PlayerCompleted += new System.EventHandler(this.axVideoCapX1_PlayerCompleted);
			axVideoCapX1.MouseDownEvent += new AxVIDEOCAPXLib._DVideoCapXEvents_MouseDownEventHandler(this.axVideoCapX1_MouseDownEvent);
		}

		public event EventHandler VideoEnd;

		public string MPL_videoFileName = "";
		public int MPL_NumFrames;
		public double MPL_FrameLenMS;
		public int MPL_VideoWidth;
		public int MPL_VideoHeight;
		public double MPL_CurrentPos;
		public int MPL_CurrentFrame;
		public int MPL_TransparentColor;
		public int MPL_AlphaLevel = -1;

		public bool MPL_IsPlaying { get { return MPL_videoFileName != "" && axVideoCapX1.PlayerIsPlaying; } }

		// false when the file's header cannot be read
		public bool MPL_Open(string fileName)
		{
			// Closing first resets every cached field, so a failed open leaves the control empty
			// rather than still describing the previous file.
			MPL_Close();
			try
			{
				axVideoCapX1.PlayerOpen(fileName);
			}
			catch (Exception)
			{
				return false;
			}
			MPL_videoFileName = fileName;
			MPL_NumFrames = axVideoCapX1.PlayerNumFrames;
			MPL_FrameLenMS = axVideoCapX1.PlayerFrameLenMS;
			MPL_VideoWidth = axVideoCapX1.PlayerWidth;
			MPL_VideoHeight = axVideoCapX1.PlayerHeight;
			return true;
		}

		public void MPL_Close()
		{
			axVideoCapX1.PlayerClose();
			MPL_videoFileName = "";
			MPL_NumFrames = MPL_CurrentFrame = MPL_VideoWidth = MPL_VideoHeight = 0;
			MPL_FrameLenMS = MPL_CurrentPos = 0;
		}

		public void MPL_Play()
		{
			if (MPL_videoFileName != "")
				axVideoCapX1.PlayerStart();
		}

		public void MPL_Pause()
		{
			axVideoCapX1.PlayerPause();
		}

		public void MPL_SetPos(double ms)
		{
			if (MPL_videoFileName == "")
				return;
			axVideoCapX1.PlayerSetPos(ms);
			// Only the cache clamps a negative position to 0; the player gets ms as given.
			MPL_CurrentPos = Math.Max(0, ms);
			MPL_CurrentFrame = frameAt(MPL_CurrentPos);
		}

		// the position last set or read; while playing, read live
		public double MPL_GetPos()
		{
			return MPL_IsPlaying ? MPL_GetPosLive() : MPL_CurrentPos;
		}

		public double MPL_GetPosLive()
		{
			if (MPL_videoFileName != "")
			{
				MPL_CurrentPos = axVideoCapX1.PlayerGetPos();
				MPL_CurrentFrame = frameAt(MPL_CurrentPos);
			}
			return MPL_CurrentPos;
		}

		int frameAt(double ms)
		{
			// With no frame length known, as after MPL_Close, the frame is 0 rather than a
			// division by zero; with 40 ms frames, 1030 ms gives 25.75, rounded to 26.
			return MPL_FrameLenMS > 0 ? (int)Math.Round(ms / MPL_FrameLenMS) : 0;
		}

		public void MPL_SetVolume(int volume)
		{
			axVideoCapX1.SetAudioVolume(volume);
		}

		public void MPL_SetBitmapOverlay(Int32 BitmapHandle)
		{
			try
			{
				// The overlay spans the whole frame from the top-left corner and uses whatever
				// MPL_TransparentColor and MPL_AlphaLevel hold at the time; any exception from the
				// player is swallowed.
				axVideoCapX1.SetBitmapOverlay(0, BitmapHandle, 0, 0, MPL_VideoWidth, MPL_VideoHeight, MPL_TransparentColor, MPL_AlphaLevel);
			}
			catch (Exception)
			{
			}
		}

		// the frame at the current position, or null with no file
		public Image MPL_GetFrameAsIPic()
		{
			return MPL_videoFileName == "" ? null : axVideoCapX1.GrabFrame();
		}

		private void axVideoCapX1_PlayerCompleted(object sender, EventArgs e)
		{
			// Refreshes the cached position and frame before VideoEnd listeners read them.
			MPL_GetPosLive();
			if (VideoEnd != null)
				VideoEnd(this, e);
		}

		// clicks on the playing video, in video pixels
		private void axVideoCapX1_MouseDownEvent(object sender, AxVIDEOCAPXLib._DVideoCapXEvents_MouseDownEvent e)
		{
			// These are the factors from control size to video size, 1 when no video size is
			// known, with Math.Max guarding a zero-sized control; a 640-wide video in a 320-wide
			// control turns a click at x 100 into 200.
			double sw = MPL_VideoWidth > 0 ? (double)MPL_VideoWidth / Math.Max(1, Width) : 1, sh = MPL_VideoHeight > 0 ? (double)MPL_VideoHeight / Math.Max(1, Height) : 1;
			// Button 1 maps to Left and any other value to Right; OnMouseDown raises this
			// control's MouseDown, which PlayerControl subscribes to.
			OnMouseDown(new MouseEventArgs(e.button == 1 ? MouseButtons.Left : MouseButtons.Right, 1, (int)(e.x * sw), (int)(e.y * sh), 0));
		}

		private System.ComponentModel.IContainer components = null;
		private AxVIDEOCAPXLib.AxVideoCapX axVideoCapX1;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.axVideoCapX1 = new AxVIDEOCAPXLib.AxVideoCapX();
			((System.ComponentModel.ISupportInitialize)(this.axVideoCapX1)).BeginInit();
			this.SuspendLayout();
			// 
			// axVideoCapX1
			// 
			this.axVideoCapX1.BackColor = System.Drawing.Color.Black;
			this.axVideoCapX1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.axVideoCapX1.Name = "axVideoCapX1";
			// 
			// MotionPlayer
			// 
			this.Controls.Add(this.axVideoCapX1);
			this.Name = "MotionPlayer";
			((System.ComponentModel.ISupportInitialize)(this.axVideoCapX1)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
