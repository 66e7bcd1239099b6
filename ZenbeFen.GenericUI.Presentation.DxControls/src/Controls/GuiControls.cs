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
    /// The layout controller of a menu control and the menu control it sits in; the controls here
    /// lay themselves out, so nothing is passed between them.
    /// </summary>
    public class LayoutController : IGuiLayoutController
    {
        public LayoutController(Control owner)
        {
        }

        public void SetParent(LayoutController parent)
        {
        }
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
