// Stand-in for the DevExpress user control and label: Windows Forms controls that apply their appearance.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public class XtraUserControl : UserControl, ISupportLookAndFeel
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        public XtraUserControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            Appearance = new AppearanceObject(() =>
            {
                if (Appearance.Options.UseBackColor)
                    BackColor = Appearance.BackColor;
            });
        }

        public AppearanceObject Appearance { get; private set; }
    }

    /// <summary>
    /// A label whose appearance sets its colour, font and vertical alignment, with a tool tip.
    /// </summary>
    public class LabelControl : Label, ISupportLookAndFeel
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        public LabelControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            Appearance = new AppearanceObject(() =>
            {
                if (Appearance.Options.UseBackColor)
                    BackColor = Appearance.BackColor;
                if (Appearance.Options.UseFont && Appearance.Font != null)
                    Font = Appearance.Font;
                // The text always sits at the left, because TextOptions here has no horizontal
                // alignment, unlike DevExpress, whose TextOptions.HAlignment places it.
                if (Appearance.Options.UseTextOptions)
                    TextAlign = Appearance.TextOptions.VAlignment == VertAlignment.Top ? ContentAlignment.TopLeft :
                        Appearance.TextOptions.VAlignment == VertAlignment.Bottom ? ContentAlignment.BottomLeft : ContentAlignment.MiddleLeft;
            });
        }

        public AppearanceObject Appearance { get; private set; }

        public string ToolTip
        {
            get { return _ToolTip; }
            set
            {
                _ToolTip = value;
                _ToolTipWindow.SetToolTip(this, value);
            }
        }

        private readonly System.Windows.Forms.ToolTip _ToolTipWindow = new System.Windows.Forms.ToolTip();
        private string _ToolTip = string.Empty;
    }
}
