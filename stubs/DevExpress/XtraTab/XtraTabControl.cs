// Stand-in for the DevExpress tab control: a Windows Forms tab control with DevExpress names for its pages and headers.
using System;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraTab.ViewInfo;

namespace DevExpress.XtraTab
{
    public class XtraTabPage : TabPage, ISupportLookAndFeel
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }

    /// <summary>
    /// The page headers' appearance sets the control's font, which the pages do not take.
    /// </summary>
    public class PageAppearance
    {
        internal PageAppearance(Action changed)
        {
            Header = new AppearanceObject(changed);
        }

        public AppearanceObject Header { get; private set; }
    }

    public class XtraTabControl : TabControl, ISupportLookAndFeel
    {
        public XtraTabControl()
        {
            AppearancePage = new PageAppearance(() =>
            {
                if (AppearancePage.Header.Options.UseFont && AppearancePage.Header.Font != null)
                    Font = AppearancePage.Header.Font;
                foreach (TabPage page in TabPages)
                    page.Font = _PageFont;
            });
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            e.Control.Font = _PageFont;
            base.OnControlAdded(e);
        }

        private readonly System.Drawing.Font _PageFont = DefaultFont;

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public PageAppearance AppearancePage { get; private set; }

        /// <summary>
        /// Read-only here, unlike DevExpress, where assigning SelectedTabPage selects that page.
        /// </summary>
        public XtraTabPage SelectedTabPage
        {
            get { return SelectedTab as XtraTabPage; }
        }

        public void BeginUpdate() { SuspendLayout(); }
        public void EndUpdate() { ResumeLayout(); }

        protected virtual void OnSelectedPageChanged(object sender, ViewInfoTabPageChangedEventArgs e)
        {
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            OnSelectedPageChanged(this, new ViewInfoTabPageChangedEventArgs(SelectedTabPage));
        }
    }
}

namespace DevExpress.XtraTab.ViewInfo
{
    public class ViewInfoTabPageChangedEventArgs : EventArgs
    {
        public ViewInfoTabPageChangedEventArgs(XtraTabPage page)
        {
            Page = page;
        }

        public XtraTabPage Page { get; private set; }
    }
}
