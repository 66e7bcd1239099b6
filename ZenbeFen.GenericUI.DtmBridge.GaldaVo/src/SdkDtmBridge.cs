using System;
using System.Reflection;
using ZenbeFen.GenericUI.Configuration;
using ZenbeFen.GenericUI.Commands;
using ZenbeFen.GenericUI.DtmBridge.GaldaVo.Commands;
using ZenbeFen.GenericUI.Observers;
using CoDIA.Infrastructure.Localization;
using ZenbeFen.GenericUI.GenericInterfaces.Common;
using System.ComponentModel;
using ZenbeFen.GenericUI.DtmBridge.GaldaVo.Data;
using ZenbeFen.GenericUI.DtmDataTypes;
using ZenbeFen.GenericUI.DtmBridge.GaldaVo.Observers;
using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Infrastructure.Logging;
using CWBASEINTERFACESLib;
using SDKTYPELIBLib;
using ZenbeFen.GenericUI.Data.Resources;
using ZenbeFen.GenericUI.DtmBridge.GaldaVo.SdkLayer;
using ZenbeFen.GenericUI.Presentation.Messages;
using ZenbeFen.GenericUI.Presentation;
using ZenbeFen.GenericUI.Core;

namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo
{
    /// <summary>
    /// Concrete implementation of a <see cref="SDKTYPELIBLib.ISDKModule"/> C-Interface-port to interface <see cref="IDtmBridge"/> adapter. 
    /// This adapter is designed to adopt already developed host applications for current GenericUI Framework.
    /// </summary>
    /// <remarks>
    /// <para>This class is designed to work on GenericUI host server-side.
    /// (The client code may refer it as to the next reference: the &lt;INSTALLATION-DIR&gt;\System\SDK\SDKTypeLib.tlb.)</para>
    /// <para>
    /// This component implements a variety of provision mechanisms and protection against the consequences of improper use. 
    /// You should read the documentation for the interface method definition, end-user expectations, limitations of current design patterns to understand how it provides it functionality.
    /// </para>
    /// </remarks>
    public abstract class SdkDtmBridge : 
        SdkDtmBridgeBase, 
        ICWGUIInformer
    {
        #region Members
        /// <summary>
        /// Set only through Initialize with SdkDtmBridgeInitSettings; GetInitSettings fails before
        /// that.
        /// </summary>
        private SdkDtmBridgeInitSettings _InitSettings;
        private string                   _DeviceTypeId;
        private string                   _InstanceId;
        #endregion

        #region Construct / Destruct
        /// <summary>
        /// Initializes new  <see cref="SdkDtmBridge" /> instance.
        /// </summary>
        protected SdkDtmBridge(IDtmUserInterface dtmUserInterface)
            : base(dtmUserInterface)
        {
            _InitSettings = null;
            _DeviceTypeId = null;
            _InstanceId = null;
        }

        /// <summary>
        /// Gets whether the <see cref="SdkDtmBridge"/> should dispose the view is refereeing on.
        /// </summary>
        public override bool ShouldDisposeDtmUserInterface
        {
            // The bridge owns its view and disposes it with itself.
            get { return true; }
        }

        /// <summary>
        /// Releases unmanaged and/or managed resources.
        /// </summary>
        /// <param name="disposing">True, when caller is DtmBridge.Dispose; false, when caller is GC (NOT ALLOWED).</param>
        /// <remarks>
        /// Never call this method directly, because this method is called from Dispose() and GC if necessary. 
        /// Implements DTM's BridgePattern <see cref="SetDisposing"/> and <see cref="SetDisposed"/> strategy.
        /// </remarks>
        protected override void Dispose(bool disposing)
        {
            // Implicit dispose (call by Destructor) is not allowed because it is unreachable by fact.
            if (disposing)
            {
                // Unregisters only if CreateResourceManager registered; the ids are then cleared
                // so a second dispose skips this.
                if (_DeviceTypeId != null && _InstanceId != null)
                {
                    // Unregister DtmBridge Framework resource manager.
                    CodiaResourceManager.UnregisterDeviceType(_DeviceTypeId, _InstanceId);
                    _DeviceTypeId = null;
                    _InstanceId = null;
                }
            }

            // default processing
            base.Dispose(disposing);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initializes the <see cref="SdkDtmBridge"/>.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Since this method is called on the initialization procedure the 
        /// production code costs must be minimized within it. 
        /// In order to keep the instance calling inexpensive, neither referenced instances nor exposed instances should be 
        /// initialized inside the this method.
        /// It is the best practice to keep also the production implementation of the DtmBridge simple.
        /// Move all complex initialization to user interface and its model-components.
        /// </para>
        /// </remarks>
        public override void Initialize(IDtmBridgeInitSettings settings)
        {
            // Initialize may run only once and only with SdkDtmBridgeInitSettings.
            DbC.Assert(this, !IsInitialized, "The SdkDtmBridge is already initialized.");
            DbC.Require(this, settings is SdkDtmBridgeInitSettings, "The 'settings' must be initialized with the SdkDtmBridgeInitSettings class instance.");
            _InitSettings = (settings as SdkDtmBridgeInitSettings);

            // DtmBridge infrastructure initialization.
            InitializeSequence();
        }

        /// <summary>
        /// Creates a new instance of gui configuration according to current host environment.
        /// </summary>
        /// <remarks>
        /// <note type="inheritinfo">Implement this method to initialize gui configuration for current host environment.</note>
        /// </remarks>
        protected override IGuiConfiguration CreateGuiConfiguration()
        {
            // The settings given to Initialize, else those of the manager's data path and the
            // init string of ISDKModule.Initialize.
            return new SdkGuiConfiguration(_InitSettings ?? new SdkDtmBridgeInitSettings(SdkManager.DDInformation.DataPath, SdkInitString));
        }

        /// <summary>
        /// Creates a new instance of <see cref="IEddCommandFactory"/>.
        /// </summary>
        /// <remarks>
        /// <note type="inheritinfo">Implement this method to initialize a factory for current host environment.</note>
        /// </remarks>
        protected override IEddCommandFactory CreateEddCommandFactory()
        {
            return new SdkEddCommandFactory(this);
        }

        /// <summary>
        /// Creates a new instance of <see cref="IDtmCommandFactory"/>.
        /// </summary>
        /// <remarks>
        /// <note type="inheritinfo">Implement this method to initialize a factory for current host environment.</note>
        /// </remarks>
        protected override IDtmCommandFactory CreateDtmCommandFactory()
        {
            return new SdkDtmCommandFactory(this);
        }

        /// <summary>
        /// Creates a new instance of <see cref="IObserverManager"/>.
        /// </summary>
        /// <remarks>
        /// <note type="inheritinfo">Implement this method to initialize a factory for current host environment.</note>
        /// </remarks>
        protected override IObserverManager CreateObserverManager()
        {
            return new SdkObserverManager(this, SdkManager, DtmUserInterface as ISynchronizeInvoke);
        }

        /// <summary>
        /// Creates a new instance of <see cref="IDtmInfo"/>.
        /// </summary>
        /// <remarks>
        /// <note type="inheritinfo">Implement this method to initialize a factory for current host environment.</note>
        /// </remarks>
        protected override IDtmInfo CreateDtmInfo()
        {
            return new SdkDtmInfo(this);
        }

        /// <summary>
        /// Creates a new instance of <see cref="IResourceManager"/> for <see cref="IDtmBridge"/>.
        /// </summary>
        protected override IResourceManager CreateResourceManager()
        {
            // Make the identifiers unique for logging purposes.
            _DeviceTypeId = string.Format("iDTM DeviceType[{0}-{1}-{2}-{3}] {4}",
                SdkManager.DDInformation.ManufacturerID,
                SdkManager.DDInformation.DeviceID,
                SdkManager.DDInformation.DeviceVersion,
                SdkManager.DDInformation.DDLVersion,
                GuiConfiguration.DtmSettings.CustomProductId);
            // The instance id adds the hash code, e.g. "<device type id> Instance[12345]", so two
            // instances of one device type do not collide.
            _InstanceId = string.Format("{0} Instance[{1}]", _DeviceTypeId, GetHashCode());

            // Register DtmBridge Framework resource manager.
            CodiaResourceManager.RegisterDeviceType(_DeviceTypeId, _InstanceId);

            // Gui resources.
            AssemblyName resourceAssembly = typeof(GuiResources).Assembly.GetName();
            string resourceNamespace = typeof(GuiResources).Namespace;
            // Resource files need _DeviceTypeId, so they are registered only after the device
            // type.
            RegisterResourceFile(resourceAssembly, resourceNamespace + ".ZenbeFen.GenericUI.Resources.Images.resources");
            RegisterResourceFile(resourceAssembly, resourceNamespace + ".ZenbeFen.GenericUI.Resources.Strings.resources");

            // Get the default host resource manager
            IResourceManager hostResourceManager = CodiaResourceManager.GetResourceManager(_DeviceTypeId, _InstanceId);
            // Wraps the host resource manager fetched for the same ids that were just registered.
            return new DdfResourceManager(this, hostResourceManager);
        }

        /// <summary>
        /// Creates connector for plugin.
        /// </summary>
        /// <param name="pluginName">Plugin name to create connector for.</param>
        /// <param name="plugin">Plugin to create connector for.</param>
        /// <param name="initString">Initialization string passed to the plugin when it is initialized.</param>
        /// <returns>Connector for plugin.</returns>
        protected override IDtmPluginConnector CreatePluginConnectorInternal(string pluginName, object plugin, string initString)
        {
            SdkPluginConnector connector = new SdkPluginConnector(this);
            connector.Initialize(pluginName, plugin, initString);
            return connector;
        }

        /// <summary>
        /// Create <see cref="IDtmFunction"></see> entry.
        /// </summary>
        /// <param name="name">The function name.</param>
        protected override IDtmFunction CreateDtmFunction(string name)
        {
            // Not supported by this bridge; logs a development failure and returns null.
            LogDevelop.NotImplementedFail(this, "The CreateDtmFunction not implemented.");
            return null;
        }
        
        /// <summary>
        /// Registers new resource file for DtmBridge. 
        /// </summary>
        /// <remarks>
        /// Adds a reference to the satellite assembly that contains culture-specific resources for the current project.
        /// </remarks>
        /// <param name="resourceAssembly">Satellite resource assembly name.</param>
        /// <param name="resourceFileName">Resource file name that will be prepended by assembly culture names.</param>
        public void RegisterResourceFile(AssemblyName resourceAssembly, string resourceFileName)
        {
            DbC.RequireParameterNotNull(this, resourceAssembly);
            DbC.RequireParameterNotNull(this, resourceFileName);
            // Only valid after CreateResourceManager has set the device type id.
            DbC.RequireMemberNotNull(this, _DeviceTypeId);

            try
            {
                CodiaResourceManager.RegisterResourceFile(_DeviceTypeId, resourceAssembly, resourceFileName);
            }
            catch (Exception ex)
            {
                // A registration failure is logged as fatal but not rethrown, so start-up
                // continues without that file.
                Log.Fatal(this, string.Format("Failed to register resource file: {0}.", resourceFileName), ex);
            }
        }

        /// <summary>
        /// Gets the DtmBridge initialization settings.
        /// </summary>
        protected SdkDtmBridgeInitSettings GetInitSettings()
        {
            DbC.RequireMemberNotNull(this, _InitSettings);
            return _InitSettings;
        }

        /// <summary>
        /// Sets bridge to disposing state.
        /// </summary>
        /// <seealso cref="SetDisposing"/>
        protected override void SetDisposing()
        {
            // Observers are killed after the base marks disposing so no callbacks are processed
            // afterwards.
            base.SetDisposing();

            // Terminate all observers.
            if (ObserverManager != null)
            {
                ((SdkObserverManager)ObserverManager).KillAllObservers();
            }
        }
        #endregion

        #region ICWGUIInformer Members
        /// <summary>
        /// Sets part (icon and/or text) of the status bar.
        /// </summary>
        /// <param name="iPart">Zero based index of the part to set with a value  between 0 and 4.</param>
        /// <param name="idIcon">Unique icon (ISDKDDInformation::DataPath + filename = bitmap file name) identifier (e.g. STD_ICON_OK, STD_ICON_CLEAR) 
        /// or zero to keep the current icon.</param>
        /// <param name="bstrText">New text to set.</param>
        /// <remarks>
        /// Supported standard icons are: STD_ICON_OK, STD_ICON_CLEAR, STD_ICON_WRITE, STD_ICON_READ, STD_ICON_DOWNLOAD, STD_ICON_UPLOAD. 
        /// Default standard logo USTATUSBAR.BMP is provided the standard icons and in the 
        /// list box (range: IDID_ICONS+260-IDB_ICONS+2) there are not supported but may be provided icons for defining indicators e.g.:CLOCK, NOTE,PAPER, PAPER2, LOGO,KNIFE,LINK, DELAY. 
        /// </remarks>
        void ICWGUIInformer.SetStatusPart(int iPart, int idIcon, string bstrText)
        {
            // Status updates arriving before initialization or after dispose are dropped.
            if (!IsDisposed && IsInitialized && (DtmInfo is SdkDtmInfo))
            {
                ((SdkDtmInfo)DtmInfo).UpdateDtmStatusInfo(iPart, idIcon, bstrText);
            }
        }

        /// <summary>
        /// This function is called from the frame by the device to indicate the state of the device.
        /// It notifies the frame about the devices' working state meaning things like 
        /// connection, offline, online, ESC & (ENTER WORKING / LEAVE WORKING) states :
        /// </summary>
        /// <param name="iState">State of the device <see cref="enumCWDTMState"/>.</param>
        /// <remarks>Each module (and hence each device) notifies about its working state. 
        /// This information is used by the GenericUI Framework system to block the interface to avoid inconsistency of data. 
        /// So this feature can be used to control frame behaviour.
        /// The device must call this function for GenericUI Framework when state is changed.
        /// The root cause of calling this method are:
        /// <list type="BulletedList">
        /// <item><description>Connection without authentication.</description></item>
        /// <item><description>Connection when authentication is required.</description></item>
        /// <item><description>Offline </description></item>
        /// <item><description>Online </description></item>
        /// <item><description>Download whole internal database (upload )</description></item>
        /// <item><description>Send newly defined data to the device (download )</description></item>
        /// <item><description>ESC got ON by SDK </description></item>
        /// <item><description>ESC ON detected by HOST </description></item>
        /// <item><description>ESC got OFF by SDK </description></item>
        /// <item><description>ESC OFF detected by HOST </description></item>
        /// <item><description>SDK ready for sending data </description></item>
        /// <item><description>SDK ready for receiving data </description></item>
        /// <item><description>Check data consistency within device </description></item>
        /// <item><description>Get status from the device </description></item>
        /// <item><description>IDDS are real online</description></item>
        /// <item><description>IDDS are real offline</description></item>
        /// <item><description>IDDS conection is being lost</description></item>
        /// <item><description>IDDS should resume connection</description></item>
        /// <item><description>IDDS are not authenticated anymore </description></item>
        /// <item><description>IDDS are on password level</description></item>
        /// </list> 
        /// </remarks>
        void ICWGUIInformer.OnStateChanged(int iState)
        {
        }

        /// <summary>
        /// Sets custom part (icon and/or text) of the status bar.
        /// </summary>
        /// <param name="iPart">Zero based index of the part to set with a value between 0 and 4.</param>
        /// <param name="bstrIconPath">Full filename of a bitmap file to use as a status icon.</param>
        /// <param name="bstrText">New text to set.</param>
        /// <param name="nWidth">Minimum width of specified part and separator.</param>
        void ICWGUIInformer.SetCustomStatusPart(int iPart, String bstrIconPath, String bstrText, int nWidth)
        {
        }

        /// <summary>
        /// Locks/unlocks the frame's graphical user-interface for this module (func.interface, DTM toolbar, DTM info area, etc.)
        /// </summary>
        /// <param name="bLock">If true the interface is locked otherwise the interface is unlocked.</param>
        void ICWGUIInformer.SetLock(bool bLock)
        {
        }

        /// <summary>
        /// Sets visual style of the lock effect.
        /// </summary>
        /// <param name="colBGRed">Red element of the background color. A value from 0 through 255.</param>
        /// <param name="colBGGreen">Green element of the background color. A value from 0 through 255.</param>
        /// <param name="colBGBlue">Blue element of the background color. A value from 0 through 255.</param>
        /// <param name="bstrImagePath">Full filename of a bitmap file to use as lock image.</param>
        /// <param name="bTransparent">True to make a bitmap (at given index) transparent.</param>
        void ICWGUIInformer.SetCustomLock(byte colBGRed, byte colBGGreen, byte colBGBlue, string bstrImagePath, bool bTransparent)
        {
        }
        #endregion
    }
}
