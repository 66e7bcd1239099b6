using System;
using System.Collections;
using System.ComponentModel;
using SDKTYPELIBLib.Extension.InterModuleCommunication;
using SDKTYPELIBLib.Extension.InterModuleCommunication.CommonMessages;
using SDKTYPELIBLib;
using ZenbeFen.GenericUI.Data.Resources;
using CoDIA.Infrastructure.Localization;
using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Infrastructure.Logging;
using ZenbeFen.GenericUI.Core;
using System.Diagnostics;
using ZenbeFen.GenericUI.Presentation;
using ZenbeFen.GenericUI.Logic.Messages;

namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.SdkLayer
{
    /// <summary>
    /// Helper base class implements some support for CoDIA abstract layers (IDtmBridge interface).
    /// </summary>
    public abstract class SdkDtmBridgeBase : DtmBridgeBase, 
        SDKTYPELIBLib.ISDKModule, 
        SDKTYPELIBLib.ISDKInteractionMessageReceiver,
        ISDKInteractionClient
    {
        #region Definition
        /// <summary>
        /// A fresh bridge starts as not connected and in English until the frame reports otherwise.
        /// </summary>
        private const SDKTYPELIBLib.enumSDKConnectionState _DefaultSdkConnectionState = SDKTYPELIBLib.enumSDKConnectionState.vcoNOTCONNECTED;
        private const string _DefaultSdkLanguage = "en";
        #endregion

        #region Members
        private SDKTYPELIBLib.ISDKManager     _SdkManager;
        private SDKTYPELIBLib.enumSDKConnectionState _SdkConnectionState;
        private string                        _SdkLanguageIdentifier;
        private string                        _SdkModuleID;
        private int                           _SdkFunctionID;
        private string                        _SdkInitString;
        private SDKInteractionController      _SdkInteractionController;
        /// <summary>
        /// Volatile because the query disconnect path writes it on the caller thread and again on
        /// the UI thread after re-entry.
        /// </summary>
        private volatile enumSDKQueryDisconnectResult _DisconnectResult;
        private string                        _BusId;
        private EventHandler _SdkLanguageIdentifierChanged;
        private EventHandler _SdkConnectionStateChanged;
        private bool?                         _PrivateDialogsAllowed;
        #endregion

        #region Construct / Destruct
        /// <summary>
        /// Initializes new  <see cref="SdkDtmBridge" /> instance.
        /// </summary>
        protected SdkDtmBridgeBase(IDtmUserInterface dtmUserInterface)
            : base(dtmUserInterface)
        {
            _SdkManager = null;
            _SdkConnectionState = _DefaultSdkConnectionState;
            _SdkLanguageIdentifier = _DefaultSdkLanguage;
            _SdkModuleID = string.Empty;
            _SdkFunctionID = 0;
            _SdkInitString = string.Empty;
            _SdkInteractionController = null;
            // VETO is the sentinel meaning no disconnect query has started yet; the first query
            // uses it to decide whether to marshal to the UI thread.
            _DisconnectResult = enumSDKQueryDisconnectResult.enumSDKQS_VETO;
            // Null means not yet asked; the value is fetched once from the manager and cached.
            _PrivateDialogsAllowed = null;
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
            if (disposing)
            {
                // Only the manager reference is dropped; after this the SdkManager getter fails
                // its DbC check.
                _SdkManager = null;
            }

            // default processing
            base.Dispose(disposing);
        }
        #endregion

        #region ISDKModule Members
        /// <summary>
        /// Called when the current device is installed in the frame application.
        /// </summary>
        /// <remarks>
        /// Do not use IDispatch interfaces other than IDispatch within this method. 
        /// To be able to use IDispatch interfaces in this method, the module has to call 
        /// SDKModuleManager.NotifyModuleReady() before.
        /// </remarks>
        void ISDKModule.Initialize(string moduleID, int lFunctionId, string bstrInitialization, ISDKManager pSDKManager)
        {
            LogTrace.Method.Enter(this, "ISDKModule.Initialize", moduleID, lFunctionId, bstrInitialization);
            // Manager and module id are required; a null init string is tolerated and stored as
            // empty.
            DbC.RequireParameterNotNull(this, pSDKManager);
            DbC.RequireParameterNotNull(this, moduleID);

            _SdkModuleID = moduleID;
            _SdkFunctionID = lFunctionId;
            _SdkInitString = (bstrInitialization != null) ? bstrInitialization : string.Empty;
            _SdkManager = pSDKManager;
            // The manager is also used as the message mediator when it implements that interface,
            // otherwise the controller runs without one.
            _SdkInteractionController = (pSDKManager is ISDKInteractionMessageMediator) ?
                        new SDKInteractionController(moduleID, this, (ISDKInteractionMessageMediator)pSDKManager) :
                        new SDKInteractionController(moduleID, this);
            _SdkInteractionController.RegisterReceiver(moduleID, this);

            // Called before InitializeInternal so the dialog permission is cached while the
            // manager is certainly set.
            GetPrivateDialogsAllowed();
            InitializeInternal();
        }

        /// <summary>
        /// Gets the DeviceName from the ISDKManager.
        /// </summary>
        /// <returns>The device name.</returns>
        public string GetDeviceName()
        {
            var result = string.Empty;
            // Prefers the readable description from ISDKDDInformation3 and falls back to the
            // numeric device id; returns empty when no information exists.
            var dtmInfoName = SdkManager.DDInformation as ISDKDDInformation3;
            if (dtmInfoName != null)
            {
                result = dtmInfoName.DtmDescription;
            }
            else
            {
                var dtmInfoId = SdkManager.DDInformation;
                if (dtmInfoId != null)
                {
                    result = dtmInfoId.DeviceID.ToString();
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the device vendor from the ISDKManager.
        /// </summary>
        /// <returns>The device vendor.</returns>
        public string GetDeviceVendor()
        {
            var result = string.Empty;
            // Same fallback as GetDeviceName: manufacturer name if available, otherwise the
            // numeric manufacturer id.
            var dtmInfoName = SdkManager.DDInformation as ISDKDDInformation3;
            if (dtmInfoName != null)
            {
                result = dtmInfoName.Manufacturer;
            }
            else
            {
                var dtmInfoId = SdkManager.DDInformation;
                if (dtmInfoId != null)
                {
                    result = dtmInfoId.ManufacturerID.ToString();
                }
            }
            return result;
        }

        /// <summary>
        /// Called by the frame application when the connection status of the module changes (e.g. disconnects from device, connects to device, etc.)
        /// </summary>
        void ISDKModule.OnConnectionStatusChange(string BusID, SDKTYPELIBLib.enumSDKConnectionState iStatus)
        {
            // State is stored on the caller thread; only the event is raised on the UI thread.
            _BusId = BusID;
            _SdkConnectionState = iStatus;
            OnSdkConnectionStateChangedInternal();
        }

        /// <summary>
        /// Called by the frame application when the language changes or when the module is installed.
        /// </summary>
        void ISDKModule.OnLanguageIDChange(string bstrNewLanguageID)
        {
            _SdkLanguageIdentifier = bstrNewLanguageID;

            // The frame culture is switched before the event fires, so handlers already see the
            // new culture.
            CodiaResourceManager.CurrentFrameCulture = GuiHelper.ConvertLanguageIdToCultureInfo(_SdkLanguageIdentifier);
            
            OnSdkLanguageIdentifierChangedInternal();
        }

        /// <summary>
        /// Called by the frame when the frame is about to close. The module has to indicate if it is allowed to close or not.
        /// </summary>
        enumSDKQueryDisconnectResult ISDKModule.QueryDisconnect()
        {
            // The internal call may marshal itself to the UI thread, so the value returned here
            // can be an interim VETOCANTRY rather than the final result.
            SdkModuleQueryDisconnectInternal();
            return _DisconnectResult;
        }

        /// <summary>
        /// Called by the frame after QueryDisconnect() returned successfully (the module has to indicate vcoOK) which means that the module can disconnect and close 
        /// all it's entities. The module may do this asynchronously allowing time for the frame to continue execution.
        /// </summary>
        /// <remarks>
        ///	<note>Invalid or null reference will crash the application!</note>
        /// </remarks>
        void ISDKModule.Disconnect()
        {
            SdkModuleDisconnectInternal();
        }
        
        /// <summary>
        /// Called by the frame to lock the graphical user interface of a module from the host. This includes GDD (toolbar and window) and DTM-info area. 
        /// If this method is called the GUI should be locked, else unlocked. This function is used by e.g. when the autodetection of devices is running. 
        /// The frame is asking all modules to lock/unlock their GUI.
        /// </summary>
        void ISDKModule.LockGUI()
        {
            SdkLockGuiInternal();
        }
        
        /// <summary>
        /// The opposite of LockGUI.
        /// </summary>
        void ISDKModule.UnlockGUI()
        {
            SdkUnlockGuiInternal();
        }

        /// <summary>
        /// Called by the frame to queries a unique module key or unique identifier for the current module (e.g. instance handler).
        /// The key is used by others modules to identify this module.
        /// </summary>
        /// <returns>The unique module key e.g. instance handler.</returns>
        object ISDKModule.GetModuleKey()
        {
            // The hash code serves as the module key, so it is unique only as far as GetHashCode
            // is per instance.
            return GetHashCode();
        }

        /// <summary>
        /// The obsolete members only log and return neutral values so the frame receives a valid
        /// answer.
        /// </summary>
        [Obsolete]
        enumSDKQueryDisconnectResult ISDKModule.QueryDestroyModule(string moduleID)
        {
            Log.Debug(this, "The ISDKModule.QueryDestroyModule method is obsolete.");
            return enumSDKQueryDisconnectResult.enumSDKQS_OK;
        }
        
        [Obsolete]
        object ISDKModule.GetPersistentData()
        {
            Log.Debug(this, "The ISDKModule.GetPersistentData method is obsolete.");
            return null;
        }
        
        [Obsolete]
        void ISDKModule.SetPersistentData(object varData)
        {
            Log.Debug(this, "The ISDKModule.SetPersistentData method is obsolete.");
        }
        
        [Obsolete]
        bool ISDKModule.OnIdle(int lCount)
        {
            Log.Debug(this, "The ISDKModule.OnIdle method is obsolete.");
            return false;
        }

        [Obsolete]
        bool ISDKModule.OnPrint(ref object PrintData, int lType)
        {
            Log.Debug(this, "The ISDKModule.OnPrint method is obsolete.");
            return false;
        }

        [Obsolete]
        bool ISDKModule.OnFdtPrint(ref string xmlDocument)
        {
            Log.Debug(this, "The ISDKModule.OnFdtPrint method is obsolete.");
            return false;
        }
        #endregion

        #region ISDKInteractionMessageReceiver Members
        bool ISDKInteractionMessageReceiver.ReceiveMessage(ISDKInteractionMessage message)
        {
            // Assumes Initialize has run; before that the controller is null.
            return _SdkInteractionController.ReceiveMessage(message);
        }
        #endregion

        #region ISDKInteractionClient Members
        /// <summary>
        /// Called by the <see cref="_SdkInteractionController"/> when it receives a request to create/refresh the GUI menu structure.
        /// </summary>
        /// <seealso cref="SDKInteractionController.ReceiveMessage"/>
        public virtual bool ReceiveMessage(string senderModuleId, bool broadcastMessage, string messageName, object messageData, ISDKAsyncStatus messageStatus)
        {
            // Message for navigation in the GenericUI views (e.g. "Connect")
            if (messageData is GuiNavigationRequest)
            {
                GuiNavigationRequest request = (GuiNavigationRequest)messageData;
                // Create menu path (e.g. "Connect")
                ArrayList menuPath = new ArrayList();
                // The target path is split on '/' into menu levels, e.g. "Device/Connect" gives
                // two entries.
                menuPath.AddRange(request.TargetMenuPath.Split(new char[]{'/'}));

                // Handle navigation via open menu (close the old menu and opens the new, processes commands)
                DtmUserInterface.SendMessage(new GuiDtmNavigationAreaOpenMenuMessage(menuPath));

                // Message handled
                return true;
            }

            // Message not handled
            return false;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the ISDKManager reference.
        /// </summary>
        public SDKTYPELIBLib.ISDKManager SdkManager
        {
            get
            {
                // Throws through DbC when used before Initialize or after Dispose.
                DbC.RequireMemberNotNull(this, _SdkManager);
                return _SdkManager;
            }
        }

        /// <summary>
        /// Gets the reference to the SDKInteractionController.
        /// </summary>
        public SDKInteractionController SdkInteractionController
        {
            get
            {
                DbC.RequireMemberNotNull(this, _SdkInteractionController);
                return _SdkInteractionController;
            }
        }

        /// <summary>
        /// Gets the current sdk language identifier;
        /// </summary>
        public string SdkLanguageIdentifier
        {
            get { return _SdkLanguageIdentifier; }
        }

        public event EventHandler SdkLanguageIdentifierChanged
        {
            add { _SdkLanguageIdentifierChanged += value; }
            remove { _SdkLanguageIdentifierChanged -= value; }
        }
        #endregion

        #region Service Properties - Dangerous: CAN ONLY BE USED IN SDK SPECIFIC IMPLEMENTATIONS
        /// <summary>
        /// BusId (unique logical device address).
        /// </summary>
        public string BusId
        {
            get { return _BusId; }
        }

        /// <summary>
        /// Gets the SDK function id (Initialize param).
        /// </summary>
        protected internal int SdkFunctionID
        {
            get { return _SdkFunctionID; }
        }

        /// <summary>
        /// Gets the SDK module id (Initialize param).
        /// </summary>
        protected internal string SdkModuleID
        {
            get { return _SdkModuleID; }
        }

        /// <summary>
        /// Gets the SDK module connection state.
        /// </summary>
        protected internal SDKTYPELIBLib.enumSDKConnectionState SdkConnectionState
        {
            get { return _SdkConnectionState; }
        }

        /// <summary>
        /// Occurs when the connection status of the module changes (e.g. when disconnects from device, connects to device, etc.)
        /// </summary>
        protected internal event EventHandler SdkConnectionStateChanged
        {
            add { _SdkConnectionStateChanged += value; }
            remove { _SdkConnectionStateChanged -= value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Called by the frame when the frame is about to close. The module has to indicate if it is allowed to close or not.
        /// </summary>
        /// <returns><see cref="enumSDKQueryDisconnectResult"/>.</returns>
        /// <remarks>
        /// <para>The default implementation calls <see cref="Dispose"/> method.</para>
        /// <para>The override is not required but can be used to query view and its models.</para>
        /// </remarks>
        protected virtual SDKTYPELIBLib.enumSDKQueryDisconnectResult SdkModuleQueryDisconnect()
        {
            // The default accepts the disconnect and disposes the bridge immediately.
            Dispose();
            return SDKTYPELIBLib.enumSDKQueryDisconnectResult.enumSDKQS_OK;
        }

        /// <summary>
        /// Called by the frame after QueryDisconnect() returned successfully (the module has to indicate enumSDKQueryDisconnectResult.vcoOK) which means that the module can disconnect and close 
        /// all entities. The module may do this asynchronously allowing time for the frame to continue execution.
        /// </summary>
        /// <remarks>
        ///	<note>Invalid or null reference will crash the application!</note>
        /// <para>The override is not required but can be used to control the disconnection.</para>
        /// </remarks>
        protected virtual void SdkModuleDisconnect()
        {
        }
        
        /// <summary>
        /// Gets the SDK initial string (Initialize param).
        /// </summary>
        protected string SdkInitString
        {
            get { return _SdkInitString; }
        }

        /// <summary>
        /// Checks if the blocking dialog-boxes are possible to open.
        /// </summary>
        /// <remarks>
        /// Note that this should only be used to avoid modal form-shows.
        /// </remarks>
        protected override bool GetPrivateDialogsAllowed()
        {
            if (!_PrivateDialogsAllowed.HasValue)
            {
                // Hosts without ISDKUserInteraction are assumed to allow private dialogs.
                _PrivateDialogsAllowed = (SdkManager is SDKTYPELIBLib.ISDKUserInteraction) ?
                    (SdkManager as SDKTYPELIBLib.ISDKUserInteraction).PrivateDialogEnabled() :
                    true;
            }

            return _PrivateDialogsAllowed.Value;
        }

        /// <summary>
        /// Raises the <see cref="SdkLanguageIdentifierChanged"/> event.
        /// </summary>
        protected virtual void OnSdkLanguageIdentifierChanged()
        {
            if (_SdkLanguageIdentifierChanged != null)
            {
                _SdkLanguageIdentifierChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the <see cref="SdkConnectionStateChanged"/> event.
        /// </summary>
        protected virtual void OnSdkConnectionStateChanged()
        {
            if (_SdkConnectionStateChanged != null)
            {
                _SdkConnectionStateChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Initializes application on the packageISDKModule.Initialize() call.
        /// </summary>
        private void InitializeInternal()
        {
            try
            {
                // Re-posts itself to the UI thread when called from another thread; the real work
                // runs only where no marshalling happened.
                if (!GuiHelper.SafeBeginInvoke((ISynchronizeInvoke)DtmUserInterface, new GuiMethodInvoker(InitializeInternal), null))
                {
                    EnsureDtmUserInterfaceControlHandleIsCreated();

                    // DtmBridge infrastructure initialization.
                    InitializeSequence();
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.UnrecoverableError(this, ex);
            }
        }

        /// <summary>
        /// Just informs more verbosive in loggers.
        /// </summary>
        private void EnsureDtmUserInterfaceControlHandleIsCreated()
        {
            System.Windows.Forms.Control control = DtmUserInterface as System.Windows.Forms.Control;
            if (control != null && !control.IsHandleCreated)
            {
                // Reading Handle forces window creation so later BeginInvoke calls have a handle
                // to post to.
                IntPtr handle = control.Handle;
                Log.Info(this, string.Format("DtmUserInterface HANDLE=0x{0:X} created by DtmBridge.", handle.ToInt32()));
            }
        }

        private void OnSdkConnectionStateChangedInternal()
        {
            try
            {
                if (!GuiHelper.SafeBeginInvoke((ISynchronizeInvoke)DtmUserInterface, new GuiMethodInvoker(OnSdkConnectionStateChangedInternal), null))
                {
                    OnSdkConnectionStateChanged();
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.UnrecoverableError(this, ex);
            }
        }

        private void OnSdkLanguageIdentifierChangedInternal()
        {
            try
            {
                if (!GuiHelper.SafeBeginInvoke((ISynchronizeInvoke)DtmUserInterface, new GuiMethodInvoker(OnSdkLanguageIdentifierChangedInternal), null))
                {
                    OnSdkLanguageIdentifierChanged();
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.UnrecoverableError(this, ex);
            }
        }

        private void SdkModuleQueryDisconnectInternal()
        {
            try
            {
                bool invoked = false;
                // Marshals only on the first call from a foreign thread: the bridge is marked
                // disposing, the frame is told to try again, and the same method re-runs on the UI
                // thread. A retry from a foreign thread answers what that run has set so far.
                if (DtmUserInterface is ISynchronizeInvoke && ((ISynchronizeInvoke)DtmUserInterface).InvokeRequired)
                {
                    invoked = true;
                    if (_DisconnectResult == SDKTYPELIBLib.enumSDKQueryDisconnectResult.enumSDKQS_VETO)
                    {
                        SetDisposing();
                        // Changing the sentinel away from VETO keeps the re-entered call on the UI
                        // thread from marshalling again.
                        _DisconnectResult = SDKTYPELIBLib.enumSDKQueryDisconnectResult.enumSDKQS_VETOCANTRY;
                        invoked = GuiHelper.SafeBeginInvoke((ISynchronizeInvoke)DtmUserInterface, new GuiMethodInvoker(SdkModuleQueryDisconnectInternal), null);
                    }
                }

                if (!invoked)
                {
                    _DisconnectResult = SdkModuleQueryDisconnect();
                    // A VETO result is rejected, because VETO is the internal not-started
                    // sentinel.
                    DbC.Ensure(this, _DisconnectResult != SDKTYPELIBLib.enumSDKQueryDisconnectResult.enumSDKQS_VETO, "The 'sdkQDRCannotDisconnect' isn't allowed.");
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.UnrecoverableError(this, ex);
                // After an unrecoverable error the frame is still allowed to close.
                _DisconnectResult = SDKTYPELIBLib.enumSDKQueryDisconnectResult.enumSDKQS_OK;
            }
        }
        
        private void SdkModuleDisconnectInternal()
        {
            try
            {
                // Disconnect is marshalled to the UI thread and returns to the frame without
                // waiting.
                bool invoked = GuiHelper.SafeBeginInvoke((ISynchronizeInvoke)DtmUserInterface, new GuiMethodInvoker(SdkModuleDisconnectInternal), null);
                if (!invoked)
                {
                    SdkModuleDisconnect();
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.UnrecoverableError(this, ex);
            }
        }
        
        private void SdkLockGuiInternal()
        {
            try
            {
                // Lock and unlock are each posted to the UI thread; their order relies on the
                // order of those posts.
                bool invoked = GuiHelper.SafeBeginInvoke((ISynchronizeInvoke)DtmUserInterface, new GuiMethodInvoker(SdkLockGuiInternal), null);
                if (!invoked)
                {
                    DtmUserInterface.BeginGuiLock();
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.UnrecoverableError(this, ex);
            }
        }
        
        private void SdkUnlockGuiInternal()
        {
            try
            {
                bool invoked = GuiHelper.SafeBeginInvoke((ISynchronizeInvoke)DtmUserInterface, new GuiMethodInvoker(SdkUnlockGuiInternal), null);
                if (!invoked)
                {
                    DtmUserInterface.EndGuiLock();
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.UnrecoverableError(this, ex);
            }
        }
        #endregion
    }
}
