using System;
using System.Windows.Forms;
using DevExpress.XtraTab;
using DevExpress.XtraTab.ViewInfo;

namespace ZenbeFen.GenericUI.Presentation.DxControls.Controls
{
    /// <summary>
    /// Data of a tab selection: the page selected.
    /// </summary>
    public class GuiTabControlEventArgs : EventArgs
    {
        public GuiTabControlEventArgs(XtraTabPage tabPage)
        {
            TabPage = tabPage;
        }

        public XtraTabPage TabPage { get; private set; }
    }

    /// <summary>
    /// Tab control of the GUI: raises TabSelected for each page selected and selects pages by
    /// their menu tab page interface.
    /// </summary>
    public class GuiTabControl : XtraTabControl
    {
        public event EventHandler<GuiTabControlEventArgs> TabSelected;

        public void SelectTab(IEddMenuTabPage page)
        {
            SelectTab((TabPage)page);
        }

        protected override void OnSelectedPageChanged(object sender, ViewInfoTabPageChangedEventArgs e)
        {
            base.OnSelectedPageChanged(sender, e);
            EventHandler<GuiTabControlEventArgs> handler = TabSelected;
            if (handler != null)
            {
                handler(this, new GuiTabControlEventArgs(e.Page));
            }
        }
    }
}
