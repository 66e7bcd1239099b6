// Stand-in for the GenericUI framework's presentation components and managed items: what each control presents and where it sits in the menu tree.
using System;
using System.Linq;
using ZenbeFen.GenericUI.DtmBridge;
using ZenbeFen.GenericUI.EddDataTypes;
using ZenbeFen.GenericUI.EddEntities;
using ZenbeFen.GenericUI.Logic;
using ZenbeFen.GenericUI.Presentation;
using ZenbeFen.GenericUI.Presentation.Controls;

namespace ZenbeFen.GenericUI.Presentation.Components
{
    /// <summary>
    /// What one control presents: an item of the menu tree. A ghost is a component whose item has
    /// left the tree; it is disposed when its control is rebuilt.
    /// </summary>
    public interface IEddPresentationComponent : IDisposable
    {
        IEddManagedItem ManagedItem { get; }
        object Control { get; }
        event EventHandler LayoutControllerChanged;
        bool IsGhost();
    }

    /// <summary>
    /// The component of a menu: its menu control shows its presentation elements once it may
    /// render them, and rebuilds at each LayoutChanged.
    /// </summary>
    public interface IEddMenuPresentationComponent : IEddPresentationComponent
    {
        object MenuControl { get; }
        IDtmBridge DtmBridge { get; }
        IEddPresentationComponent[] PresentationElements { get; }
        bool CanRenderPresentationElements { get; set; }
        bool UseLabelOverEditorLayout { get; }
        bool IsDisposed { get; }
        event EventHandler LayoutChanged;
        event EventHandler StyleChanged;
        event EventHandler Disposed;
        void AssignLayoutController(IGuiLayoutController layoutController);
        void RequestLayoutChangedEvent();
    }
}

namespace ZenbeFen.GenericUI.Logic
{
    using ZenbeFen.GenericUI.Presentation.Components;

    public interface IEddManagedItem
    {
        int ItemID { get; }
        IEddEntity Entity { get; }
        bool IsVisibleInDisplayArea { get; set; }
        IEddManagedMenuItem GetParentManagedMenuItem(bool includeThis);
    }

    public interface IEddManagedMenuItem : IEddManagedItem
    {
        IEddStyleInfo StyleInfo { get; }
    }

    public static class LogicHelper
    {
        /// <summary>
        /// Tells whether a component or control is missing or disposed.
        /// </summary>
        public static bool IsDisposed(object item)
        {
            return item == null || (item is IEddMenuPresentationComponent && ((IEddMenuPresentationComponent)item).IsDisposed)
                || (item is IDisposedProperty && ((IDisposedProperty)item).IsDisposed);
        }
    }
}

namespace ZenbeFen.GenericUI.Logic.Components
{
    using ZenbeFen.GenericUI.Presentation.Components;

    /// <summary>
    /// An item of the menu tree the GUI shows: an entity below its parent item; ids count up.
    /// </summary>
    public class EddManagedItem : IEddManagedItem
    {
        public EddManagedItem(IEddEntity entity, IEddManagedItem parentItem)
        {
            Entity = entity;
            ParentItem = parentItem;
            ItemID = ++_LastItemID;
        }

        public int ItemID { get; private set; }
        public IEddEntity Entity { get; private set; }
        public IEddManagedItem ParentItem { get; private set; }
        public bool IsVisibleInDisplayArea { get; set; }

        /// <summary>
        /// The nearest menu item above this one, or this one itself when asked to include it.
        /// </summary>
        public IEddManagedMenuItem GetParentManagedMenuItem(bool includeThis)
        {
            IEddManagedItem item = includeThis ? this : ParentItem;
            while (item != null && !(item is IEddManagedMenuItem))
            {
                item = item is EddManagedItem ? ((EddManagedItem)item).ParentItem : null;
            }
            return (IEddManagedMenuItem)item;
        }

        private static int _LastItemID;
    }

    public class EddManagedMenuItem : EddManagedItem, IEddManagedMenuItem
    {
        public EddManagedMenuItem(IEddEntity entity, IEddManagedItem parentItem, IEddStyleInfo styleInfo)
            : base(entity, parentItem)
        {
            StyleInfo = styleInfo;
            ChildItems = new IEddManagedItem[0];
        }

        public IEddStyleInfo StyleInfo { get; private set; }
        public IEddManagedItem[] ChildItems { get; set; }
        public IDtmNavigationTreeNode RelatedTreeNode { get; set; }
        public bool Selected { get; set; }
        public bool Expanded { get; set; }
    }

    /// <summary>
    /// The component of an item that is not a menu: it shows its control.
    /// </summary>
    public class EddPresentationComponent : IEddPresentationComponent
    {
        public EddPresentationComponent(IEddManagedItem managedItem, object control)
        {
            ManagedItem = managedItem;
            Control = control;
        }

        public IEddManagedItem ManagedItem { get; private set; }
        public object Control { get; private set; }
        public bool IsDisposed { get; private set; }
        public event EventHandler LayoutControllerChanged;
        public event EventHandler Disposed;

        /// <summary>
        /// No component here becomes a ghost: a menu whose items change is presented anew.
        /// </summary>
        public bool IsGhost()
        {
            return false;
        }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                IsDisposed = true;
                Disposed?.Invoke(this, EventArgs.Empty);
            }
        }

        protected void OnLayoutControllerChanged()
        {
            LayoutControllerChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The component of a menu: it hands its elements to its menu control when that may render
    /// them, and tells it to rebuild on request.
    /// </summary>
    public class EddMenuPresentationComponent : EddPresentationComponent, IEddMenuPresentationComponent
    {
        public EddMenuPresentationComponent(IDtmBridge dtmBridge, IEddManagedItem managedItem, object menuControl)
            : base(managedItem, menuControl)
        {
            DtmBridge = dtmBridge;
        }

        public IDtmBridge DtmBridge { get; private set; }
        public bool UseLabelOverEditorLayout { get; set; }
        public event EventHandler LayoutChanged;

        /// <summary>
        /// A menu's style does not change while it is shown, so this is never raised.
        /// </summary>
        public event EventHandler StyleChanged { add { } remove { } }

        public object MenuControl
        {
            get { return Control; }
        }

        public IEddPresentationComponent[] PresentationElements
        {
            get { return _PresentationElements; }
            set
            {
                _PresentationElements = value;
                if (CanRenderPresentationElements)
                    Render();
            }
        }

        public bool CanRenderPresentationElements
        {
            get { return _CanRenderPresentationElements; }
            set
            {
                bool render = value && !_CanRenderPresentationElements;
                _CanRenderPresentationElements = value;
                if (render)
                    Render();
            }
        }

        public void AssignLayoutController(IGuiLayoutController layoutController)
        {
            OnLayoutControllerChanged();
        }

        public void RequestLayoutChangedEvent()
        {
            LayoutChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Render()
        {
            if (MenuControl is IEddMenuPresenter && !IsDisposed)
                ((IEddMenuPresenter)MenuControl).UpdatePresentation(this);
        }

        private IEddPresentationComponent[] _PresentationElements = new IEddPresentationComponent[0];
        private bool _CanRenderPresentationElements;
    }
}
