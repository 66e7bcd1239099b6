/*
 * Binds DevExpress and WinForms controls to the presentation interfaces that the generic UI builds
 * its DTM screens from; most classes add nothing but the interface. The navigation tree node
 * exposes its text and focus state. The plug-in host swaps one hosted control in and out of its
 * Controls collection.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using ZenbeFen.GenericUI.Presentation.Controls;

namespace ZenbeFen.GenericUI.Presentation.DxControls
{
    public class DtmIdentificationArea : XtraUserControl, IDtmIdentificationArea
    {
    }

    public class DtmTabbedNavigationArea : XtraTabControl, IDtmTabbedNavigationArea
    {
    }

    public class DtmTabbedNavigationAreaTabPage : XtraTabPage, IDtmTabbedNavigationAreaTabPage
    {
    }

    public class DtmIdentificationAreaPictureBox : PictureEdit, IDtmIdentificationAreaPictureBox
    {
    }

    public class DtmToolBar : XtraUserControl, IDtmToolBar
    {
    }

    public class DtmNavigationArea : XtraUserControl, IDtmNavigationArea
    {
    }

    public class DtmNavigationTree : XtraUserControl, IDtmNavigationTree
    {
    }

    /// <summary>
    /// A node of the navigation tree: a menu, labelled.
    /// </summary>
    public class DtmNavigationTreeNode : TreeNode, IDtmNavigationTreeNode
    {
        public string Label
        {
            get { return Text; }
        }

        public bool IsFocused
        {
            // True only when this node is selected, belongs to a tree view and that tree view has
            // focus, so a detached node is never focused.
            get { return IsSelected && TreeView != null && TreeView.Focused; }
        }
    }

    public class DtmDisplayArea : XtraUserControl, IDtmDisplayArea
    {
    }

    public class DtmActionArea : XtraUserControl, IDtmActionArea
    {
    }

    public class DtmStatusBar : XtraUserControl, IDtmStatusBar
    {
    }

    public class DtmOnlineProtector : XtraUserControl, IDtmOnlineProtector
    {
    }

    public class GuiWizardPagesNavigator : XtraUserControl, IGuiTabControlPagesNavigator
    {
    }

    /// <summary>
    /// Hosts the control of a plug-in module, filling the host.
    /// </summary>
    public class DtmPluginHost : XtraUserControl, IGuiPluginHost
    {
        public Control PluginControl
        {
            get { return _PluginControl; }
            // The old control leaves the host before the new one is stored, and setting null just
            // empties the host; a new control is docked to fill before it is added.
            set
            {
                if (_PluginControl != null)
                {
                    Controls.Remove(_PluginControl);
                }
                _PluginControl = value;
                if (value != null)
                {
                    value.Dock = DockStyle.Fill;
                    Controls.Add(value);
                }
            }
        }

        private Control _PluginControl;
    }
}
