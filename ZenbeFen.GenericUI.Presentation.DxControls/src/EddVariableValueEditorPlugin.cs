/*
 * Acts as a plugin host that doubles as a variable value editor by forwarding the editor and
 * layout members to its hosted plugin control, provided that control implements
 * IEddVariableValueEditor. The check is repeated on each access through EditorPluginControl, so
 * behaviour follows whatever control is hosted at that moment. Without such a control, reads
 * return fixed fallbacks, and writes and event subscriptions are dropped.
 */
#region Using directives

using System;

using CoDIA.Infrastructure.Logging;

#endregion



namespace ZenbeFen.GenericUI.Presentation.DxControls
{
	public class EddVariableValueEditorPlugin : DtmPluginHost,
		IEddVariableValueEditorPlugin
	{
		#region Public constructors
		public EddVariableValueEditorPlugin()
		{}
		#endregion
		
		#region IEddVariableValueEditorPlugin Members

		/// <summary>
		/// True only when the hosted PluginControl implements IEddVariableValueEditor; the
		/// forwarding members below test this first.
		/// </summary>
		public bool PluginControlSupportsEditorInterface { get { return (this.EditorPluginControl != null); } }

		#endregion

		#region IEddVariableValueEditor Members

		public object Value
		{
            // Returns null when no editor control is hosted; writes are then dropped.
            get { return (this.PluginControlSupportsEditorInterface) ? this.EditorPluginControl.Value : null; }
            set { if (this.PluginControlSupportsEditorInterface) this.EditorPluginControl.Value = value; }
		}

		public event System.EventHandler ValueChanged
        {
            // Handlers are attached to whichever control is hosted at subscription time and are
            // dropped if none is; a removal after the hosted control changes acts on the new
            // control.
            add { if (this.PluginControlSupportsEditorInterface) this.EditorPluginControl.ValueChanged += value; }
            remove { if (this.PluginControlSupportsEditorInterface) this.EditorPluginControl.ValueChanged -= value; }
        }

        public event System.EventHandler AcceptValueChanges
        {
            add { if (this.PluginControlSupportsEditorInterface) this.EditorPluginControl.AcceptValueChanges += value; }
            remove { if (this.PluginControlSupportsEditorInterface) this.EditorPluginControl.AcceptValueChanges -= value; }
        }

        public event System.EventHandler CancelValueChanges
        {
            add { if (this.PluginControlSupportsEditorInterface) this.EditorPluginControl.CancelValueChanges += value; }
            remove { if (this.PluginControlSupportsEditorInterface) this.EditorPluginControl.CancelValueChanges -= value; }
        }

        /// <summary>
        /// Falls back to this host's own focus, including its child controls, when no editor
        /// control is hosted.
        /// </summary>
        public bool EditorFocused { get { return (this.PluginControlSupportsEditorInterface) ? this.EditorPluginControl.EditorFocused : (this.Focused || this.ContainsFocus); } }
		public event System.EventHandler EditorFocusedChanged
        {
            add { if (this.PluginControlSupportsEditorInterface) this.EditorPluginControl.EditorFocusedChanged += value; }
            remove { if (this.PluginControlSupportsEditorInterface) this.EditorPluginControl.EditorFocusedChanged -= value; }
        }

        /// <summary>
        /// ReadOnly, BrowseOnly and AcceptValueOnLostFocus all report false when no editor control
        /// is hosted.
        /// </summary>
        public bool ReadOnly { get { return this.PluginControlSupportsEditorInterface && this.EditorPluginControl.ReadOnly; } set { if (this.PluginControlSupportsEditorInterface) this.EditorPluginControl.ReadOnly = value; } }
		public event System.EventHandler ReadOnlyChanged
        {
            add { if (this.PluginControlSupportsEditorInterface) this.EditorPluginControl.ReadOnlyChanged += value; }
            remove { if (this.PluginControlSupportsEditorInterface) this.EditorPluginControl.ReadOnlyChanged -= value; }
        }

        public bool BrowseOnly { get { return this.PluginControlSupportsEditorInterface && this.EditorPluginControl.BrowseOnly; } set { if (this.PluginControlSupportsEditorInterface) this.EditorPluginControl.BrowseOnly = value; } }

        public bool AcceptValueOnLostFocus { get { return this.PluginControlSupportsEditorInterface && this.EditorPluginControl.AcceptValueOnLostFocus; } set { if (this.PluginControlSupportsEditorInterface) this.EditorPluginControl.AcceptValueOnLostFocus = value; } }

        public bool ShowingWrongValue
        {
            get { return false; }
            set { LogDevelop.NotImplementedPass(this, "The wrong value highlighting is not supported."); } 
        }
		#endregion

		#region IEddEditorLayout Members

		/// <summary>
		/// Reports multi-line when no editor control is hosted, the opposite default to the boolean
		/// editor members above.
		/// </summary>
		public bool MultiLine { get { return !this.PluginControlSupportsEditorInterface || this.EditorPluginControl.MultiLine; } }
		public event System.EventHandler MultiLineChanged
        {
            add { if (this.PluginControlSupportsEditorInterface) this.EditorPluginControl.MultiLineChanged += value; }
            remove { if (this.PluginControlSupportsEditorInterface) this.EditorPluginControl.MultiLineChanged -= value; }
        }

        /// <summary>
        /// Both widths fall back to 0 without an editor control, and writes are dropped.
        /// </summary>
        public int PreferredMinWidth { get { return (this.PluginControlSupportsEditorInterface) ? this.EditorPluginControl.PreferredMinWidth : 0; } set { if (this.PluginControlSupportsEditorInterface) this.EditorPluginControl.PreferredMinWidth = value; } }

        public int PreferredMaxWidth { get { return (this.PluginControlSupportsEditorInterface) ? this.EditorPluginControl.PreferredMaxWidth : 0; } set { if (this.PluginControlSupportsEditorInterface) this.EditorPluginControl.PreferredMaxWidth = value; } }

        /// <summary>
        /// Defaults to true without an editor control, so callers see layout updates as allowed.
        /// </summary>
        public bool CanUpdateLayout { get { return !this.PluginControlSupportsEditorInterface || this.EditorPluginControl.CanUpdateLayout; } set { if (this.PluginControlSupportsEditorInterface) this.EditorPluginControl.CanUpdateLayout = value; } }
		#endregion
		
		#region IEddVariableValueEditorPlugin Members
        public void ShowStaticHint(string hint) { if (this.PluginControlSupportsEditorInterface) this.EditorPluginControl.ShowStaticHint(hint); }
		#endregion


		/// <summary>
		/// Casts PluginControl on every access and yields null when there is no plugin control or
		/// it lacks the editor interface.
		/// </summary>
		protected IEddVariableValueEditor EditorPluginControl { get { return this.PluginControl as IEddVariableValueEditor; } }
	}
}
