/*
 * A WinForms user control for entering IP camera connection settings: Axis or other camera, MJPG
 * or RTSP stream, IP address or free URL, login and password. For Axis cameras buildUrl composes
 * the stream URL from urlScheme, the IP box text and streamPath and writes it into
 * VideoStreamURLTB; for other cameras the typed URL is used as it is. Every change handler on the
 * type buttons, stream buttons and IP box ends in buildUrl, so the URL box follows the choices.
 * The OK button or connectToIpCam rebuilds the URL and, if anyone is subscribed, raises
 * IPConnectEvent with a snapshot of all fields.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace IPCameraSelector
{
	public class IPCameraSelector : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Snapshot of the control's fields, passed with IPConnectEvent and read or written through
		/// currentIpSettings; CameraUrl is the URL to connect to, GenericCameraURL is the URL box
		/// text.
		/// </summary>
		public struct IPCamerasSettings
		{
			public bool isAxisCamera;
			/// <summary>
			/// True when RtspRB is checked; false means MJPG.
			/// </summary>
			public bool CaptureRtspStream;
			public string CameraUrl;
			public string AxisIpAddress;
			public string GenericCameraURL;
			public string loginID;
			public string passwd;
		};

        /// <summary>
        /// Swaps the two settings boxes without touching the camera type buttons or the login and
        /// password boxes.
        /// </summary>
        public bool showAxisSettings
        {
            get
            {
                return this.AxisSettingsGB.Visible;
            }
            set
            {
                this.AxisSettingsGB.Visible = value;
                this.GeneralSettingsGB.Visible = !value;
                // This setter neither calls buildUrl nor changes AxisCamRB, so isAxisCamera and
                // the composed URL do not follow the box shown.
                this.GeneralSettingsGB.Location = AxisSettingsGB.Location;
            }
        }

		/// <summary>
		/// Reading this in Axis mode has a side effect: the URL box is overwritten with the
		/// composed URL.
		/// </summary>
		public IPCamerasSettings currentIpSettings
		{
			get
			{
				IPCameraSelector.IPCamerasSettings ipSettings;
                // This must run before VideoStreamURLTB is read below, because in Axis mode it
                // rewrites that box and both URL fields then match.
                ipSettings.CameraUrl = buildUrl();
				if (this.AxisCamRB.Checked)
				{					
					ipSettings.isAxisCamera = true;
				}
				else
				{
					ipSettings.isAxisCamera = false;
				}
				ipSettings.AxisIpAddress = this.AxisIPTextBox.Text;
				ipSettings.GenericCameraURL = this.VideoStreamURLTB.Text;
				ipSettings.loginID = this.UserNameTB.Text;
				ipSettings.passwd = this.PasswordTB.Text;
				// Any state other than RtspRB checked is reported as MJPG.
				if (this.RtspRB.Checked)
				{
					ipSettings.CaptureRtspStream = true;
				}
				else
				{
					ipSettings.CaptureRtspStream = false;
				}
				return ipSettings;
			}
			// Each assignment can fire a change handler that calls buildUrl, so in Axis mode the
			// URL written to VideoStreamURLTB may be replaced by the composed one. Setting a radio
			// button that is already checked fires nothing.
			set
			{
				if (value.isAxisCamera == true)
				{
					AxisCamRB.Checked = true;
				}
				else
				{
					OtherCamRB.Checked = true;
				}
				this.AxisIPTextBox.Text = value.AxisIpAddress;
				this.VideoStreamURLTB.Text = value.GenericCameraURL;
				this.UserNameTB.Text = value.loginID;
				this.PasswordTB.Text = value.passwd;
				if (value.CaptureRtspStream == true)
				{
					RtspRB.Checked = true;
				}
				else
				{
					MjpgRB.Checked = true;
				}
			}
		}

		/// <summary>
		/// The scheme and stream path start out matching the designer default, where MjpgRB is checked.
		/// </summary>
		string urlScheme = "http://";
		string streamPath = "axis-cgi/mjpg/video.cgi";

		/// <summary>
		/// Raised only from OnIPConnect, after the URL has been rebuilt.
		/// </summary>
		[Category("Action")]
		[Description("Fires when a setting is changed that requires a camera reconnect.")]
		public event IPConnect IPConnectEvent;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox CameraTypeGB;
		private System.Windows.Forms.RadioButton OtherCamRB;
		private System.Windows.Forms.RadioButton AxisCamRB;
		private System.Windows.Forms.GroupBox AxisSettingsGB;
		private System.Windows.Forms.GroupBox AxisIPAddressGB;
		private System.Windows.Forms.TextBox AxisIPTextBox;
		private System.Windows.Forms.GroupBox StreamTypeGB;
		private System.Windows.Forms.RadioButton RtspRB;
		private System.Windows.Forms.RadioButton MjpgRB;
		private System.Windows.Forms.GroupBox GeneralSettingsGB;
		private System.Windows.Forms.Button ConnectButton;
		private System.Windows.Forms.GroupBox PasswordGB;
		private System.Windows.Forms.TextBox PasswordTB;
		private System.Windows.Forms.GroupBox UserNameGB;
		private System.Windows.Forms.TextBox UserNameTB;
		private System.Windows.Forms.GroupBox VideoStreamURLGB;
		private System.Windows.Forms.TextBox VideoStreamURLTB;

		public IPCameraSelector()
		{
            InitializeComponent();
            // Runs after InitializeComponent because it overwrites the designer texts on controls
            // that must already exist.
            handleTranslation();
		}

        /// <summary>
        /// Each label text is replaced by the translator's result for a fixed key; the button and
        /// password labels are also upper-cased.
        /// </summary>
        private void handleTranslation()
        {
            this.CameraTypeGB.Text = Translator.Translate.translate("Type");
            this.AxisCamRB.Text = Translator.Translate.translate("Axis");
            this.OtherCamRB.Text = Translator.Translate.translate("Other");
            this.ConnectButton.Text = Translator.Translate.translate("OK").ToUpper();
            this.AxisSettingsGB.Text = Translator.Translate.translate("Axis_Settings");
            this.StreamTypeGB.Text = Translator.Translate.translate("Stream_Type");
            this.MjpgRB.Text = Translator.Translate.translate("JPG");
            this.RtspRB.Text = Translator.Translate.translate("RTSP");
            this.AxisIPAddressGB.Text = Translator.Translate.translate("IP_Address");
            this.UserNameGB.Text = Translator.Translate.translate("Login_ID");
            this.PasswordGB.Text = Translator.Translate.translate("Password").ToUpper();
            this.GeneralSettingsGB.Text = Translator.Translate.translate("General_Settings");
            this.VideoStreamURLGB.Text = Translator.Translate.translate("Video_Stream_URL");
        }

        /// <summary>
        /// Both type buttons route to one method, so the outcome depends on which button is
        /// checked, not on which one fired.
        /// </summary>
        private void AxisCamRB_CheckedChanged(object sender, System.EventArgs e)
		{
			handleCameraTypeChanged();
		}

		private void OtherCamRB_CheckedChanged(object sender, System.EventArgs e)
		{
			handleCameraTypeChanged();
		}

		/// <summary>
		/// Shows the box for the chosen camera type and then refreshes the URL.
		/// </summary>
		private void handleCameraTypeChanged()
		{
			if (AxisCamRB.Checked)
			{
				AxisSettingsGB.Visible = true;
				GeneralSettingsGB.Visible = false;
				// Login and password are shown only for Axis, but their text is still passed on
				// for other cameras.
				PasswordGB.Visible = UserNameGB.Visible = true;
			}
			else
			{
				AxisSettingsGB.Visible = false;
				GeneralSettingsGB.Visible = true;
				// The designer places this box outside the control's width, so it is moved onto
				// the Axis box's spot to be seen.
				GeneralSettingsGB.Location = AxisSettingsGB.Location; 
				PasswordGB.Visible = UserNameGB.Visible = false; 
			}
			// Switching to Axis rewrites the URL box; switching to Other leaves the last composed
			// URL in the box as a starting point to edit.
			buildUrl();
		}

		private void ConnectButton_Click(object sender, System.EventArgs e)
		{
			this.connectToIpCam();
		}

		/// <summary>
		/// Public so a host can connect without the button being clicked.
		/// </summary>
		public void connectToIpCam()
		{
			buildUrl();
			OnIPConnect();
		}

		/// <summary>
		/// The settings are only gathered when someone has subscribed.
		/// </summary>
		protected virtual void OnIPConnect()
		{
			if (IPConnectEvent != null)
			{
				IPCameraSelector.IPCamerasSettings ipSettings;
				ipSettings.CameraUrl = buildUrl();
				ipSettings.GenericCameraURL = this.VideoStreamURLTB.Text;
				ipSettings.AxisIpAddress = this.AxisIPTextBox.Text;
				ipSettings.isAxisCamera = this.AxisCamRB.Checked;
				ipSettings.loginID = this.UserNameTB.Text;
				ipSettings.passwd = this.PasswordTB.Text;
				ipSettings.CaptureRtspStream = this.RtspRB.Checked;
				// Handlers run synchronously before this returns; the struct is passed by value,
				// so a handler's changes to it do not reach the control.
				IPConnectEvent(this, ipSettings);	
			}
		}

		private void RtspRB_CheckedChanged(object sender, System.EventArgs e)
		{
			handleStreamTypeChanged();
		}

		private void MjpgRB_CheckedChanged(object sender, System.EventArgs e)
		{
			handleStreamTypeChanged();
		}

		/// <summary>
		/// Both radio buttons of the pair call this on a switch, so it reads the checked state
		/// rather than the sender.
		/// </summary>
		private void handleStreamTypeChanged()
		{
			if (MjpgRB.Checked)
			{
				urlScheme = "http://";
				streamPath = "axis-cgi/mjpg/video.cgi";
			}
			else
			{
				urlScheme = "rtsp://";
				streamPath = "axis-media/media.amp";
			}
			buildUrl();
		}

		private string buildUrl()
		{
			string uri = this.VideoStreamURLTB.Text;
			if (AxisCamRB.Checked)
			{
				uri = urlScheme + this.AxisIPTextBox.Text + "/" + streamPath;
				// No handler in this control listens to the URL box, so this write triggers no
				// further rebuild.
				this.VideoStreamURLTB.Text = uri;
			}
			return uri;
		}

		/// <summary>
		/// Each keystroke in Axis mode rewrites the URL box; in Other mode nothing changes.
		/// </summary>
		private void AxisIPTextBox_TextChanged(object sender, System.EventArgs e)
		{
			buildUrl();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are disposed only on an explicit Dispose, not from a finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.CameraTypeGB = new System.Windows.Forms.GroupBox();
			this.OtherCamRB = new System.Windows.Forms.RadioButton();
			this.AxisCamRB = new System.Windows.Forms.RadioButton();
			this.AxisSettingsGB = new System.Windows.Forms.GroupBox();
			this.AxisIPAddressGB = new System.Windows.Forms.GroupBox();
			this.AxisIPTextBox = new System.Windows.Forms.TextBox();
			this.StreamTypeGB = new System.Windows.Forms.GroupBox();
			this.RtspRB = new System.Windows.Forms.RadioButton();
			this.MjpgRB = new System.Windows.Forms.RadioButton();
			this.GeneralSettingsGB = new System.Windows.Forms.GroupBox();
			this.VideoStreamURLGB = new System.Windows.Forms.GroupBox();
			this.VideoStreamURLTB = new System.Windows.Forms.TextBox();
			this.ConnectButton = new System.Windows.Forms.Button();
			this.PasswordGB = new System.Windows.Forms.GroupBox();
			this.PasswordTB = new System.Windows.Forms.TextBox();
			this.UserNameGB = new System.Windows.Forms.GroupBox();
			this.UserNameTB = new System.Windows.Forms.TextBox();
			this.CameraTypeGB.SuspendLayout();
			this.AxisSettingsGB.SuspendLayout();
			this.AxisIPAddressGB.SuspendLayout();
			this.StreamTypeGB.SuspendLayout();
			this.GeneralSettingsGB.SuspendLayout();
			this.VideoStreamURLGB.SuspendLayout();
			this.PasswordGB.SuspendLayout();
			this.UserNameGB.SuspendLayout();
			this.SuspendLayout();
			// 
			// CameraTypeGB
			// 
			this.CameraTypeGB.BackColor = System.Drawing.SystemColors.ControlDark;
			this.CameraTypeGB.Controls.Add(this.ConnectButton);
			this.CameraTypeGB.Controls.Add(this.OtherCamRB);
			this.CameraTypeGB.Controls.Add(this.AxisCamRB);
			this.CameraTypeGB.Location = new System.Drawing.Point(2, 3);
			this.CameraTypeGB.Name = "CameraTypeGB";
			this.CameraTypeGB.Size = new System.Drawing.Size(86, 128);
			this.CameraTypeGB.TabIndex = 0;
			this.CameraTypeGB.TabStop = false;
			this.CameraTypeGB.Text = "TYPE";
			// 
			// OtherCamRB
			// 
			this.OtherCamRB.AutoSize = true;
			this.OtherCamRB.BackColor = System.Drawing.SystemColors.ControlDark;
			this.OtherCamRB.Location = new System.Drawing.Point(17, 39);
			this.OtherCamRB.Name = "OtherCamRB";
			this.OtherCamRB.Size = new System.Drawing.Size(63, 17);
			this.OtherCamRB.TabIndex = 1;
			this.OtherCamRB.Text = "OTHER";
			this.OtherCamRB.UseVisualStyleBackColor = false;
			this.OtherCamRB.CheckedChanged += new System.EventHandler(this.OtherCamRB_CheckedChanged);
			// 
			// AxisCamRB
			// 
			this.AxisCamRB.AutoSize = true;
			this.AxisCamRB.BackColor = System.Drawing.SystemColors.ControlDark;
			this.AxisCamRB.Checked = true;
			this.AxisCamRB.Location = new System.Drawing.Point(17, 16);
			this.AxisCamRB.Name = "AxisCamRB";
			this.AxisCamRB.Size = new System.Drawing.Size(49, 17);
			this.AxisCamRB.TabIndex = 0;
			this.AxisCamRB.TabStop = true;
			this.AxisCamRB.Text = "AXIS";
			this.AxisCamRB.UseVisualStyleBackColor = false;
			this.AxisCamRB.CheckedChanged += new System.EventHandler(this.AxisCamRB_CheckedChanged);
			// 
			// AxisSettingsGB
			// 
			this.AxisSettingsGB.BackColor = System.Drawing.SystemColors.ControlDark;
			this.AxisSettingsGB.Controls.Add(this.AxisIPAddressGB);
			this.AxisSettingsGB.Controls.Add(this.StreamTypeGB);
			this.AxisSettingsGB.Location = new System.Drawing.Point(92, 3);
			this.AxisSettingsGB.Name = "AxisSettingsGB";
			this.AxisSettingsGB.Size = new System.Drawing.Size(389, 76);
			this.AxisSettingsGB.TabIndex = 2;
			this.AxisSettingsGB.TabStop = false;
			this.AxisSettingsGB.Text = "AXIS SETTINGS";
			// 
			// AxisIPAddressGB
			// 
			this.AxisIPAddressGB.BackColor = System.Drawing.SystemColors.ControlDark;
			this.AxisIPAddressGB.Controls.Add(this.AxisIPTextBox);
			this.AxisIPAddressGB.Location = new System.Drawing.Point(158, 19);
			this.AxisIPAddressGB.Name = "AxisIPAddressGB";
			this.AxisIPAddressGB.Size = new System.Drawing.Size(225, 46);
			this.AxisIPAddressGB.TabIndex = 2;
			this.AxisIPAddressGB.TabStop = false;
			this.AxisIPAddressGB.Text = "IP ADDRESS (xxx.xxx.xxx.xxx)";
			// 
			// AxisIPTextBox
			// 
			this.AxisIPTextBox.BackColor = System.Drawing.SystemColors.ControlDark;
			this.AxisIPTextBox.Location = new System.Drawing.Point(3, 16);
			this.AxisIPTextBox.Name = "AxisIPTextBox";
			this.AxisIPTextBox.Size = new System.Drawing.Size(216, 20);
			this.AxisIPTextBox.TabIndex = 0;
			this.AxisIPTextBox.Text = "192.168.3.0";
			this.AxisIPTextBox.TextChanged += new System.EventHandler(this.AxisIPTextBox_TextChanged);
			// 
			// StreamTypeGB
			// 
			this.StreamTypeGB.BackColor = System.Drawing.SystemColors.ControlDark;
			this.StreamTypeGB.Controls.Add(this.RtspRB);
			this.StreamTypeGB.Controls.Add(this.MjpgRB);
			this.StreamTypeGB.Location = new System.Drawing.Point(6, 19);
			this.StreamTypeGB.Name = "StreamTypeGB";
			this.StreamTypeGB.Size = new System.Drawing.Size(146, 46);
			this.StreamTypeGB.TabIndex = 0;
			this.StreamTypeGB.TabStop = false;
			this.StreamTypeGB.Text = "STREAM";
			// 
			// RtspRB
			// 
			this.RtspRB.AutoSize = true;
			this.RtspRB.BackColor = System.Drawing.SystemColors.ControlDark;
			this.RtspRB.Location = new System.Drawing.Point(57, 19);
			this.RtspRB.Name = "RtspRB";
			this.RtspRB.Size = new System.Drawing.Size(85, 17);
			this.RtspRB.TabIndex = 1;
			this.RtspRB.Text = "RTSP (MP4)";
			this.RtspRB.UseVisualStyleBackColor = false;
			this.RtspRB.CheckedChanged += new System.EventHandler(this.RtspRB_CheckedChanged);
			// 
			// MjpgRB
			// 
			this.MjpgRB.AutoSize = true;
			this.MjpgRB.BackColor = System.Drawing.SystemColors.ControlDark;
			this.MjpgRB.Checked = true;
			this.MjpgRB.Location = new System.Drawing.Point(6, 19);
			this.MjpgRB.Name = "MjpgRB";
			this.MjpgRB.Size = new System.Drawing.Size(45, 17);
			this.MjpgRB.TabIndex = 0;
			this.MjpgRB.TabStop = true;
			this.MjpgRB.Text = "JPG";
			this.MjpgRB.UseVisualStyleBackColor = false;
			this.MjpgRB.CheckedChanged += new System.EventHandler(this.MjpgRB_CheckedChanged);
			// 
			// GeneralSettingsGB
			// 
			this.GeneralSettingsGB.BackColor = System.Drawing.SystemColors.ControlDark;
			this.GeneralSettingsGB.Controls.Add(this.VideoStreamURLGB);
			this.GeneralSettingsGB.Location = new System.Drawing.Point(487, 3);
			this.GeneralSettingsGB.Name = "GeneralSettingsGB";
			this.GeneralSettingsGB.Size = new System.Drawing.Size(389, 76);
			this.GeneralSettingsGB.TabIndex = 4;
			this.GeneralSettingsGB.TabStop = false;
			this.GeneralSettingsGB.Text = "GENERAL SETTINGS";
			// 
			// VideoStreamURLGB
			// 
			this.VideoStreamURLGB.BackColor = System.Drawing.SystemColors.ControlDark;
			this.VideoStreamURLGB.Controls.Add(this.VideoStreamURLTB);
			this.VideoStreamURLGB.Location = new System.Drawing.Point(6, 20);
			this.VideoStreamURLGB.Name = "VideoStreamURLGB";
			this.VideoStreamURLGB.Size = new System.Drawing.Size(377, 46);
			this.VideoStreamURLGB.TabIndex = 3;
			this.VideoStreamURLGB.TabStop = false;
			this.VideoStreamURLGB.Text = "VIDEO STREAM URL";
			// 
			// VideoStreamURLTB
			// 
			this.VideoStreamURLTB.BackColor = System.Drawing.SystemColors.ControlDark;
			this.VideoStreamURLTB.Location = new System.Drawing.Point(3, 16);
			this.VideoStreamURLTB.Name = "VideoStreamURLTB";
			this.VideoStreamURLTB.Size = new System.Drawing.Size(368, 20);
			this.VideoStreamURLTB.TabIndex = 0;
			this.VideoStreamURLTB.Text = "http://192.168.3.0/axis-cgi/mjpg/video.cgi";
			// 
			// ConnectButton
			// 
			this.ConnectButton.BackColor = System.Drawing.SystemColors.ControlDark;
			this.ConnectButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ConnectButton.Location = new System.Drawing.Point(9, 62);
			this.ConnectButton.Name = "ConnectButton";
			this.ConnectButton.Size = new System.Drawing.Size(66, 60);
			this.ConnectButton.TabIndex = 5;
			this.ConnectButton.Text = "OK";
			this.ConnectButton.UseVisualStyleBackColor = false;
			this.ConnectButton.Click += new System.EventHandler(this.ConnectButton_Click);
			// 
			// PasswordGB
			// 
			this.PasswordGB.BackColor = System.Drawing.SystemColors.ControlDark;
			this.PasswordGB.Controls.Add(this.PasswordTB);
			this.PasswordGB.Location = new System.Drawing.Point(278, 85);
			this.PasswordGB.Name = "PasswordGB";
			this.PasswordGB.Size = new System.Drawing.Size(203, 46);
			this.PasswordGB.TabIndex = 5;
			this.PasswordGB.TabStop = false;
			this.PasswordGB.Text = "PASSWORD";
			// 
			// PasswordTB
			// 
			this.PasswordTB.BackColor = System.Drawing.SystemColors.ControlDark;
			this.PasswordTB.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PasswordTB.Location = new System.Drawing.Point(3, 16);
			this.PasswordTB.Name = "PasswordTB";
			this.PasswordTB.PasswordChar = '*';
			this.PasswordTB.Size = new System.Drawing.Size(197, 20);
			this.PasswordTB.TabIndex = 0;
			this.PasswordTB.UseSystemPasswordChar = true;
			// 
			// UserNameGB
			// 
			this.UserNameGB.BackColor = System.Drawing.SystemColors.ControlDark;
			this.UserNameGB.Controls.Add(this.UserNameTB);
			this.UserNameGB.Location = new System.Drawing.Point(92, 85);
			this.UserNameGB.Name = "UserNameGB";
			this.UserNameGB.Size = new System.Drawing.Size(180, 46);
			this.UserNameGB.TabIndex = 4;
			this.UserNameGB.TabStop = false;
			this.UserNameGB.Text = "LOGIN ID";
			// 
			// UserNameTB
			// 
			this.UserNameTB.BackColor = System.Drawing.SystemColors.ControlDark;
			this.UserNameTB.Dock = System.Windows.Forms.DockStyle.Fill;
			this.UserNameTB.Location = new System.Drawing.Point(3, 16);
			this.UserNameTB.Name = "UserNameTB";
			this.UserNameTB.Size = new System.Drawing.Size(174, 20);
			this.UserNameTB.TabIndex = 0;
			// 
			// IPCameraSelector
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.Controls.Add(this.GeneralSettingsGB);
			this.Controls.Add(this.CameraTypeGB);
			this.Controls.Add(this.PasswordGB);
			this.Controls.Add(this.AxisSettingsGB);
			this.Controls.Add(this.UserNameGB);
			this.Name = "IPCameraSelector";
			this.Size = new System.Drawing.Size(489, 139);
			this.CameraTypeGB.ResumeLayout(false);
			this.CameraTypeGB.PerformLayout();
			this.AxisSettingsGB.ResumeLayout(false);
			this.AxisIPAddressGB.ResumeLayout(false);
			this.AxisIPAddressGB.PerformLayout();
			this.StreamTypeGB.ResumeLayout(false);
			this.StreamTypeGB.PerformLayout();
			this.GeneralSettingsGB.ResumeLayout(false);
			this.VideoStreamURLGB.ResumeLayout(false);
			this.VideoStreamURLGB.PerformLayout();
			this.PasswordGB.ResumeLayout(false);
			this.PasswordGB.PerformLayout();
			this.UserNameGB.ResumeLayout(false);
			this.UserNameGB.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		

		/// <summary>
		/// Handlers receive the raising control and a copy of the settings it gathered.
		/// </summary>
		public delegate void IPConnect(object sender, IPCamerasSettings ipCameraSettings);
	}
}
