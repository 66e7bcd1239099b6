/*
 * Shows a menu presentation component as a tab control: each child menu component whose menu
 * control is a tab page becomes a page, while buttons, group boxes and non-menu elements are
 * gathered into one embedded panel that is shown on the selected page. Assigning
 * PresentationComponent subscribes to its LayoutChanged event and to its DtmBridge's Disposed
 * event; UpdatePresentation takes a snapshot of the child elements and calls
 * RequestLayoutChangedEvent, and LayoutChanged runs PerformPresentationUpdate, which rebuilds the
 * pages from that snapshot. The selected page is tracked by its managed item's ItemID, so a
 * rebuild can select the same page again. The _Disposing and _LockSelectedPageChanged flags stop
 * selection handling during rebuilds and teardown.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZenbeFen.GenericUI.Core;
using ZenbeFen.GenericUI.Presentation.Components;
using ZenbeFen.GenericUI.Presentation.Controls;
using ZenbeFen.GenericUI.Presentation.DxControls.Controls;
using ZenbeFen.GenericUI.Logic;
using DevExpress.XtraTab;
using DevExpress.XtraTab.ViewInfo;
using CoDIA.Infrastructure.DesignByContract;
using ZenbeFen.GenericUI.Logic.Components;
using CoDIA.Infrastructure.Logging;

#endregion

namespace ZenbeFen.GenericUI.Presentation.DxControls
{
    /// <summary>
    /// Two selection paths exist: the TabSelected handler updates state and rendering, while the
    /// OnSelectedPageChanged override only marks visibility and logs before calling the base.
    /// </summary>
    public class EddMenuTabControl : GuiTabControl, IEddMenuTabControl
    {
        #region Instance Fields

        /// <summary>
        /// Changes are compared with the current value, so ToolTipChanged is raised only for a real
        /// change.
        /// </summary>
        private string _ToolTip;

        private IEddMenuPresentationComponent _PresentationComponent;

        /// <summary>
        /// Snapshot of the elements taken by the last UpdatePresentation. It is kept so the next
        /// call can detach handlers from the old elements, and it starts as an empty array rather
        /// than null so the first detach loop runs zero times.
        /// </summary>
        private IEddPresentationComponent[] _PresentationElements;

        /// <summary>
        /// Shared panel for non-page elements. It is created on demand, reused across rebuilds,
        /// disposed when no mixed elements remain, and assigned to the selected page only.
        /// </summary>
        private EddMenuPanel _MixedContent;

        /// <summary>
        /// Built once with this control as owner, so every assigned presentation component and
        /// every child tab page gets the same controller instance.
        /// </summary>
        private readonly LayoutController _LayoutController = null;

        /// <summary>
        /// While true, the TabSelected handler returns at once, so clearing and re-adding pages
        /// during a rebuild neither changes _SelectedPageItemId nor enables rendering on pages
        /// selected in passing.
        /// </summary>
        private bool _LockSelectedPageChanged = false;

        /// <summary>
        /// ItemID of the selected page's managed item; -1 means no page has been chosen yet. A
        /// rebuild reads it to select the matching page again.
        /// </summary>
        private int _SelectedPageItemId = -1;

        /// <summary>
        /// Set by Dispose and by OnDtmBridgeDisposed and never reset, so once set, presentation
        /// updates and selection handling stay off.
        /// </summary>
        private bool _Disposing = false;

        private bool _TouchModeEnabled = false;

        #endregion

        #region Constructors

        public EddMenuTabControl()
        {
            Text = "EddMenuTabControl";
            _PresentationComponent = null;
            _PresentationElements = new IEddPresentationComponent[0];
            _MixedContent = null;
            _ToolTip = String.Empty;
            _TouchModeEnabled = false;
            
            // Removed again in Dispose and in OnDtmBridgeDisposed, so the handler does not outlive
            // the bridge or the control.
            this.TabSelected += OnSelectedPageChanged;
            _LayoutController = new LayoutController(this);
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // Set before the disposing check, so any handler that runs during base disposal sees
            // the flag and does nothing.
            _Disposing = true;
            if (disposing)
            {
                // Locks selection handling while child pages are torn down by the base disposal.
                _LockSelectedPageChanged = true;
                this.TabSelected -= OnSelectedPageChanged;
                UnsubscribePresentationComponentEvents();
                // The panel is created by this control in PerformPresentationUpdate, so it is
                // disposed here.
                if (_MixedContent != null)
                {
                    _MixedContent.Dispose();
                    _MixedContent = null;
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region IEddMenuTabControl

        #region IEddPresentationElement

        public IEddPresentationComponent PresentationComponent
        {
            get
            {
                return _PresentationComponent;
            }
            set
            {
                // Only a menu presentation component whose MenuControl is this very control is
                // accepted, which keeps component and control paired one to one.
                DbC.Require(this, (value is IEddMenuPresentationComponent)
                    && ((value as IEddMenuPresentationComponent).MenuControl == this),
                    "The 'value' doesn't owns this control.");
                // Detaches from the previous component first, so its LayoutChanged event no longer
                // rebuilds this control.
                UnsubscribePresentationComponentEvents();
                _PresentationComponent = (IEddMenuPresentationComponent)value;
                _PresentationComponent.AssignLayoutController(_LayoutController);
                SubscribePresentationComponentEvents();
                // After disposal has begun (including after the DtmBridge is disposed), a newly
                // assigned component is subscribed but is not allowed to render.
                if (!_Disposing)
                {
                    _PresentationComponent.CanRenderPresentationElements = true;
                }
            }
        }

        #endregion

        #region IEddMenuPresenter

        public void UpdatePresentation(IEddMenuPresentationComponent presentationComponent)
        {
            // Works from the stored _PresentationComponent and does nothing once this control or
            // that component is disposed.
            if (!_Disposing && !LogicHelper.IsDisposed(_PresentationComponent))
            {
                var presentationElements = _PresentationElements;
                // Detaches from the previous snapshot before taking the new one, so dropped
                // elements stop re-parenting pages and kept elements do not get the handler twice.
                foreach (var menuElement in presentationElements)
                {
                    if (menuElement is IEddMenuPresentationComponent)
                    {
                        menuElement.LayoutControllerChanged -= OnChildMenuComponentLayoutControllerChanged;
                    }
                }
                presentationElements = _PresentationComponent.PresentationElements;
                foreach (var presentationElement in presentationElements)
                {
                    // Ghost elements are skipped here; PerformPresentationUpdate disposes them
                    // instead of showing them.
                    if (presentationElement is IEddMenuPresentationComponent && !presentationElement.IsGhost())
                    {
                        presentationElement.LayoutControllerChanged += OnChildMenuComponentLayoutControllerChanged;
                        // Called directly so each child page gets this control's layout controller
                        // as parent at once, not only when its controller next changes.
                        OnChildMenuComponentLayoutControllerChanged(presentationElement, EventArgs.Empty);
                    }
                }
                _PresentationElements = presentationElements;
                // The rebuild itself happens in PerformPresentationUpdate through the
                // LayoutChanged subscription.
                _PresentationComponent.RequestLayoutChangedEvent();
            }
        }

        #endregion

        #region IEddMenuControl

        public string ToolTip
        {
            get
            {
                return _ToolTip;
            }
            set
            {
                if (_ToolTip != value)
                {
                    _ToolTip = value;
                    OnToolTipChanged();
                }
            }
        }

        public event EventHandler ToolTipChanged;

        public void SelectTabByItem(IEddManagedItem item)
        {
            if (item != null)
            {
                // Starts from the item itself if it is a menu item, otherwise from its nearest
                // parent menu item.
                var managedMenuItem = (item is IEddManagedMenuItem) ?
                    item as IEddManagedMenuItem :
                    item.GetParentManagedMenuItem(false);
                // Walks up until a page is found. Example: a button inside group G inside page P
                // starts at G, which is not a page, then moves to P, which is, so P's ItemID is
                // used.
                while (managedMenuItem != null && !managedMenuItem.StyleInfo.IsPage)
                {
                    managedMenuItem = managedMenuItem.GetParentManagedMenuItem(false);
                }
                if (managedMenuItem != null && managedMenuItem.StyleInfo.IsPage)
                {
                    // Stored even when no tab matches yet, so a later rebuild selects the page
                    // once it has been added.
                    _SelectedPageItemId = managedMenuItem.ItemID;
                    var tabPage = SelectedTabPage as IEddMenuTabPage;
                    // The search is skipped when the page already shown has the same ItemID;
                    // otherwise the first tab with a matching ItemID is selected.
                    if (tabPage == null || tabPage.PresentationComponent == null
                        || tabPage.PresentationComponent.ManagedItem.ItemID != managedMenuItem.ItemID)
                    {
                        for (int i = 0; i < TabPages.Count; i++)
                        {
                            tabPage = TabPages[i] as IEddMenuTabPage;
                            if (tabPage != null && tabPage.PresentationComponent != null
                                && tabPage.PresentationComponent.ManagedItem.ItemID == managedMenuItem.ItemID)
                            {
                                SelectTab(i);
                                break;
                            }
                        }
                    }
                }
            }
        }

        public bool TouchModeEnabled
        {
            get
            {
                return _TouchModeEnabled;
            }
            set
            {
                if (_TouchModeEnabled != value)
                {
                    _TouchModeEnabled = value;
                    // BeginUpdate/EndUpdate batch the header changes into one repaint. The font
                    // comes from ClientUtils.GetFont for the new mode, and UseFont makes the
                    // header use it instead of the default.
                    AppearancePage.Header.BeginUpdate();
                    AppearancePage.Header.Font = ClientUtils.GetFont(this, value);
                    AppearancePage.Header.Options.UseFont = true;
                    AppearancePage.Header.Options.UseTextOptions = true;
                    AppearancePage.Header.EndUpdate();
                }
            }
        }

        #endregion

        #region LayoutController

        public void SetParentLayoutController(IGuiLayoutController layoutController)
        {
            // Null is accepted and passed through to SetParent; any other controller must be the
            // concrete LayoutController type.
            DbC.Require(this, (layoutController == null) || (layoutController is LayoutController),
                "Cannot cast 'layoutController' argument to LayoutController type.");
            _LayoutController.SetParent(layoutController as LayoutController);
        }

        #endregion

        #endregion

        #region Private Methods

        protected virtual void OnToolTipChanged()
        {
            // Copying to a local means a handler removed between the null check and the call
            // cannot cause a null invocation.
            var handler = ToolTipChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void PerformPresentationUpdate()
        {
            if (!_Disposing && !LogicHelper.IsDisposed(_PresentationComponent))
            {
                // Locks selection handling and suspends layout and painting for the whole rebuild;
                // the finally block undoes the lock and the suspension even if an exception
                // occurs.
                _LockSelectedPageChanged = true;
                SuspendLayout();
                BeginUpdate();
                try
                {
                    if (_MixedContent != null)
                    {
                        _MixedContent.SuspendLayout();
                    }

                    // Captured before the pages are cleared, so the previously selected page can
                    // be found and selected again.
                    var selectedPageItemId = _SelectedPageItemId;

                    var ghostElements = new HashSet<IEddPresentationComponent>();
                    var suspendedPages = new HashSet<XtraTabPage>();
                    // Every current page is suspended and its ghost component is collected before
                    // the pages are removed; the ghosts are disposed only after the pages have
                    // left the control.
                    foreach (XtraTabPage page in TabPages)
                    {
                        SuspendPageLayout(page, suspendedPages);
                        SaveGhostElement(page, ghostElements);
                    }
                    TabPages.Clear();
                    DisposeGhostElements(ghostElements);

                    IEddMenuTabPage selectedPage = null;
                    var mixedContent = new List<IEddPresentationComponent>();
                    // Rebuilds from the snapshot made by UpdatePresentation, not from the
                    // component's current elements.
                    foreach (IEddPresentationComponent presentationElement in _PresentationElements)
                    {
                        // Checked on each pass so that, once disposal has begun, no further pages
                        // or panel contents are added.
                        if (_Disposing)
                        {
                            break;
                        }

                        var menuPresentationComponent = presentationElement as IEddMenuPresentationComponent;
                        if (menuPresentationComponent != null)
                        {
                            // A ghost is disposed here, so the IsDisposed check that follows
                            // normally excludes it from the tabs.
                            if (presentationElement.IsGhost())
                            {
                                presentationElement.Dispose();
                            }
                            if (!menuPresentationComponent.IsDisposed)
                            {
                                // Three cases: a tab page is re-added, a button or group box goes
                                // to the mixed panel, and any other control is only watched for
                                // style changes or disposal.
                                var page = menuPresentationComponent.MenuControl as XtraTabPage;
                                if (page != null)
                                {
                                    if (!page.IsDisposed)
                                    {
                                        SuspendPageLayout(page, suspendedPages);
                                        TabPages.Add(page);
                                        // The element whose ItemID matches the saved id becomes
                                        // the page to select after the rebuild.
                                        if (menuPresentationComponent.ManagedItem.ItemID == selectedPageItemId)
                                        {
                                            selectedPage = page as IEddMenuTabPage;
                                        }
                                    }
                                }
                                else if (menuPresentationComponent.MenuControl is IEddMenuButton
                                    || menuPresentationComponent.MenuControl is IEddMenuGroupBox)
                                {
                                    mixedContent.Add(presentationElement);
                                }
                                else
                                {
                                    // Removing before adding keeps exactly one subscription across
                                    // repeated rebuilds. A later StyleChanged rebuilds the control
                                    // so the element can be sorted again, for example once it
                                    // becomes a page.
                                    menuPresentationComponent.StyleChanged -= MenuElementStyleChanged;
                                    menuPresentationComponent.Disposed -= MenuElementDisposed;
                                    menuPresentationComponent.StyleChanged += MenuElementStyleChanged;
                                    menuPresentationComponent.Disposed += MenuElementDisposed;
                                }
                            }
                        }
                        else
                        {
                            mixedContent.Add(presentationElement);
                        }
                    }

                    // The panel is created only when there is mixed content and is reused
                    // afterwards; with no mixed content it is disposed and cleared.
                    if (!_Disposing && mixedContent.Count > 0)
                    {
                        if (_MixedContent == null)
                        {
                            _MixedContent = new EddMenuPanel();
                            _MixedContent.SuspendLayout();
                            _MixedContent.UseLabelOverEditorLayout = _PresentationComponent.UseLabelOverEditorLayout;
                            _MixedContent.Name = Name + "_MixedContent";
                            _MixedContent.TabIndex = 10000;
                            _MixedContent.IsEmbedded = true;
                        }

                        // The panel receives all mixed elements at once, in the order they
                        // appeared in the snapshot.
                        _MixedContent.UpdatePresentationEmbedded(mixedContent.ToArray());
                    }
                    else if (_MixedContent != null)
                    {
                        _MixedContent.Dispose();
                        _MixedContent = null;
                    }

                    // Selection happens while the lock is held, so the TabSelected handler ignores
                    // it; the lines below therefore do its work by hand.
                    if (selectedPage != null)
                    {
                        SelectTab(selectedPage);
                    }
                    // If no saved page matched, whatever tab the control now has selected is
                    // adopted, and its ItemID becomes the new saved id.
                    var pageAsEddMenuTabPage = SelectedTab as EddMenuTabPage;
                    if (!_Disposing && pageAsEddMenuTabPage != null)
                    {
                        pageAsEddMenuTabPage.MixedContent = _MixedContent;
                        var menuPresentationComponent = pageAsEddMenuTabPage.PresentationComponent as IEddMenuPresentationComponent;
                        if (menuPresentationComponent != null)
                        {
                            _SelectedPageItemId = menuPresentationComponent.ManagedItem.ItemID;
                            menuPresentationComponent.CanRenderPresentationElements = true;
                        }
                    }

                    // The panel is resumed before the pages that may host it.
                    if (_MixedContent != null)
                    {
                        _MixedContent.ResumeLayout();
                    }
                    ResumePagesLayout(suspendedPages);
                }
                finally
                {
                    EndUpdate();
                    ResumeLayout();
                    _LockSelectedPageChanged = false;
                }
            }
        }

        private static void SuspendPageLayout(XtraTabPage page, HashSet<XtraTabPage> suspendedPages)
        {
            // HashSet.Add returns false for a page already seen. A page present both before the
            // clear and after the rebuild is therefore suspended once and resumed once, keeping
            // the calls balanced.
            if (suspendedPages.Add(page))
            {
                page.SuspendLayout();
                var pageAsEddMenuTabPage = page as EddMenuTabPage;
                if (pageAsEddMenuTabPage != null
                    && pageAsEddMenuTabPage.MenuPanel != null)
                {
                    pageAsEddMenuTabPage.MenuPanel.SuspendLayout();
                }
            }
        }

        private static void ResumePagesLayout(HashSet<XtraTabPage> suspendedPages)
        {
            foreach (var page in suspendedPages)
            {
                // Each page's inner menu panel is resumed before the page itself, the reverse of
                // the suspend order.
                EddMenuTabPage pageAsEddMenuTabPage = page as EddMenuTabPage;
                if (pageAsEddMenuTabPage != null
                    && pageAsEddMenuTabPage.MenuPanel != null)
                {
                    pageAsEddMenuTabPage.MenuPanel.ResumeLayout();
                }
                page.ResumeLayout();
            }
        }

        private static void SaveGhostElement(XtraTabPage page, HashSet<IEddPresentationComponent> ghostElements)
        {
            var pageAsEddMenuTabPage = page as EddMenuTabPage;
            // Only EddMenuTabPage pages are checked for a ghost component; the set means each
            // ghost is disposed once even if several pages share it.
            if (pageAsEddMenuTabPage != null && pageAsEddMenuTabPage.PresentationComponent.IsGhost())
            {
                ghostElements.Add(pageAsEddMenuTabPage.PresentationComponent);
            }
        }

        private static void DisposeGhostElements(HashSet<IEddPresentationComponent> ghostElements)
        {
            foreach (var ghostElement in ghostElements)
            {
                ghostElement.Dispose();
            }
        }

        private void OnChildMenuComponentLayoutControllerChanged(object sender, EventArgs e)
        {
            var menuPresentationComponent = sender as IEddMenuPresentationComponent;
            if (menuPresentationComponent != null)
            {
                // Only tab pages take this control's layout controller as parent; other child
                // controls are left unchanged.
                var page = menuPresentationComponent.MenuControl as EddMenuTabPage;
                if (page != null)
                {
                    page.SetParentLayoutController(_LayoutController);
                }
            }
        }

        private void SubscribePresentationComponentEvents()
        {
            if (_PresentationComponent != null)
            {
                _PresentationComponent.LayoutChanged += OnPresentationComponentLayoutChanged;
                // The Disposed handler is added only while the bridge exists and is not yet
                // disposed.
                if (_PresentationComponent.DtmBridge != null && !_PresentationComponent.DtmBridge.IsDisposed)
                {
                    _PresentationComponent.DtmBridge.Disposed += OnDtmBridgeDisposed;
                }
            }
        }

        private void UnsubscribePresentationComponentEvents()
        {
            if (_PresentationComponent != null)
            {
                _PresentationComponent.LayoutChanged -= OnPresentationComponentLayoutChanged;
                // Uses the same guard as the subscription, so removal is attempted only where the
                // add could have happened.
                if (_PresentationComponent.DtmBridge != null && !_PresentationComponent.DtmBridge.IsDisposed)
                {
                    _PresentationComponent.DtmBridge.Disposed -= OnDtmBridgeDisposed;
                }
            }
        }

        private void OnPresentationComponentLayoutChanged(object sender, EventArgs e)
        {
            PerformPresentationUpdate();
        }

        private void OnSelectedPageChanged(object sender, GuiTabControlEventArgs e)
        {
            // Each guard ends handling quietly: during disposal or a rebuild, without a concrete
            // EddMenuPresentationComponent, without a live bridge, or while rendering is not
            // allowed.
            if (_Disposing)
            {
                return;
            }
            if (_LockSelectedPageChanged)
            {
                return;
            }
            var presentationComponent = this.PresentationComponent as EddMenuPresentationComponent;
            if (presentationComponent == null)
            {
                return;
            }
            if (presentationComponent.DtmBridge == null)
            {
                return;
            }
            if (presentationComponent.DtmBridge.IsDisposed)
            {
                return;
            }
            if (!presentationComponent.CanRenderPresentationElements)
            {
                return;
            }
            // The owning component's managed item is marked visible before the selected page
            // itself is checked.
            presentationComponent.ManagedItem.IsVisibleInDisplayArea = true;
            var thisPage = e.TabPage as IEddMenuTabPage;
            if (thisPage == null)
            {
                return;
            }
            var menuPresentationComponent = thisPage.PresentationComponent as IEddMenuPresentationComponent;
            if (menuPresentationComponent == null)
            {
                return;
            }

            var pageAsEddMenuTabPage = thisPage as EddMenuTabPage;
            if (pageAsEddMenuTabPage != null)
            {
                // The panel is moved rather than shared: every other EddMenuTabPage gives it up,
                // and the newly selected page takes it.
                foreach (XtraTabPage xtraPage in TabPages)
                {
                    if (xtraPage is EddMenuTabPage && xtraPage != pageAsEddMenuTabPage)
                    {
                        ((EddMenuTabPage)xtraPage).MixedContent = null;
                    }
                }
                pageAsEddMenuTabPage.MixedContent = _MixedContent;
            }
            // Records the page so later rebuilds select it again, then lets the page render its
            // elements.
            _SelectedPageItemId = menuPresentationComponent.ManagedItem.ItemID;
            menuPresentationComponent.CanRenderPresentationElements = true;
        }

        private void OnDtmBridgeDisposed(object sender, EventArgs e)
        {
            // The bridge being disposed shuts this control down for good: flags set, handlers
            // detached and rendering stopped, without disposing the control itself.
            _Disposing = true;
            _LockSelectedPageChanged = true;
            this.TabSelected -= OnSelectedPageChanged;
            if (_PresentationComponent != null)
            {
                UnsubscribePresentationComponentEvents();
                _PresentationComponent.CanRenderPresentationElements = false;
            }
        }

        protected override void OnSelectedPageChanged(object sender, ViewInfoTabPageChangedEventArgs e)
        {
            // Marks the page's managed item visible only when its parent menu item has a
            // DtmNavigationTreeNode; otherwise it only passes the event on. Logging happens only
            // when Info logging is on.
            var child = e.Page as EddMenuTabPage;
            if (child != null)
            {
                var selectedPComponent = child.PresentationComponent as EddMenuPresentationComponent;
                if (selectedPComponent != null)
                {
                    var thisEddManagedMenuItem = selectedPComponent.ManagedItem as EddManagedMenuItem;
                    if (thisEddManagedMenuItem != null)
                    {
                        var parentEddManagedMenuItem = thisEddManagedMenuItem.ParentItem as EddManagedMenuItem;
                        if (parentEddManagedMenuItem != null)
                        {
                            var treeNode = parentEddManagedMenuItem.RelatedTreeNode as DtmNavigationTreeNode;
                            if (treeNode != null)
                            {
                                selectedPComponent.ManagedItem.IsVisibleInDisplayArea = true; 
                                int thisCount = thisEddManagedMenuItem.ChildItems.Length;
                                int parentCount = parentEddManagedMenuItem.ChildItems.Length;

                                if (Log.IsEnabledFor.Info(this))
                                {
                                    Log.Info(this, String.Format("Coming to page {0} with {1} items, {2} items in parent, visible = {3},  _SelectedPageItemId {4}" +
                                        "menu selected = {5}, menu expanded = {6} parent menu selected = {7}, parent menu expanded = {8}, node focused {9}",
                                        thisEddManagedMenuItem.RelatedTreeNode != null ? thisEddManagedMenuItem.RelatedTreeNode.Label : null,
                                        thisCount,
                                        parentCount,
                                        true,
                                        _SelectedPageItemId,
                                        thisEddManagedMenuItem.Selected,
                                        thisEddManagedMenuItem.Expanded,
                                        parentEddManagedMenuItem.Selected,
                                        parentEddManagedMenuItem.Expanded,
                                        treeNode.IsFocused));
                                }
                            }
                        }
                    }
                }
            }
            // Always called, whatever type the page is.
            base.OnSelectedPageChanged(sender, e);
        }

        private void MenuElementStyleChanged(object sender, EventArgs e)
        {
            // A style change may move an element between page, mixed and watched, so the whole
            // control is rebuilt.
            PerformPresentationUpdate();
        }

        private void MenuElementDisposed(object sender, EventArgs e)
        {
            // Detaches both handlers added in PerformPresentationUpdate, so a disposed element is
            // not watched any longer.
            IEddMenuPresentationComponent component = (sender as IEddMenuPresentationComponent);
            if (component != null)
            {
                component.StyleChanged -= MenuElementStyleChanged;
                component.Disposed -= MenuElementDisposed;
            }
        }

        #endregion

        #region Explicit Interface Implementation

        #region IGuiControl
        
        /// <summary>
        /// The explicit interface members below forward straight to the matching members of the
        /// control.
        /// </summary>
        event EventHandler IEddMenuControl.TextChanged
        {
            add
            {
                TextChanged += value;
            }
            remove
            {
                TextChanged -= value;
            }
        }

        string IGuiControl.Name
        {
            get
            {
                return Name;
            }
            set
            {
                Name = value;
            }
        }

        bool IGuiControl.Enabled
        {
            get
            {
                return Enabled;
            }
            set
            {
                Enabled = value;
            }
        }

        bool IGuiControl.Visible
        {
            get
            {
                return Visible;
            }
            set
            {
                Visible = value;
            }
        }

        event EventHandler IGuiControl.Click
        {
            add
            {
                Click += value;
            }
            remove
            {
                Click -= value;
            }
        }

        event EventHandler IGuiControl.EnabledChanged
        {
            add
            {
                EnabledChanged += value;
            }
            remove
            {
                EnabledChanged -= value;
            }
        }

        event EventHandler IGuiControl.VisibleChanged
        {
            add
            {
                VisibleChanged += value;
            }
            remove
            {
                VisibleChanged -= value;
            }
        }

        #endregion

        #region IDisposedProperty

        /// <summary>
        /// Reports the control's own disposed state.
        /// </summary>
        bool IDisposedProperty.IsDisposed
        {
            get
            {
                return IsDisposed;
            }
        }

        #endregion

        #endregion
    }
}
