using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ZenbeFen.GenericUI.Presentation.Controls;

namespace ZenbeFen.GenericUI.Presentation.DxControls.Controls
{
    /// <summary>
    /// Text box of the GUI.
    /// </summary>
    public class GuiTextBox : ButtonEdit
    {
    }

    public class GuiPanel : PanelControl, IGuiPanel
    {
    }

    public class GuiSplitter : SplitterControl, IGuiSplitter
    {
    }

    public class GuiButton : SimpleButton, IGuiButton
    {
    }

    public class GuiPictureBox : PictureEdit, IGuiPictureBox
    {
    }

    public class GuiLabel : LabelControl, IGuiLabel
    {
    }

    public class GuiTabControlPagesNavigator : XtraUserControl, IGuiTabControlPagesNavigator
    {
    }

    /// <summary>
    /// One value of a chart source.
    /// </summary>
    public class GuiChartSourceValue
    {
    }

    /// <summary>
    /// Coordinates the layout of a menu control with the menu control it sits in: a layout
    /// request goes up to the outermost one, which lays out its control.
    /// </summary>
    public class LayoutController : IGuiLayoutController
    {
        public LayoutController(Control owner)
        {
            _Owner = owner;
        }

        public LayoutController Parent
        {
            get { return _Parent; }
        }

        public void SetParent(LayoutController parent)
        {
            _Parent = parent;
        }

        public void RequestLayout()
        {
            if (_Parent != null)
            {
                _Parent.RequestLayout();
            }
            else
            {
                _Owner.PerformLayout();
            }
        }

        private readonly Control _Owner;
        private LayoutController _Parent;
    }

    /// <summary>
    /// Fonts of the GUI: larger in touch mode.
    /// </summary>
    public static class ClientUtils
    {
        public static Font GetFont(Control control, bool touchMode)
        {
            Font font = Control.DefaultFont;
            return new Font(font.FontFamily, touchMode ? font.Size * 1.5f : font.Size);
        }
    }
}
