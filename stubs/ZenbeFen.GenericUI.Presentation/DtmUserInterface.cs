// Stand-in for the GenericUI's user interface: shows the root menu through the bridge's observers, commands and control factory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CoDIA.Infrastructure.Factories;
using ZenbeFen.GenericUI.Data.EddDataTypes;
using ZenbeFen.GenericUI.DtmBridge;
using ZenbeFen.GenericUI.DtmBridge.Commands;
using ZenbeFen.GenericUI.DtmDataTypes;
using ZenbeFen.GenericUI.EddDataTypes;
using ZenbeFen.GenericUI.EddEntities;
using ZenbeFen.GenericUI.Logic;
using ZenbeFen.GenericUI.Logic.Components;
using ZenbeFen.GenericUI.Logic.Messages;
using ZenbeFen.GenericUI.Observers;
using ZenbeFen.GenericUI.Presentation.Components;
using ZenbeFen.GenericUI.Presentation.Messages;

namespace ZenbeFen.GenericUI.Presentation
{
    /// <summary>
    /// The GenericUI's user interface control. Once the bridge is ready it shows the root menu of
    /// its settings with the controls of the bridge's control factory, in the touch skin and with
    /// touch tabs while the DTM is in touch mode: a variable as its label and an editor with its
    /// value, a method as a button, a sub-menu by its style (pages as tabs, groups as group boxes,
    /// windows and dialogs as buttons, plug-ins in a plug-in host, in a group box for a group
    /// base style), static texts, separators, graphs and edit displays; hidden items are left
    /// out. A method or edit display is left when it has run or its form has closed. It opens
    /// the menu a navigation request names, shows the forms it is sent, and is disabled while
    /// locked.
    /// </summary>
    public class DtmUserInterface : UserControl, IDtmUserInterface
    {
        public IDtmBridge DtmBridge { get; private set; }
        public int GuiLockLevel { get; private set; }
        public event EventHandler GuiLockLevelChanged;
        public event Action<object> MessageReceived;

        /// <summary>
        /// The menu shown.
        /// </summary>
        public IEddMenu Menu { get; private set; }

        public virtual void SendMessage(object message)
        {
            MessageReceived?.Invoke(message);
            GuiDtmNavigationAreaOpenMenuMessage navigation = message as GuiDtmNavigationAreaOpenMenuMessage;
            if (navigation != null)
            {
                ShowMenu((string)navigation.MenuPath[navigation.MenuPath.Count - 1]);
            }
            GuiDtmShowEmbeddedFormMessage embedded = message as GuiDtmShowEmbeddedFormMessage;
            if (embedded != null && embedded.Form is Form)
            {
                ((Form)embedded.Form).Show(this);
            }
        }

        public void BeginGuiLock()
        {
            SetGuiLockLevel(GuiLockLevel + 1);
        }

        public void EndGuiLock()
        {
            SetGuiLockLevel(GuiLockLevel - 1);
        }

        public virtual void OnDtmBridgeInitialized(IDtmBridge dtmBridge)
        {
            DtmBridge = dtmBridge;
            _Presenter = new EddEntityPresenter(dtmBridge);
            if (dtmBridge.GuiControlFactory != null)
            {
                if (dtmBridge.DtmInfo.TouchMode && dtmBridge.GuiControlFactory is IGuiSkinManager)
                {
                    ((IGuiSkinManager)dtmBridge.GuiControlFactory).SetSkin(TouchSkinName);
                }
                ShowMenu(dtmBridge.GuiConfiguration.DtmSettings.RootMenu);
            }
        }

        /// <summary>
        /// Leaves the menu shown and shows the named one instead.
        /// </summary>
        public void ShowMenu(string menuName)
        {
            if (Menu != null)
            {
                EddEntityPresenter.Run(DtmBridge.EddCommandFactory.CreateLeaveCommand(Menu));
            }
            Release();
            Menu = CreateMenu(menuName, null);
            Control content = (Control)Present(Menu, null).Control;
            content.Dock = DockStyle.Fill;
            Controls.Clear();
            Controls.Add(content);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Release();
            }
            base.Dispose(disposing);
        }

        #region Presentation

        private IGuiControlFactory Factory
        {
            get { return DtmBridge.GuiControlFactory; }
        }

        private EddMenu CreateMenu(string name, IEddEntity parent)
        {
            return new EddMenu(name, parent, _Presenter.ObservedText<IEddLabelObserver>(name), _Presenter.ObservedText<IEddStyleObserver>(name), DtmBridge.GuiConfiguration.DtmSettings.RootMenuAccess);
        }

        /// <summary>
        /// A menu's component: a plug-in host for a plug-in style, else a tab control when it has
        /// pages (its other items then share the tab control's mixed content) or a panel, over the
        /// components of its items.
        /// </summary>
        private IEddPresentationComponent Present(IEddMenu menu, IEddManagedItem parentItem)
        {
            EddStyleInfo style = new EddStyleInfo(menu.Style);
            EddManagedMenuItem item = new EddManagedMenuItem(menu, parentItem, style);
            if (style.IsPlugin)
            {
                return PresentPlugin(menu, item, style);
            }
            IEddPresentationComponent[] elements = PresentItems(menu, item);
            bool hasPages = elements.Any(e => e.Control is IEddMenuTabPage);
            object menuControl = hasPages ? (object)Factory.CreateEddMenuTabControl() : Factory.CreateEddMenuPanel();
            EddMenuPresentationComponent component = new EddMenuPresentationComponent(DtmBridge, item, menuControl);
            ((Control)menuControl).Name = menu.EntityName;
            if (menuControl is IEddMenuControl)
            {
                ((IEddMenuControl)menuControl).TouchModeEnabled = DtmBridge.DtmInfo.TouchMode;
            }
            component.PresentationElements = elements;
            if (menuControl is IEddPresentationElement)
            {
                ((IEddPresentationElement)menuControl).PresentationComponent = component;
            }
            component.CanRenderPresentationElements = true;
            return component;
        }

        private IEddPresentationComponent[] PresentItems(IEddMenu menu, IEddManagedItem menuManagedItem)
        {
            IEddMenuItem[] menuItems = (IEddMenuItem[])_Presenter.Observe<IEddMenuItemsObserver>(menu.EntityName).Value;
            return menuItems.Select(menuItem => PresentItem(menuItem, menu, menuManagedItem)).Where(e => e != null).ToArray();
        }

        private IEddPresentationComponent PresentItem(IEddMenuItem menuItem, IEddMenu menu, IEddManagedItem menuManagedItem)
        {
            EddStaticTextMenuItem staticText = menuItem as EddStaticTextMenuItem;
            if (staticText != null)
            {
                Control text = (Control)Factory.CreateEddStaticText();
                text.Text = staticText.Text;
                return new EddPresentationComponent(new EddManagedItem(null, menuManagedItem), text);
            }
            if (menuItem is EddSeparatorMenuItem)
            {
                Panel line = (Panel)Factory.CreatePanel();
                line.Height = 2;
                line.BorderStyle = BorderStyle.Fixed3D;
                return new EddPresentationComponent(new EddManagedItem(null, menuManagedItem), line);
            }
            EddEntityMenuItem entityItem = menuItem as EddEntityMenuItem;
            if (entityItem == null || (entityItem.Qualifiers & EddMenuItemQualifiers.Hidden) != 0)
            {
                return null;
            }
            string name = entityItem.EntityRef.EntityName;
            switch (entityItem.EntityRef.EntityType)
            {
                case EddEntityType.Menu:
                    return PresentSubMenu(CreateMenu(name, menu), menuManagedItem);
                case EddEntityType.Variable:
                    EddVariable variable = new EddVariable(name, menu);
                    return new EddPresentationComponent(new EddManagedItem(variable, menuManagedItem), _Presenter.PresentVariable(variable, (entityItem.Qualifiers & EddMenuItemQualifiers.Read) != 0));
                case EddEntityType.Method:
                    return PresentButton(Factory.CreateEddMethodButton(), new EddMethod(name, menu), menuManagedItem);
                case EddEntityType.Reference:
                    return PresentButton(Factory.CreateEddEditDisplayButton(), new EddEditDisplay(name, menu), menuManagedItem);
                case EddEntityType.Graph:
                    return PresentGraph(new EddEntity(name, menu), menuManagedItem);
                default:
                    return null;
            }
        }

        /// <summary>
        /// A page becomes a tab page, a group a group box; a window or dialog opens from a button.
        /// </summary>
        private IEddPresentationComponent PresentSubMenu(EddMenu menu, IEddManagedItem parentItem)
        {
            EddStyleInfo style = new EddStyleInfo(menu.Style);
            if (style.IsPlugin)
            {
                return Present(menu, parentItem);
            }
            if (!style.IsPage && !style.IsGroup)
            {
                return PresentButton(Factory.CreateEddMenuButton(), menu, parentItem);
            }
            EddManagedMenuItem item = new EddManagedMenuItem(menu, parentItem, style);
            return PresentFrame(menu, item, style.IsPage ? (object)Factory.CreateEddMenuTabPage() : Factory.CreateEddMenuGroupBox(), PresentItems(menu, item));
        }

        /// <summary>
        /// A tab page or group box captioned with the menu's label, over the given elements; a
        /// group box shows them at once.
        /// </summary>
        private IEddPresentationComponent PresentFrame(IEddMenu menu, EddManagedMenuItem item, object control, IEddPresentationComponent[] elements)
        {
            EddMenuPresentationComponent component = new EddMenuPresentationComponent(DtmBridge, item, control);
            ((Control)control).Name = menu.EntityName;
            ((Control)control).Text = menu.Label;
            component.PresentationElements = elements;
            if (control is IEddPresentationElement)
            {
                ((IEddPresentationElement)control).PresentationComponent = component;
            }
            if (control is IEddMenuGroupBox)
            {
                component.CanRenderPresentationElements = true;
            }
            return component;
        }

        private IEddPresentationComponent PresentPlugin(IEddMenu menu, EddManagedMenuItem item, EddStyleInfo style)
        {
            object module = ComFactory.CreateByProgId(style.GetPluginStyle().PluginProgId);
            IGuiPluginHost host = Factory.CreatePluginHost();
            int height = ((Control)module).Height;
            host.PluginControl = (Control)module;
            ((Control)host).Name = menu.EntityName + "_plugin";
            ((Control)host).Height = height;
            _Connectors.Add(DtmBridge.CreatePluginConnector(menu.EntityName, module, string.Empty));
            IEddPresentationComponent component = new EddPresentationComponent(item, host);
            return style.IsGroup ? PresentFrame(menu, item, Factory.CreateEddMenuGroupBox(), new[] { component }) : component;
        }

        /// <summary>
        /// A button that executes the entity: a method or an edit display, which is left when it
        /// has run or its form has closed, or a menu of its own.
        /// </summary>
        private IEddPresentationComponent PresentButton(object button, IEddEntity entity, IEddManagedItem parentItem)
        {
            Control control = (Control)button;
            control.Name = entity.EntityName;
            control.Text = _Presenter.ObservedText<IEddLabelObserver>(entity.EntityName);
            control.Click += delegate
            {
                EddEntityPresenter.Run(DtmBridge.EddCommandFactory.CreateExecuteCommand(entity),
                    entity is IEddMenu ? (Action<GuiCommandFinishedEventArgs>)null : e => EddEntityPresenter.Run(DtmBridge.EddCommandFactory.CreateLeaveCommand(entity)));
            };
            IEddManagedItem item = new EddManagedItem(entity, parentItem);
            return entity is IEddMenu ? new EddMenuPresentationComponent(DtmBridge, item, button) : new EddPresentationComponent(item, button);
        }

        /// <summary>
        /// A graph control captioned with its range and its waveforms with their key points.
        /// </summary>
        private IEddPresentationComponent PresentGraph(IEddEntity graph, IEddManagedItem parentItem)
        {
            Control control = (Control)Factory.CreateEddGraphControl();
            Control caption = (Control)Factory.CreateLabel();
            control.Name = graph.EntityName;
            caption.Dock = DockStyle.Fill;
            control.Controls.Add(caption);
            control.Height = caption.Height;
            IEddObserver range = _Presenter.Observe<IEddAxisRangeObserver>(graph.EntityName);
            IEddMenuItem[] waveforms = (IEddMenuItem[])_Presenter.Observe<IEddMenuItemsObserver>(graph.EntityName).Value;
            List<string> lines = waveforms.OfType<EddEntityMenuItem>().Select(w => w.EntityRef.EntityName).Select(w => string.Format("{0} {1}, {2} points, key points {3}",
                _Presenter.ObservedText<IEddLabelObserver>(w), _Presenter.Observe<IEddWaveFormTypeObserver>(w).Value, ((IEddWaveFormPoint[])_Presenter.Observe<IEddWaveFormDataObserver>(w).Value).Length,
                string.Join<IEddWaveFormPoint>(" | ", (IEddWaveFormPoint[])_Presenter.Observe<IEddWaveFormKeyPointsObserver>(w).Value))).ToList();
            EventHandler show = delegate
            {
                IEddRangeInterval interval = (IEddRangeInterval)range.Value;
                caption.Text = string.Format("{0}: {1} to {2}; {3}", _Presenter.ObservedText<IEddLabelObserver>(graph.EntityName), interval.Min, interval.Max, string.Join("; ", lines));
            };
            range.ValueChanged += show;
            show(range, EventArgs.Empty);
            return new EddPresentationComponent(new EddManagedItem(graph, parentItem), control);
        }

        #endregion

        #region Observers and plug-ins

        private void Release()
        {
            foreach (IDtmPluginConnector connector in _Connectors)
            {
                connector.Release();
            }
            _Connectors.Clear();
            if (_Presenter != null)
            {
                _Presenter.Release();
            }
        }

        private void SetGuiLockLevel(int level)
        {
            GuiLockLevel = level;
            Enabled = level == 0;
            GuiLockLevelChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The skin of touch mode, one of the standard skins.
        /// </summary>
        private const string TouchSkinName = "CaramelTouch";

        private EddEntityPresenter _Presenter;
        private readonly List<IDtmPluginConnector> _Connectors = new List<IDtmPluginConnector>();

        #endregion
    }
}
