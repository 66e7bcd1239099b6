/*
 * Drives the tab control the GUI uses for a menu. A root menu component is wired to the control,
 * its children are assigned as presentation elements, and the control builds tabs from them. Pages
 * become tab pages captioned with their menu labels. Buttons, group boxes and plain controls are
 * gathered into one shared panel that moves to whichever page is selected. The constructor gives
 * each test a fresh factory, bridge, control and root component. The tests always assign the
 * elements before handing the component to the control.
 */
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTab;
using HartDtm.Tests.Bridge;
using SDKTYPELIBLib;
using Xunit;
using ZenbeFen.GenericUI.Data.EddDataTypes;
using ZenbeFen.GenericUI.EddDataTypes;
using ZenbeFen.GenericUI.EddEntities;
using ZenbeFen.GenericUI.Logic.Components;
using ZenbeFen.GenericUI.Presentation.Components;
using ZenbeFen.GenericUI.Presentation.DxControls;

namespace HartDtm.Tests.Controls
{
    /// <summary>
    /// EddMenuTabControl as the GenericUI drives it: a menu component with page, button, group
    /// box and plain children.
    /// </summary>
    public class EddMenuTabControlTests
    {
        private readonly GuiControlFactory _Factory = new GuiControlFactory();
        private readonly BridgeSetup _Setup = new BridgeSetup();
        private readonly EddMenuTabControl _Tabs;
        private readonly EddManagedMenuItem _RootItem = Item("root_menu", "WINDOW", null);
        private readonly EddMenuPresentationComponent _Root;

        public EddMenuTabControlTests()
        {
            // The control is created up front so that it has a handle before any tab is added.
            _Tabs = (EddMenuTabControl)_Factory.CreateEddMenuTabControl();
            _Tabs.CreateControl();
            // The root component wraps the WINDOW-style root item and presents it through the tab
            // control.
            _Root = new EddMenuPresentationComponent(_Setup.Bridge, _RootItem, _Tabs);
        }

        /// <summary>
        /// Builds a managed menu item whose label is the name plus " label". The style string is
        /// used both for the menu and for its style info. A null parent gives a menu with no parent
        /// entity.
        /// </summary>
        private static EddManagedMenuItem Item(string name, string style, EddManagedMenuItem parent)
        {
            return new EddManagedMenuItem(new EddMenu(name, parent == null ? null : parent.Entity, name + " label", style, EddAccessType.eatONLINE), parent, new EddStyleInfo(style));
        }

        /// <summary>
        /// Wraps a PAGE-style child of the root in a tab page. The page is pointed back at its
        /// component so the tab control can reach the menu behind it.
        /// </summary>
        private EddMenuPresentationComponent Page(string name)
        {
            EddMenuTabPage page = (EddMenuTabPage)_Factory.CreateEddMenuTabPage();
            EddMenuPresentationComponent component = new EddMenuPresentationComponent(_Setup.Bridge, Item(name, "PAGE", _RootItem), page);
            page.PresentationComponent = component;
            return component;
        }

        /// <summary>
        /// Reads the captions of the current tab pages in collection order.
        /// </summary>
        private string[] Tabs()
        {
            return _Tabs.TabPages.Cast<XtraTabPage>().Select(page => page.Text).ToArray();
        }

        [Fact]
        public void PagesBecomeTabsAndTheOtherChildrenShareOnePanelOnTheSelectedPage()
        {
            EddMenuPresentationComponent first = Page("identification");
            EddMenuPresentationComponent second = Page("setup");
            Control button = (Control)_Factory.CreateEddMenuButton();
            Control groupBox = (Control)_Factory.CreateEddMenuGroupBox();
            Control text = (Control)_Factory.CreateEddStaticText();
            // Five children in mixed order: two pages, a WINDOW-style button, a GROUP-style group
            // box, and a static text for a plain variable.
            _Root.PresentationElements = new IEddPresentationComponent[]
            {
                first, new EddMenuPresentationComponent(_Setup.Bridge, Item("diag_service", "WINDOW", _RootItem), button), second,
                new EddMenuPresentationComponent(_Setup.Bridge, Item("range", "GROUP", _RootItem), groupBox),
                new EddPresentationComponent(new EddManagedItem(new EddVariable("range_hint", null), _RootItem), text)
            };

            _Tabs.PresentationComponent = _Root;
            EddMenuPanel mixedContent = ((EddMenuTabPage)first.MenuControl).MixedContent;
            // Only the two pages become tabs. The other three children share the panel on the
            // first page, which is selected at the start.
            Assert.Equal(new[] { "identification label", "setup label" }, Tabs());
            // The panel's controls are compared in reverse collection order against the order in
            // which the children were given.
            Assert.Equal(new[] { button, groupBox, text }, mixedContent.Controls.Cast<Control>().Reverse());

            // Selecting the second tab moves the same panel instance off the first page and onto
            // the second.
            _Tabs.SelectedIndex = 1;
            Assert.Null(((EddMenuTabPage)first.MenuControl).MixedContent);
            Assert.Same(mixedContent, ((EddMenuTabPage)second.MenuControl).MixedContent);
            Assert.Equal("setup label", ((EddMenuTabPage)second.MenuControl).Text);
        }

        [Fact]
        public void ARebuildKeepsTheSelectedPage()
        {
            _RootItem.RelatedTreeNode = new DtmNavigationTreeNode();
            _Root.PresentationElements = new IEddPresentationComponent[] { Page("identification"), Page("setup"), Page("diag_service") };
            _Tabs.PresentationComponent = _Root;
            _Tabs.SelectedIndex = 2;

            // Requesting a layout change rebuilds the tabs from the elements, and the third tab
            // must still be the selected one afterwards.
            _Root.RequestLayoutChangedEvent();

            Assert.Equal(new[] { "identification label", "setup label", "diag_service label" }, Tabs());
            Assert.Same(_Root.PresentationElements[2].Control, _Tabs.SelectedTabPage);
        }

        [Fact]
        public void TheBridgesDisposalStopsTheControl()
        {
            _Root.PresentationElements = new IEddPresentationComponent[] { Page("identification") };
            _Tabs.PresentationComponent = _Root;

            ((ISDKModule)_Setup.Gui).QueryDisconnect();
            _Root.PresentationElements = new IEddPresentationComponent[] { Page("identification"), Page("setup") };
            // The new two-page element set and the layout request have no effect: the tabs still
            // show only the page built before the disconnect.
            _Root.RequestLayoutChangedEvent();

            Assert.False(_Root.CanRenderPresentationElements);
            Assert.Equal(new[] { "identification label" }, Tabs());
        }
    }
}
