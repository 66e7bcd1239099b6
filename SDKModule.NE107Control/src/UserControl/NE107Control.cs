/*
 * Draws an NE107 status as a picture on the left and a text label filling the rest, with the help
 * text as the label's tooltip. Images come from embedded resources named after the classification
 * and the image size. A stored connection state gates every update: while offline, the text and
 * tooltip setters do nothing and the image is not redrawn. Switching offline shows the Unknown
 * image with empty text. Clicks on either child are passed to the parent NE107ControlMain.
 */
using System;
using System.IO;
using DevExpress.XtraEditors;
using SDKTYPELIBLib;

namespace SDKModule.NE107Control.UserControl
{
	//---------------------------------------------------
	public class NE107Control : DevExpress.XtraEditors.XtraUserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		//---------------------------------------------------
		public NE107Control()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Starts online so that the initial Unknown image is drawn and the parent's first
			// updates are shown.
			_ConnectionState = enumSDKConnectionState.SDKOnline;
			_Classification = enNE107Classification.Unknown;
			_Size = enImageSize.Big;

			SetClassificationImage(_Classification, _Size);
		}

		//---------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Initializes the component.
		/// </summary>
		private void InitializeComponent()
		{
			_NE107Classification = new System.Windows.Forms.PictureBox();
			_NE107Indicator = new DevExpress.XtraEditors.LabelControl();
			this.SuspendLayout();
			// 
			// _NE107Classification
			// 
			this._NE107Classification.BackColor = System.Drawing.Color.White;
			this._NE107Classification.Dock = System.Windows.Forms.DockStyle.Left;
			this._NE107Classification.Location = new System.Drawing.Point(0, 0);
			this._NE107Classification.Name = "_NE107Classification";
			this._NE107Classification.Size = new System.Drawing.Size(32, 32);
			this._NE107Classification.TabIndex = 0;
			this._NE107Classification.TabStop = false;
			this._NE107Classification.Click += new System.EventHandler(this.NE107ControlMain_Click);
			// 
			// _NE107Indicator
			// 
			this._NE107Indicator.Appearance.BackColor = System.Drawing.Color.White;
			this._NE107Indicator.Appearance.BackColor2 = System.Drawing.Color.Transparent;
			this._NE107Indicator.Appearance.BorderColor = System.Drawing.Color.Transparent;
			this._NE107Indicator.Appearance.Font = new System.Drawing.Font("Tahoma", 8.75F);
			this._NE107Indicator.Appearance.Options.UseBackColor = true;
			this._NE107Indicator.Appearance.Options.UseBorderColor = true;
			this._NE107Indicator.Appearance.Options.UseFont = true;
			this._NE107Indicator.Appearance.Options.UseTextOptions = true;
			this._NE107Indicator.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this._NE107Indicator.Dock = System.Windows.Forms.DockStyle.Fill;
			this._NE107Indicator.Location = new System.Drawing.Point(32, 0);
			this._NE107Indicator.Name = "_NE107Indicator";
			this._NE107Indicator.Size = new System.Drawing.Size(218, 32);
			this._NE107Indicator.TabIndex = 1;
			this._NE107Indicator.Click += new System.EventHandler(this.NE107ControlMain_Click);
			// 
			// NE107Control
			// 
			this.Controls.Add(this._NE107Indicator);
			this.Controls.Add(this._NE107Classification);
			this.Name = "NE107Control";
			this.Size = new System.Drawing.Size(250, 32);
			this.ResumeLayout(false);
		}

		//---------------------------------------------------
		private void SetClassificationImage(enNE107Classification Classification, enImageSize Size)
		{
			// The name is classification, size and extension joined, so Unknown and Big give
			// UnknownBig.png, looked up in the namespace of this control's type.
			string nameResource = Classification.ToString() + Size.ToString() + cImageExtension;
			System.Type assemblyInformation = this.GetType();
			Stream imageStream = assemblyInformation.Assembly.GetManifestResourceStream(assemblyInformation, nameResource);
			System.Drawing.Bitmap newImage = new System.Drawing.Bitmap(imageStream);
			// The old image is disposed only after the picture box holds the new one, so the box
			// never displays a disposed bitmap.
			System.Drawing.Image oldImage = this._NE107Classification.Image;
			this._NE107Classification.Image = newImage;
			if (oldImage != null)
				oldImage.Dispose();
		}
		//---------------------------------------------------
		const string cImageExtension = ".png";
		System.Windows.Forms.PictureBox _NE107Classification;
		LabelControl _NE107Indicator;
		enNE107Classification _Classification;
		enImageSize _Size;
		private enumSDKConnectionState _ConnectionState;

		//---------------------------------------------------
		internal string NE107Indicator
		{
			get
			{
				return (_NE107Indicator.Text.Trim());
			}
			set
			{
				if (this._ConnectionState == enumSDKConnectionState.SDKOnline)
				{
					// Five leading spaces pad the text away from the picture; the getter trims
					// them off again.
					this._NE107Indicator.Text = new String(' ', 5) + value;
				}
			}
		}
		//---------------------------------------------------
		internal string NE107Help
		{
			get
			{
				return (_NE107Indicator.ToolTip);
			}
			set
			{
				if (this._ConnectionState == enumSDKConnectionState.SDKOnline && value != string.Empty)
				{
					this._NE107Indicator.ToolTip = value;
				}
			}
		}
		//---------------------------------------------------
		internal enNE107Classification NE107Classification
		{
			get
			{
				return (_Classification);
			}
			set
			{
				// The value is stored even while offline, but the image is drawn only online;
				// going back online does not redraw, so the caller must set it again.
				_Classification = value;
				if (this._ConnectionState == enumSDKConnectionState.SDKOnline)
				{
					SetClassificationImage(_Classification, _Size);
				}
			}
		}
		//---------------------------------------------------
		internal enImageSize ImageSize
		{
			get
			{
				return (_Size);
			}
			set
			{
				// Does not redraw; the new size applies to the next image drawn.
				_Size = value;
			}
		}
		//---------------------------------------------------
		internal enumSDKConnectionState ConnectionState
		{
			set
			{
				_ConnectionState = value;
				// Going offline resets the image to Unknown and clears the text, while the stored
				// _Classification is kept.
				if (value != enumSDKConnectionState.SDKOnline)
				{
					SetClassificationImage(enNE107Classification.Unknown,_Size);
					this._NE107Indicator.Text = string.Empty;
				}
			}
		}

		//---------------------------------------------------
		private void NE107ControlMain_Click(object sender, System.EventArgs e)
		{
			((NE107ControlMain)(this.Parent)).NE107ControlMain_Click(sender, e);
		}

	}
}
