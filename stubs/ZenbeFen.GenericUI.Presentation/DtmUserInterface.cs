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
    /// its settings with the controls of the bridge's control factory: a variable as its label and
    /// an editor with its value, a method as a button, a sub-menu by its style (pages as tabs,
    /// groups as group boxes, windows and dialogs as buttons, plug-ins in a plug-in host), static
    /// texts, graphs and edit displays. It opens the menu a navigation request names, shows the
    /// forms it is sent, and is disabled while locked.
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
            if (dtmBridge.GuiControlFactory != null)
            {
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
                Run(DtmBridge.EddCommandFactory.CreateLeaveCommand(Menu));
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
            return new EddMenu(name, parent, ObservedText<IEddLabelObserver>(name), ObservedText<IEddStyleObserver>(name), DtmBridge.GuiConfiguration.DtmSettings.RootMenuAccess);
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
            IEddMenuItem[] menuItems = (IEddMenuItem[])Observe<IEddMenuItemsObserver>(menu.EntityName).Value;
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
            EddEntityMenuItem entityItem = menuItem as EddEntityMenuItem;
            if (entityItem == null)
            {
                return null;
            }
            string name = entityItem.EntityRef.EntityName;
            switch (entityItem.EntityRef.EntityType)
            {
                case EddEntityType.Menu:
                    return PresentSubMenu(CreateMenu(name, menu), menuManagedItem);
                case EddEntityType.Variable:
                    return PresentVariable(new EddVariable(name, menu), menuManagedItem, (entityItem.Qualifiers & EddMenuItemQualifiers.Read) != 0);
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
            object control = style.IsPage ? (object)Factory.CreateEddMenuTabPage() : Factory.CreateEddMenuGroupBox();
            EddManagedMenuItem item = new EddManagedMenuItem(menu, parentItem, style);
            EddMenuPresentationComponent component = new EddMenuPresentationComponent(DtmBridge, item, control);
            ((Control)control).Name = menu.EntityName;
            ((Control)control).Text = menu.Label;
            component.PresentationElements = PresentItems(menu, item);
            if (control is IEddPresentationElement)
            {
                ((IEddPresentationElement)control).PresentationComponent = component;
            }
            if (style.IsGroup)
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
            ((Control)host).Name = menu.EntityName;
            ((Control)host).Height = height;
            _Connectors.Add(DtmBridge.CreatePluginConnector(menu.EntityName, module, string.Empty));
            return new EddPresentationComponent(item, host);
        }

        /// <summary>
        /// A label and an editor showing the value; an accepted edit is written, leaving the
        /// editor leaves the variable. A read-only item shows its value only.
        /// </summary>
        private IEddPresentationComponent PresentVariable(EddVariable variable, IEddManagedItem parentItem, bool readOnly)
        {
            Control row = (Control)Factory.CreatePanel();
            Control label = (Control)Factory.CreateLabel();
            Control editor = readOnly ? (Control)Factory.CreateEddUnknownValuePresenter() : (Control)Factory.CreateEddTextBox();
            row.Name = variable.EntityName;
            editor.Name = variable.EntityName + "_value";
            label.Text = ObservedText<IEddLabelObserver>(variable.EntityName);
            label.Dock = DockStyle.Left;
            label.Width = 160;
            editor.Dock = DockStyle.Fill;
            row.Height = editor.Height + 4;
            row.Controls.Add(editor);
            row.Controls.Add(label);

            IEddObserver value = Observe<IEddValueObserver>(variable.EntityName);
            EventHandler show = delegate { editor.Text = Convert.ToString(value.Value, System.Globalization.CultureInfo.InvariantCulture); };
            value.ValueChanged += show;
            show(value, EventArgs.Empty);
            if (!readOnly)
            {
                editor.KeyDown += (sender, e) => { if (e.KeyCode == Keys.Enter) Run(DtmBridge.EddCommandFactory.CreateWriteCommand(variable, editor.Text)); };
                editor.Leave += delegate { Run(DtmBridge.EddCommandFactory.CreateLeaveCommand(variable)); };
            }
            return new EddPresentationComponent(new EddManagedItem(variable, parentItem), row);
        }

        /// <summary>
        /// A button that executes the entity: a method, an edit display or a menu of its own.
        /// </summary>
        private IEddPresentationComponent PresentButton(object button, IEddEntity entity, IEddManagedItem parentItem)
        {
            Control control = (Control)button;
            control.Name = entity.EntityName;
            control.Text = ObservedText<IEddLabelObserver>(entity.EntityName);
            control.Click += delegate { Run(DtmBridge.EddCommandFactory.CreateExecuteCommand(entity)); };
            IEddManagedItem item = new EddManagedItem(entity, parentItem);
            return entity is IEddMenu ? new EddMenuPresentationComponent(DtmBridge, item, button) : new EddPresentationComponent(item, button);
        }

        /// <summary>
        /// A graph control captioned with its range and its waveforms.
        /// </summary>
        private IEddPresentationComponent PresentGraph(IEddEntity graph, IEddManagedItem parentItem)
        {
            Control control = (Control)Factory.CreateEddGraphControl();
            Control caption = (Control)Factory.CreateLabel();
            control.Name = graph.EntityName;
            caption.Dock = DockStyle.Fill;
            control.Controls.Add(caption);
            control.Height = caption.Height;
            IEddObserver range = Observe<IEddAxisRangeObserver>(graph.EntityName);
            IEddMenuItem[] waveforms = (IEddMenuItem[])Observe<IEddMenuItemsObserver>(graph.EntityName).Value;
            List<string> lines = waveforms.OfType<EddEntityMenuItem>().Select(w => w.EntityRef.EntityName).Select(w => string.Format("{0} {1}, {2} points",
                ObservedText<IEddLabelObserver>(w), Observe<IEddWaveFormTypeObserver>(w).Value, ((IEddWaveFormPoint[])Observe<IEddWaveFormDataObserver>(w).Value).Length)).ToList();
            EventHandler show = delegate
            {
                IEddRangeInterval interval = (IEddRangeInterval)range.Value;
                caption.Text = string.Format("{0}: {1} to {2}; {3}", ObservedText<IEddLabelObserver>(graph.EntityName), interval.Min, interval.Max, string.Join("; ", lines));
            };
            range.ValueChanged += show;
            show(range, EventArgs.Empty);
            return new EddPresentationComponent(new EddManagedItem(graph, parentItem), control);
        }

        #endregion

        #region Observers and commands

        private IEddObserver Observe<T>(string entityName)
        {
            IEddObserver observer = (IEddObserver)DtmBridge.ObserverManager.GetObserver(typeof(T), new EddEntity(entityName, null));
            observer.Enabled = true;
            _Observers.Add(observer);
            return observer;
        }

        private string ObservedText<T>(string entityName)
        {
            return (string)Observe<T>(entityName).Value;
        }

        private static void Run(IGuiCommand command)
        {
            command.Finished += delegate { command.Dispose(); };
            command.Execute();
        }

        private void Release()
        {
            foreach (IDtmPluginConnector connector in _Connectors)
            {
                connector.Release();
            }
            foreach (IEddObserver observer in _Observers)
            {
                observer.Dispose();
            }
            _Connectors.Clear();
            _Observers.Clear();
        }

        private void SetGuiLockLevel(int level)
        {
            GuiLockLevel = level;
            Enabled = level == 0;
            GuiLockLevelChanged?.Invoke(this, EventArgs.Empty);
        }

        private readonly List<IEddObserver> _Observers = new List<IEddObserver>();
        private readonly List<IDtmPluginConnector> _Connectors = new List<IDtmPluginConnector>();

        #endregion
    }
}
