// Stand-in for the GenericUI framework's DTM bridge: the base that joins the GUI to a DTM, and the contracts on both sides.
using System;
using CoDIA.Infrastructure.Localization;
using ZenbeFen.GenericUI.Commands;
using ZenbeFen.GenericUI.Configuration;
using ZenbeFen.GenericUI.Core;
using ZenbeFen.GenericUI.DtmDataTypes;
using ZenbeFen.GenericUI.EddDataTypes;
using ZenbeFen.GenericUI.Observers;
using ZenbeFen.GenericUI.Presentation;

namespace ZenbeFen.GenericUI.DtmBridge
{
    /// <summary>
    /// What the bridge is set up with: menus, access, layout, toolbar and style of the GUI, and
    /// where its configuration lies.
    /// </summary>
    public interface IDtmBridgeInitSettings
    {
        string DtmRootMenu { get; }
        string DtmIdentificationMenu { get; }
        EddAccessType DtmDataAccessType { get; }
        string GuiLayout { get; }
        string DefaultGuiLayout { get; }
        string DtmConfigurationFileName { get; }
        string DtmConfigurationSchemaFileName { get; }
        string DtmConfigurationPath { get; }
        string ModulePath { get; }
        FileLocator FileLocator { get; }
        string DtmToolbarMenu { get; }
        string RootMenuStyle { get; }
    }

    /// <summary>
    /// The DTM as the GUI sees it.
    /// </summary>
    public interface IDtmBridge
    {
        bool PrivateDialogsAllowed { get; }
        bool IsDisposed { get; }
        IGuiConfiguration GuiConfiguration { get; }
        IGuiControlFactory GuiControlFactory { get; }
        IResourceManager ResourceManager { get; }
        IObserverManager ObserverManager { get; }
        IEddCommandFactory EddCommandFactory { get; }
        IDtmCommandFactory DtmCommandFactory { get; }
        IDtmInfo DtmInfo { get; }
        event EventHandler Disposed;
        IDtmPluginConnector CreatePluginConnector(string pluginName, object plugin, string initString);
    }

    /// <summary>
    /// The GUI as the bridge sees it; it is told when the bridge is ready.
    /// </summary>
    public interface IDtmUserInterface
    {
        int GuiLockLevel { get; }
        bool IsDisposed { get; }
        event EventHandler GuiLockLevelChanged;
        void SendMessage(object message);
        void BeginGuiLock();
        void EndGuiLock();
        void OnDtmBridgeInitialized(IDtmBridge dtmBridge);
    }

    /// <summary>
    /// Creates the bridge's parts in the order their uses need them and tells the user interface
    /// when they are ready; disposing marks the bridge disposing first, then releases it.
    /// </summary>
    public abstract class DtmBridgeBase : IDtmBridge, IDisposable
    {
        protected DtmBridgeBase(IDtmUserInterface dtmUserInterface)
        {
            DtmUserInterface = dtmUserInterface;
        }

        public IDtmUserInterface DtmUserInterface { get; private set; }
        public bool IsInitialized { get; private set; }
        public bool IsDisposed { get; private set; }
        public bool Disposing { get; private set; }
        public IGuiConfiguration GuiConfiguration { get; private set; }
        public IGuiControlFactory GuiControlFactory { get; private set; }
        public IResourceManager ResourceManager { get; private set; }
        public IObserverManager ObserverManager { get; private set; }
        public IEddCommandFactory EddCommandFactory { get; private set; }
        public IDtmCommandFactory DtmCommandFactory { get; private set; }
        public IDtmInfo DtmInfo { get; private set; }
        public event EventHandler Disposed;

        public bool PrivateDialogsAllowed
        {
            get { return GetPrivateDialogsAllowed(); }
        }

        public abstract bool ShouldDisposeDtmUserInterface { get; }

        public abstract void Initialize(IDtmBridgeInitSettings settings);

        public IDtmPluginConnector CreatePluginConnector(string pluginName, object plugin, string initString)
        {
            return CreatePluginConnectorInternal(pluginName, plugin, initString);
        }

        protected abstract IGuiConfiguration CreateGuiConfiguration();
        protected abstract IEddCommandFactory CreateEddCommandFactory();
        protected abstract IDtmCommandFactory CreateDtmCommandFactory();
        protected abstract IObserverManager CreateObserverManager();
        protected abstract IDtmInfo CreateDtmInfo();
        protected abstract IResourceManager CreateResourceManager();
        protected abstract IDtmPluginConnector CreatePluginConnectorInternal(string pluginName, object plugin, string initString);
        protected abstract IDtmFunction CreateDtmFunction(string name);

        protected virtual bool GetPrivateDialogsAllowed()
        {
            return true;
        }

        /// <summary>
        /// The control factory is the type the presentation settings name, when it can be loaded.
        /// </summary>
        protected void InitializeSequence()
        {
            GuiConfiguration = CreateGuiConfiguration();
            ObserverManager = CreateObserverManager();
            ResourceManager = CreateResourceManager();
            EddCommandFactory = CreateEddCommandFactory();
            DtmCommandFactory = CreateDtmCommandFactory();
            Type factoryType = Type.GetType(GuiConfiguration.PresentationSettings.GuiControlFactoryReference);
            GuiControlFactory = factoryType == null ? null : (IGuiControlFactory)Activator.CreateInstance(factoryType);
            DtmInfo = CreateDtmInfo();
            IsInitialized = true;
            DtmUserInterface.OnDtmBridgeInitialized(this);
        }

        protected virtual void SetDisposing()
        {
            Disposing = true;
        }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                SetDisposing();
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (DtmInfo is IDisposable)
                    ((IDisposable)DtmInfo).Dispose();
                if (ShouldDisposeDtmUserInterface && DtmUserInterface is IDisposable)
                    ((IDisposable)DtmUserInterface).Dispose();
            }
            IsDisposed = true;
            Disposed?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace ZenbeFen.GenericUI.Data.Resources
{
    /// <summary>
    /// Marks the assembly and namespace that hold the GUI's image and string resources.
    /// </summary>
    public class GuiResources
    {
    }
}
