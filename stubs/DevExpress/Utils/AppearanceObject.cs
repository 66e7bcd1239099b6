// Stand-in for DevExpress appearance settings: colours, font and text options that a control applies.
using System;
using System.Drawing;

namespace DevExpress.Utils
{
    public enum VertAlignment
    {
        Default,
        Top,
        Center,
        Bottom
    }

    /// <summary>
    /// Which of an appearance's settings the control uses.
    /// </summary>
    public class AppearanceOptions
    {
        internal AppearanceOptions(Action changed)
        {
            _Changed = changed;
        }

        public bool UseBackColor { get { return _UseBackColor; } set { _UseBackColor = value; _Changed(); } }
        public bool UseBorderColor { get { return _UseBorderColor; } set { _UseBorderColor = value; _Changed(); } }
        public bool UseFont { get { return _UseFont; } set { _UseFont = value; _Changed(); } }
        public bool UseTextOptions { get { return _UseTextOptions; } set { _UseTextOptions = value; _Changed(); } }

        private readonly Action _Changed;
        private bool _UseBackColor, _UseBorderColor, _UseFont, _UseTextOptions;
    }

    public class TextOptions
    {
        internal TextOptions(Action changed)
        {
            _Changed = changed;
        }

        public VertAlignment VAlignment { get { return _VAlignment; } set { _VAlignment = value; _Changed(); } }

        private readonly Action _Changed;
        private VertAlignment _VAlignment;
    }

    /// <summary>
    /// A control's appearance; every change is handed to the control to apply.
    /// </summary>
    public class AppearanceObject
    {
        public AppearanceObject(Action changed)
        {
            _Changed = () => { if (_UpdateLevel == 0) changed(); };
            Options = new AppearanceOptions(_Changed);
            TextOptions = new TextOptions(_Changed);
        }

        /// <summary>
        /// Changes between BeginUpdate and EndUpdate are applied once, at EndUpdate.
        /// </summary>
        public void BeginUpdate()
        {
            _UpdateLevel++;
        }

        public void EndUpdate()
        {
            if (--_UpdateLevel == 0)
                _Changed();
        }

        /// <summary>
        /// Assigning BackColor, BorderColor or Font here leaves the matching Options flag
        /// unchanged, unlike DevExpress, which turns that flag on when the value is set; a control
        /// in this stub applies the value only after the flag is set as well.
        /// </summary>
        public Color BackColor { get { return _BackColor; } set { _BackColor = value; _Changed(); } }
        public Color BackColor2 { get { return _BackColor2; } set { _BackColor2 = value; _Changed(); } }
        public Color BorderColor { get { return _BorderColor; } set { _BorderColor = value; _Changed(); } }
        public Font Font { get { return _Font; } set { _Font = value; _Changed(); } }
        public AppearanceOptions Options { get; private set; }
        public TextOptions TextOptions { get; private set; }

        private readonly Action _Changed;
        private int _UpdateLevel;
        private Color _BackColor, _BackColor2, _BorderColor;
        private Font _Font;
    }
}
