// Stand-in for the DevExpress text and button editors: a text box whose repository item sets how it edits and looks.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
    public enum TextEditStyles
    {
        Standard,
        DisableTextEditor,
        HideTextEditor
    }

    public enum BorderStyles
    {
        Default,
        NoBorder
    }

    /// <summary>
    /// A button of a button editor.
    /// </summary>
    public class EditorButton
    {
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>
    /// How a text editor edits and looks; changes reach the editor when made, or at EndUpdate.
    /// </summary>
    public class RepositoryItemButtonEdit
    {
        internal RepositoryItemButtonEdit(Action changed)
        {
            _Changed = () => { if (_UpdateLevel == 0) changed(); };
            Appearance = new AppearanceObject(_Changed);
            Buttons.Add(new EditorButton());
        }

        public void BeginUpdate() { _UpdateLevel++; }
        public void EndUpdate() { if (--_UpdateLevel == 0) _Changed(); }

        public bool ReadOnly { get { return _ReadOnly; } set { _ReadOnly = value; _Changed(); } }
        public TextEditStyles TextEditStyle { get { return _TextEditStyle; } set { _TextEditStyle = value; _Changed(); } }
        public bool AllowFocused { get { return _AllowFocused; } set { _AllowFocused = value; _Changed(); } }
        public BorderStyles BorderStyle { get { return _BorderStyle; } set { _BorderStyle = value; _Changed(); } }
        public AppearanceObject Appearance { get; private set; }
        public readonly List<EditorButton> Buttons = new List<EditorButton>();

        private readonly Action _Changed;
        private int _UpdateLevel;
        private bool _ReadOnly;
        private TextEditStyles _TextEditStyle;
        private bool _AllowFocused = true;
        private BorderStyles _BorderStyle;
    }
}

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// A text box showing its edit value; its repository item makes it read-only, sets its colour,
    /// border and whether it takes the focus.
    /// </summary>
    public class ButtonEdit : TextBox, ISupportLookAndFeel
    {
        public ButtonEdit()
        {
            Properties = new RepositoryItemButtonEdit(ApplyProperties);
        }

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public RepositoryItemButtonEdit Properties { get; private set; }

        public object EditValue
        {
            get { return _EditValue; }
            set
            {
                _EditValue = value;
                Text = Convert.ToString(value);
                OnEditValueChanged();
            }
        }

        public event EventHandler EditValueChanged;

        public void BeginUpdate() { SuspendLayout(); }
        public void EndUpdate() { ResumeLayout(); }

        /// <summary>
        /// The size the text needs, inside the border.
        /// </summary>
        public Size CalcBestSize()
        {
            Size text = TextRenderer.MeasureText(Text, Font);
            return new Size(text.Width + (BorderStyle == System.Windows.Forms.BorderStyle.None ? 0 : 4), text.Height);
        }

        protected virtual void OnEditValueChanged()
        {
            EditValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ApplyProperties()
        {
            ReadOnly = Properties.ReadOnly || Properties.TextEditStyle != TextEditStyles.Standard;
            TabStop = Properties.AllowFocused;
            BorderStyle = Properties.BorderStyle == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.Fixed3D;
            if (Properties.Appearance.Options.UseBackColor && Properties.Appearance.BackColor != Color.Transparent)
                BackColor = Properties.Appearance.BackColor;
        }

        private object _EditValue;
    }
}

namespace DevExpress.Data
{
    /// <summary>
    /// The namespace is imported by the controls; nothing in it is used.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    /// <summary>
    /// The namespace is imported by the controls; nothing in it is used.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>
    /// The namespace is imported by the controls; nothing in it is used.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
