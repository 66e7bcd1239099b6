/*
 * Shows a value read-only in a DevExpress text editor and sizes itself to its content. Every
 * edit-value change raises ValueChanged and then recomputes the width in UpdateLayout.
 * UpdateLayout combines the text's best size with PreferredMinWidth, PreferredMaxWidth and
 * BrowseOnly, and only resizes while CanUpdateLayout is true. Editor members that a read-only
 * display has no use for return fixed values, ignore writes or drop event subscriptions.
 */
#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;

using ZenbeFen.GenericUI.Core;
using ZenbeFen.GenericUI.Data;
using CoDIA.Infrastructure.Logging;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

#endregion


namespace ZenbeFen.GenericUI.Presentation.DxControls
{
	/// <summary>
	/// DevExpress-based presenter for unknown value.
	/// </summary>
	public class EddUnknownValuePresenter : ZenbeFen.GenericUI.Presentation.DxControls.Controls.GuiTextBox,
		IEddVariableUnknownValuePresenter
	{
		#region Public Constructors

		/// <summary>
		/// No width bounds (0 on both) and layout updates on, so widths follow content until a
		/// caller sets limits.
		/// </summary>
		public EddUnknownValuePresenter()
		{
			this._PreferredMaxWidth = 0;
			this._PreferredMinWidth = 0;
			this._CanUpdateLayout = true;

			this.InitializeComponent();
		}

		#endregion


		#region Private Member Functions

		/// <summary>
		/// Changes are batched in BeginUpdate/EndUpdate; AutoSize is off since UpdateLayout sets
		/// the width explicitly.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();

			this.Properties.BeginUpdate();

			// The properties are derived from the label properties.
			this.Properties.ReadOnly = true;

			this.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
			this.Properties.Appearance.BackColor = Color.Transparent;
			this.Properties.Appearance.Options.UseBackColor = true;

			// Remove the small dots from buttons that cause some tension when focused.
			foreach (EditorButton editorButton in this.Properties.Buttons)
			{
				if (editorButton != null)
				{
					editorButton.Enabled = false;
					editorButton.Visible = false;
				}
			}

			this.Properties.EndUpdate();
			this.AutoSize = false;

			this.ResumeLayout();
		}

		#endregion


		#region Protected Member Functions

		/// <summary>
		/// Subscribers hear of the change before the base handling, and the width is recomputed
		/// last so it fits the new text.
		/// </summary>
		protected override void OnEditValueChanged()
		{
			this.OnValueChanged();

			base.OnEditValueChanged();

			this.UpdateLayout();
		}

		#endregion

		
		#region IEddVariableUnknownValuePresenter Members

		public object Value
		{
            get { return this.EditValue; }
            set { this.EditValue = value; }
		}

		public event System.EventHandler ValueChanged;

		/// <summary>
		/// Empty accessors: handlers added to this event, and to the other empty events in this
		/// class, are discarded and never called.
		/// </summary>
		public event System.EventHandler AcceptValueChanges
		{
			add { ; }
			remove { ; }
		}

				
		public event System.EventHandler CancelValueChanges
		{
			add { ; }
			remove { ; }
		}

		public bool EditorFocused
		{
            get { return this.Focused || this.ContainsFocus; }
		}

		public event System.EventHandler EditorFocusedChanged
		{
			add { ; }
			remove { ; }
		}

		public bool ReadOnly { get { return true; } set { ; } }

		public event System.EventHandler ReadOnlyChanged
		{
			add { ; }
			remove { ; }
		}

		public bool BrowseOnly
		{
			get { return ! this.Properties.AllowFocused; }
			set
			{
				// BrowseOnly is !AllowFocused, so equality means the request differs from the
				// current state: with AllowFocused true, setting true applies and setting false
				// does nothing.
				if (this.Properties.AllowFocused == value)
				{
					this.SuspendLayout();
					try
					{
						this.BeginUpdate();
						try
						{
							this.Properties.AllowFocused = ! value;
							this.Properties.BorderStyle = value ?
								BorderStyles.NoBorder :
								BorderStyles.Default;
							this.SetStyle(ControlStyles.Selectable, ! value);
						}
						finally
						{
							this.EndUpdate();
						}

						// Runs after EndUpdate, so UpdateLayout sees the new BrowseOnly value.
						this.UpdateLayout();
					}
					finally
					{
						this.ResumeLayout();
					}
				}
			}
		}

		public bool AcceptValueOnLostFocus { get { return false; } set { ; } }

		public void ShowStaticHint(string hint)
		{
			// Note: not supported.
		}

        public bool ShowingWrongValue
        {
            get { return false; }
            set { LogDevelop.NotImplementedPass(this, "The wrong value highlighting is not supported."); }
        }

		#endregion


		#region IEddEditorLayout Members

		public virtual bool MultiLine { get { return false; } }

		private int _PreferredMinWidth;
		public int PreferredMinWidth
		{
			get { return this._PreferredMinWidth; }
			// Unlike the max setter, this recomputes layout even when the value is unchanged.
			set
			{
				this._PreferredMinWidth = value;
				this.UpdateLayout();
			}
		}

		private int _PreferredMaxWidth;
		public int PreferredMaxWidth
		{
			get { return this._PreferredMaxWidth; }
			set
			{
				if (this._PreferredMaxWidth != value)
				{
					this._PreferredMaxWidth = value;
					// A height of 0 leaves height unbounded; setting 0 also removes the width cap.
					this.MaximumSize = new Size(value, 0);
					this.UpdateLayout();
				}
			}
		}

		private bool _CanUpdateLayout;
		public bool CanUpdateLayout
		{
			get { return this._CanUpdateLayout; }
			set
			{
				if (this._CanUpdateLayout != value)
				{
					this._CanUpdateLayout = value;
					this.UpdateLayout();
				}
			}
		}

		public event System.EventHandler MultiLineChanged
		{
			add { ; }
			remove { ; }
		}

		#endregion


		#region Protected Member Functions

		/// <summary>
		/// This method is called to update the layout.
		/// </summary>
		protected virtual void UpdateLayout()
		{
			if (this.CanUpdateLayout)
			{
				int width;
				Size bestSize = this.CalcBestSize();
				width = bestSize.Width + this.Padding.Horizontal;
				// Example: best width 80 plus padding 4 gives 84; that is above PreferredMinWidth
				// 50, so FontHeight 13 adds 26 for 110, and PreferredMaxWidth 100 clips it to 100.
				// With PreferredMinWidth 120 the width is 120, with no button space added. In
				// browse-only mode it stays 84.
				if (!this.BrowseOnly)
				{
					if (width > this.PreferredMinWidth)
					{
						width += this.FontHeight * 2;	// For the button.
					}
					else
					{
						width = this.PreferredMinWidth;
					}

					if (this.PreferredMaxWidth > 0)
					{
						width = Math.Min(width, this.PreferredMaxWidth);
					}
				}

				// The layout is only updated when the size actually changes.
				Size thisMinimumSize = this.MinimumSize;
				// Each size is written only when it differs, limiting layout passes.
				if (thisMinimumSize.Width != width || (this.Width != width))
				{
					this.SuspendLayout();
					try
					{
						if (thisMinimumSize.Width != width)
							this.MinimumSize = new Size(width, this.MinimumSize.Height);
						if (this.Width != width)
							this.Width = width;
					}
					finally
					{
						this.ResumeLayout();
					}
				}
			}
		}

		#endregion


		#region Events Member Functions

		protected virtual void OnValueChanged()
		{
			if (this.ValueChanged != null)
			{
				this.ValueChanged(this, EventArgs.Empty);
			}
		}

		#endregion
	}
}
