/*
 * Implements a COM-visible HART device DTM on top of DDDeviceDTM. The constructor reads the name
 * and date from an XML configuration file. It then wires a communication object, business object,
 * license client, SDK manager and host resource into the base class. The base calls the protected
 * overrides to get DTM and device-type information, parameters, the GUI functions on offer and the
 * ActiveX container for each function. The license result is cached in a flag that device naming
 * reads. After configuration the host locale is written into a device variable and an optional
 * shutdown timeout is read from the registry.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Reflection;
using System.Globalization;

using XPComponent.DDSDK1Manager;

using ZenbeFen.Communication.Hart;
using ZenbeFen.BaseDefinitions;
using ZenbeFen.JobManager;
using ZenbeFen.Tracer;

using CWGenericBase;
using DeviceDriverAccess;

namespace DDFDTFrameWork
{
    /// <summary>
    /// The ProgId and Guid attributes take the same constants that RegisterClass and
    /// UnregisterClass pass to the base registration, so the COM identity and the registry entries
    /// stay in step.
    /// </summary>
    [ProgId(_cstrProgId)]
    [Guid(_cstrClassId)]
    [ComVisible(true)]
    public class DDFDTFrameWorkMain : CWGenericBase.DDDeviceDTM
    {
        #region Constant constructor params
        /// <summary>
        /// Class id used both by the Guid attribute and by the static COM registration functions;
        /// changing it changes the identity under which hosts find this DTM.
        /// </summary>
        internal const string _cstrClassId = "F8BB4D25-143F-4124-8ED3-1121F8749472";
        internal const string _cstrProgId = "DDFDTFrameWork.DTMHART_LANNEREX_001";
        private const string _cstrVendorName = "Fabrikam Devices";
        private const string _cstrVendorNameSuffix = "";
        /// <summary>
        /// Developer key handed to the license server on every AttachClient call in
        /// CheckLicenseImpl.
        /// </summary>
        private const string _cstrDeveloperKey = "LANNEREX_001_DTM-HART";
        #endregion

        #region Member constants

        /// <summary>
        /// Container ProgIds and GUIDs come in pairs: the simple container is returned only for the
        /// about box function (id 20002), and the customer container for every other function id.
        /// </summary>
        private const string _cstrProgIdSimpleGUIContainer = "CWGC7SIMPLE.CWGC7SimpleCtrl.1";
        private const string _cstrProgIdCustomerGUIContainer = "CWGUICONTAINER.iDTMGUIContainer";
        private const string _cstrGUIDSimpleGUIContainer = "B932E95E-6DD2-40E5-954B-52334E79E75F";
        private const string _cstrGUIDCustomerGUIContainer = "2C64BCAE-AC10-4f0f-B5BA-719A7AC93ABF";

        /// <summary>
        /// These two export module names are not read anywhere in this class.
        /// </summary>
        private const string _cstrExportModuleOffline = "standardModuleOfflinePrint";
        private const string _cstrExportModuleOnline = "standardModuleOnlinePrint";


        /// <summary>
        /// Prefix of the init string handed to the GUI module; the menu name found by
        /// GetTLOIdAndLabel is appended to it.
        /// </summary>
        private const string _cstrRootMenuInitStringPrefix = "RootMenu=";
        /// <summary>
        /// Appended only to the offline root menu init string, so that entry's GUI is told to work
        /// on the offline data set.
        /// </summary>
        private const string _cstrRootMenuOfflineDataSet = "|OnlineDataSet=false|AcessType=Offline|AccessType=Offline";

        /// <summary>
        /// ProgId of the GUI module; used for every root menu entry built in CalculateFunctions and
        /// returned by GetGuiModuleHostProgID.
        /// </summary>
        private const string _cstrProgIdGUI = "DTM.HART.SDKMODULE.EDDUI.LANNEREX_001";
        private const string _cstrProgIdAboutBox = "ZenbeFen.AboutBox.CDTMHART_LANNEREX_001_AboutBox";
        private const string _cstrProgIdTestObserver = "CWSDKMODULE.SDKTESTOBSERVER";

        private const string _cstrFDTNameAbout = "AboutBox";

        private const string _cstrFunctionLabelTestObserver = "Test Observer";
        private const string _cstrManufacturerIconPath = "Manufacturer.ico";

        // Key under which the SDK manager component is registered
        internal const string _cstrSDKManagerComponentName = "SDKManager";

        private const string _cstrDeviceNamePrefix = "";
        /// <summary>
        /// Placed between the device name and the revision id in GenerateDeviceName; the prefix and
        /// addition around it are empty.
        /// </summary>
        private const string _cstrDeviceNamePostfix = " Rev ";
        private const string _cstrDeviceNameAddition = "";

        /// <summary>
        /// Registry path, value name and value written under HKEY_LOCAL_MACHINE each time the class
        /// is registered or unregistered.
        /// </summary>
        private const string _cstrRegistryPathToFCUpdateCatalog = @"SOFTWARE\NORTEZO\FMP\Service Tools\Device Catalog";
        private const string _cstrRegistryKeyToFCUpdateCatalog = "FMPFrameUpdated";
        private const string _cstrRegistryValueToFCUpdateCatalog = "1";

        // Windows Registry Key to control the behaviour of the DTM
        private const string _cstrRegistryKeyParameterRootPath = @"SOFTWARE\DDConverter";

        /// <summary>
        /// Name and information text used for the single placeholder catalog entry when the DTM is
        /// not licensed.
        /// </summary>
        private const string _cstrUnlicensedDeviceTypeNameInCatalog = "The Fabrikam Devices DTM-HART is not licensed";
        private const string _cstrUnlicensedDeviceTypeVendorInCatalog = "Fabrikam Devices";

        // Server Name for License Server
        private const string _cstrLicenseServerName = "CWLicenseServer2";

        /// <summary>
        /// Name of the device variable that OnConfigured looks up to store the host locale id.
        /// </summary>
        private const string c_strLocaleVarName = "__DDC_ADDONS.0.__DDC__HOSTLOCALE";
        #endregion

        #region Imports

        /// <summary>
        /// Windows API that returns the user's geographical location id for the given geo class;
        /// OnConfigured calls it with class 16.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int GetUserGeoID(int geoClass);

        #endregion

        #region Member variables

        /// <summary>
        /// Set once in the constructor from the configuration file or the assembly's link time;
        /// reported as the DTM date in GetInformation.
        /// </summary>
        private readonly DateTime DTM_DATE;

        /// <summary>
        /// Set in the constructor from the configuration file, or from CustomDefinitions.DTM_NAME
        /// when the file gives no name.
        /// </summary>
        private string _DtmName;

        /// <summary>
        /// Job Manager will use delegate methods for executing Jobs
        /// </summary>
        private delAsyncJobExecute _delJobExecuter;

        /// <summary>
        /// Instance of Comm object.
        /// </summary>
        private DDFDTFrameWorkComm _Comm;

        /// <summary>
        /// Instance of Business Object.
        /// </summary>
        private CWDDBusinessObject _BO;

        /// <summary>
        /// Created in the constructor and installed as the resource manager; OnConfigured gives it
        /// the device driver, and ReleaseComponents releases it.
        /// </summary>
        private CHostResource _HostResource = null;

        /// <summary>
        /// License client created in the constructor and also assigned to the base License
        /// property; disposed in ReleaseComponents.
        /// </summary>
        private CLicense2 _uLicense;

        /// <summary>
        /// Cached result of the catalog license check; set by CheckLicenseForCatalog, cleared by
        /// UncheckLicense, and read by GenerateDeviceName.
        /// </summary>
        private bool _bIsLicensedForCatalog = false;
        #endregion


        #region constructor
        /// <summary>
        /// The order matters: name and date are read first because they only need the configuration
        /// file. The communication and business objects are then handed to InitializeComponents
        /// before license, SDK manager and resource manager are attached.
        /// </summary>
        public DDFDTFrameWorkMain()
        {
            // GetDtmName and GetDtmDate parse the configuration file through DtmDataPath; a file
            // that cannot be read or validated makes ParseConfigFileForSetting throw, and the
            // constructor fails with it.
            _DtmName = GetDtmName();

            DTM_DATE = GetDtmDate();

            // Create and init CWBaseComm and give it to base class 
            _Comm = new DDFDTFrameWorkComm();

            // Create and init BusinessObject and put it into the CWDDDevcieDtmBase
            _BO = new CWDDBusinessObject();

            // Initialize resoures
            if (InitializeComponents(_Comm, _BO) == false)
            {
                // A failed initialization only raises an error message; construction goes on and
                // the remaining components are still created.
                Events.OnErrorMessage("Environment could not be initialized!");
            }
            // The license client takes this DTM as owner and the license server name;
            // CheckLicenseImpl uses it later.
            _uLicense = new CLicense2(this, _cstrLicenseServerName);
            License = _uLicense;

            // The SDK manager is given a HART import/export manager bound to this DTM and is
            // registered under _cstrSDKManagerComponentName, the key under which other components
            // can fetch it.
            DDSDKManager sdkmanager = new XPComponent.DDSDK1Manager.DDSDKManager();
            sdkmanager.DtmImportExportManager = new DtmImportExportManagerHart(this);
            sdkmanager.MaxReconnectCount = -1;
            Components.AddComponent(_cstrSDKManagerComponentName, sdkmanager);

            _HostResource = new CHostResource(this);
            Resource.SetResourceManager(_HostResource);

            // Garbage collection on shutdown and the interpreter flag are always on; audit trail
            // and the failed-transaction limit come from compile-time values in CustomDefinitions.
            Configuration.TriggerGCOnShutDown = true;
            Configuration.AuditTrailEnabled = CustomDefinitions.ENABLE_AUDIT_TRAIL_LOG;
            Configuration.IsInterpreterDTM = true;

            Configuration.MaxNumberOfFailedTransactionsBeforeDisconnect = CustomDefinitions.MAX_NUM_FAILED_TRANSACTIONS_FOR_DISCONNECT;

            // The job manager calls this delegate back to run each job; ExecuteJob handles only
            // online documentation jobs.
            _delJobExecuter = new delAsyncJobExecute(ExecuteJob);
        }
        #endregion

        #region COM Registration Interface

        /// <summary>
        /// Called by COM registration: registers the DTM under its class id, then sets the catalog
        /// update flag so that the catalog is refreshed.
        /// </summary>
        [ComRegisterFunction]
        public static void RegisterClass(string strKey)
        {
            CWGenericBase.CWBaseDTM.RegisterAll(strKey,
                                       _cstrClassId);

            SetFieldCareUpdateCatalogTrigger();
        }


        /// <summary>
        /// Mirror of RegisterClass: removes the registration and sets the same update flag, so
        /// removal also triggers a catalog refresh.
        /// </summary>
        [ComUnregisterFunction]
        public static void UnregisterClass(string strKey)
        {
            CWGenericBase.CWBaseDTM.UnregisterAll(strKey,
                                         _cstrClassId);
            SetFieldCareUpdateCatalogTrigger();
        }

        /// <summary>
        /// CreateSubKey opens the key or creates it when missing, and SetValue overwrites any
        /// earlier value with the constant; writing under HKEY_LOCAL_MACHINE needs administrative
        /// rights.
        /// </summary>
        private static void SetFieldCareUpdateCatalogTrigger()
        {
            using (Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(_cstrRegistryPathToFCUpdateCatalog))
            {
                regKey.SetValue(_cstrRegistryKeyToFCUpdateCatalog, _cstrRegistryValueToFCUpdateCatalog);
            }
        }
        #endregion

        #region protected Overrides
        /// <summary>
        /// Runs after the device driver is configured: writes the host locale into the device,
        /// hands the driver to the host resource, applies an optional registry timeout, and only
        /// then calls the base implementation.
        /// </summary>
        protected override void OnConfigured()
        {
            // Set Host Locale in Device
            short tloid;
            int attrid, UserGeoId, LCID;

            // Each step needs a non-zero id from the one before; the empty catch means a missing
            // variable or a driver error leaves the device locale unset without stopping
            // configuration.
            try
            {
                tloid = DeviceDriver.GetTLOId(c_strLocaleVarName);
                if (0 != tloid)
                {
                    attrid = DeviceDriver.GetTLOAttributeId(tloid, 7);       // menu_var_id
                    if (0 != attrid)
                    {
                        UserGeoId = GetUserGeoID(16);   // geoclass+nation=16 (Windows Locale Information

                        // Only two outcomes: geo id 122 selects LCID 1041, and every other geo id
                        // keeps 1033.
                        LCID = 1033;    // GetUserDefaultLCID() - LP: EN
                        if (122 == UserGeoId)
                        {
                            LCID = 1041;    // LP: JP
                        }

                        DeviceDriver.ValueMenuItemSetValue(attrid, Types.eOnOfflineIdx.OfflineAndOnline, LCID, null);
                    }
                }
            }
            catch
            {
            }

            // Given only here, so resource lookups that need the driver work only after
            // configuration.
            _HostResource.DeviceDriver = DeviceDriver;

            // Null means the key or value is missing; the release timeout then keeps the value the
            // base already has.
            string strTimeOutToForceShutdown = RegistryKeyParameterRead("TimeOutToForceShutdown");
            if (strTimeOutToForceShutdown != null)
            {
                try
                {
                    // Convert.ToInt32 throws on text that is not a whole number or on overflow;
                    // the catch traces the error and keeps the previous timeout.
                    this.Configuration.ReleaseTimeOut = Convert.ToInt32(strTimeOutToForceShutdown);
                }
                catch
                {
                    Tracer.Trace(TRACE_MODULE.TM_CWGENERIC_BASE, TRACE_LEVEL.TL_ERROR, "+-> invalid value in Windows Registry Key 'TimeOutToForceShutdown' !!");
                }
            }

            base.OnConfigured();

        }

        /// <summary>
        /// Reads a string parameter from HKEY_LOCAL_MACHINE under root\protocol\ProgId\sub device
        /// type. It returns null when the key or value is missing or cannot be read as a string.
        /// </summary>
        protected string RegistryKeyParameterRead(string ParameterName)
        {
            string ReturnValue = null;

            // We take this Registry path as defined in the Definitions.cs and append a subfolder
            // for the DTM type right away:
            string strDeviceTypeRegistryRegistryKey =      // Compose Subkey-Pfad of Device Type Parameter Registry 
                _cstrRegistryKeyParameterRootPath + @"\" + this._Comm.XMLConverter.SDKProtocolName + @"\" + _cstrProgId + @"\" + this.DeviceDriver.SubDeviceType;

            // Trace
            Tracer.Trace(TRACE_MODULE.TM_CWGENERIC_BASE, TRACE_LEVEL.TL_ERROR,
                "check Windows Registry Key : '" + strDeviceTypeRegistryRegistryKey + @"\" + ParameterName + "'");
        
            // Read the registry
            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strDeviceTypeRegistryRegistryKey, false);
            if (regKey != null)
            {
                try
                {
                    // The value name is upper-cased with the invariant culture, so
                    // "TimeOutToForceShutdown" is looked up as "TIMEOUTTOFORCESHUTDOWN". A value
                    // of another registry type fails the string cast and lands in the catch.
                    ReturnValue = (string)regKey.GetValue(ParameterName.ToUpper(CultureInfo.InvariantCulture));

                    Tracer.Trace(TRACE_MODULE.TM_CWGENERIC_BASE, TRACE_LEVEL.TL_ERROR,
                        "+-> Windows Registry Key found: '" + ParameterName + "' = '" + ReturnValue + "'");
                }
                catch
                {
                    Tracer.Trace(TRACE_MODULE.TM_CWGENERIC_BASE, TRACE_LEVEL.TL_ERROR,
                      "+-> reading value from Windows Registry Key '" + ParameterName + "' failed !!");
                }
                finally
                {
                    // Closed in finally so the handle is released whether or not the read
                    // succeeded.
                    regKey.Close();
                }

            }

            return ReturnValue;
        }

        /// <summary>
        /// Frees this class's own resources first: license client, delegate, communication and
        /// business object references and host resource. The base release then runs last and its
        /// result is returned.
        /// </summary>
        protected override bool ReleaseComponents()
        {

            // The null checks make a second call harmless, since each field is cleared after
            // release.
            if(null != _uLicense) 
            {
                _uLicense.Dispose() ;
                _uLicense = null ;
            }

            _delJobExecuter = null;
            _Comm = null;
            _BO = null;

            if (_HostResource != null)
            {
                _HostResource.Release();
                _HostResource = null;
            }

            return base.ReleaseComponents();
        }

        /// <summary>
        /// Fills the DTM information, checks the license, then builds a device type description and
        /// adds the device type assemblies to the information.
        /// </summary>
        protected override void HandleIDtmInformation_GetInformation(ref CWGenericBase.InformationInfo DtmInfo)
        {
            // Passes access online and offline, the version from GetVersionString and the date
            // read in the constructor.
            DtmInfo.Initialize(_DtmName, Dict(_cstrVendorName), DTMACCESS.ONLINE | DTMACCESS.OFFLINE, this.GetVersionString(), DTM_DATE);

            // We do not know the current status of the license at this early point in the DTM life
            // So we have to explicitely trigger the license check here:
            CheckLicenseForCatalog(_DtmName);

            ZenbeFen.BaseDefinitions.DeviceTypeInfo DeviceTypeInfo =
              new ZenbeFen.BaseDefinitions.DeviceTypeInfo(
                _DtmName, Dict(_bIsLicensedForCatalog ? _cstrVendorName : _cstrVendorName), string.Empty, string.Empty, string.Empty,
                DTMACCESS.ONLINE | DTMACCESS.OFFLINE, this.GetVersionString(), DTM_DATE);

            DeviceTypeInfo.AddLanguage(LANGUAGE_ID.BUILT_IN_LANGUAGE_EN_US);
            DeviceTypeInfo.AddBusCategory(ZenbeFen.BaseDefinitions.BUSCATEGORIES.BUS_HART, COMMTYPE.CommREMOTE);

            // The device icon is optional: it is set only when Device.ico exists in the DTM data
            // folder.
            string iconPath = System.IO.Path.Combine(this.DtmDataPath, "Device.ico");
            if (System.IO.File.Exists(iconPath))
                DeviceTypeInfo.SetIcon(iconPath);

            // iDTM expects the list of assembly paths to the device type assemblies
            // Add all loaded assemblies in like manner to the InformationInfo
            AddDeviceTypeAssemblies(ref DtmInfo, DeviceTypeInfo);
        }

        /// <summary>
        /// Builds the parameter information from the current device type, adds the HART bus
        /// category with a fresh HART bus information object, and always reports success.
        /// </summary>
        protected override bool CalculateParameters(ref CWGenericBase.ParameterInfo ParamInfo)
        {
            ParamInfo.Initialize(DtmDeviceName, ThisDeviceType.DeviceTypeVendor, DTMACCESS.ONLINE | DTMACCESS.OFFLINE,
            ThisDeviceType.Version, ThisDeviceType.Date, ThisDeviceType.ManufacturerId,
            ThisDeviceType.DeviceTypeId, ThisDeviceType.ClassificationId);

            ParamInfo.AddLanguages();
            ParamInfo.AddBusCategory(ZenbeFen.BaseDefinitions.BUSCATEGORIES.BUS_HART, COMMTYPE.CommREMOTE);
            ParamInfo.BusInformation = new ZenbeFen.Communication.Hart.CWHartBusInformation();

            return true;
        }

        /// <summary>
        /// Check if DTM is licensed.
        /// </summary>
        /// <param name="strDtmDeviceName">The full device name with the DTM name</param>
        /// <returns>true if licensed, false if not</returns>	
        protected override bool CheckLicense(string strDtmDeviceName)
        {
            // Same check as the catalog path but without caching the result in
            // _bIsLicensedForCatalog.
            return this.CheckLicenseImpl(strDtmDeviceName);
        }

        /// <summary>
        /// Clears the cached flag before detaching, so device naming treats the DTM as unlicensed
        /// from then on.
        /// </summary>
        protected override void UncheckLicense()
        {
            _bIsLicensedForCatalog = false;
            _uLicense.DetachClient();
        }

        /// <summary>
        /// The operation is not licensed, thus do not allow certain operations, we do not have licenses for.
        /// </summary>
        /// <param name="licenseOperation">What we are trying to perform, that we do not have a license for</param>
        protected override void OperationNotLicensed(LICENSE_OPERATION licenseOperation)
        {
            // Only a refused communication instantiation shows a message; every other refused
            // operation is ignored here.
            switch (licenseOperation)
            {
                case LICENSE_OPERATION.INSTANTIATE_COMM:
                    Events.OnErrorMessage(Resource.GetResourceLabel(@"GLOBAL", @"LabelInstantiationNotLicensedMsg", DATASET.DATASET_OFFLINE));
                    break;
            }
        }

        /// <summary>
        /// Base functions are added first. Each entry below is added only when the base did not
        /// already supply that function id, so base definitions win. An entry whose menu cannot be
        /// found in the device driver is still added, but marked invisible.
        /// </summary>
        protected override bool CalculateFunctions(ref FunctionInfo FuncInfo)
        {
            bool iret = base.CalculateFunctions(ref FuncInfo);

            // About box entry with id 20002; its init string comes from the configuration file and
            // may be null when the setting is missing.
            if (null == FuncInfo.GetFunctionEntry(20002))
            {
                string strAboutInitString = ParseConfigFileForSetting(CustomDefinitions.XML_TAG_ABOUT_INIT_STRING);

                FuncInfo.AddUserFunction(CHostResource._cstrFunctionAboutDefault, _cstrFDTNameAbout, CHostResource._cstrFunctionAboutHelp,
                  20002, STATUS.STANDARD_FUNCTION_DISPLAY, FEATURE.FEATURE_USER_FUNCTION | FEATURE.FEATURE_SYSFUNCTION_INSERT_BUS_IN_MENU, _cstrProgIdAboutBox, strAboutInitString, DATASET.DATASET_OFFLINE);
            }

            // Device Root Entry
            if (null == FuncInfo.GetFunctionEntry(2))
            {
                string DeviceRootMenuLabel;
                short DeviceRootMenuTLOId = 0;
                string DeviceRootMenuName;

                // Finds the online root menu and its label; a TLO id of 0 means neither the HART 7
                // menu nor the fallback menu exists.
                GetTLOIdAndLabel(CHostResource.Function.Online, out DeviceRootMenuLabel, out DeviceRootMenuTLOId, out DeviceRootMenuName);

                // Example: if the menu resolves to name M, the init string is "RootMenu=" followed
                // by M, and the entry shows the manufacturer icon.
                FuncInfo.AddStandardFunction(APPLIDS.APPL_ONLINEUSER, DeviceRootMenuLabel, DeviceRootMenuLabel, 2,
                  ((DeviceRootMenuTLOId == 0) ? STATUS.STANDARD_FUNCTION_INVISIBLE : STATUS.STANDARD_FUNCTION_AVAILABLE), FEATURE.FEATURE_STANDARD_GUI, _cstrProgIdGUI, _cstrRootMenuInitStringPrefix + DeviceRootMenuName, DATASET.DATASET_ONLINE, _cstrManufacturerIconPath);
            }

            // Offline Root Entry
            if (null == FuncInfo.GetFunctionEntry(4))
            {
                string OfflineRootMenuLabel;
                short OfflineRootMenuTLOId = 0;
                string OfflineRootMenuName;

                GetTLOIdAndLabel(CHostResource.Function.Offline, out OfflineRootMenuLabel, out OfflineRootMenuTLOId, out OfflineRootMenuName);

                // The offline init string carries the offline data set suffix after the menu name,
                // so the GUI opens on offline data while the other roots use the online data set.
                FuncInfo.AddStandardFunction(APPLIDS.APPL_OFFLINEUSER, OfflineRootMenuLabel, OfflineRootMenuLabel, 4,
                  ((OfflineRootMenuTLOId == 0) ? STATUS.STANDARD_FUNCTION_INVISIBLE : STATUS.STANDARD_FUNCTION_AVAILABLE), FEATURE.FEATURE_STANDARD_GUI, _cstrProgIdGUI, _cstrRootMenuInitStringPrefix + OfflineRootMenuName + _cstrRootMenuOfflineDataSet, DATASET.DATASET_OFFLINE, _cstrManufacturerIconPath);
            }

            // Observe button
            if (null == FuncInfo.GetFunctionEntry(6))
            {
                string ObserveRootMenuLabel;
                short ObserveRootMenuTLOId = 0;
                string ObserveRootMenuName;

                GetTLOIdAndLabel(CHostResource.Function.Observe, out ObserveRootMenuLabel, out ObserveRootMenuTLOId, out ObserveRootMenuName);

                // The observe and diagnosis entries ignore embedded system menus and have no icon,
                // unlike the online and offline roots.
                FuncInfo.AddStandardFunction(APPLIDS.APPL_UNIVERSAL, ObserveRootMenuLabel, ObserveRootMenuLabel, 6,
                  ((ObserveRootMenuTLOId == 0) ? STATUS.STANDARD_FUNCTION_INVISIBLE : STATUS.STANDARD_FUNCTION_AVAILABLE), FEATURE.FEATURE_IGNORE_EMBEDDED_SYSMENUS, _cstrProgIdGUI, _cstrRootMenuInitStringPrefix + ObserveRootMenuName, DATASET.DATASET_ONLINE);
            }

            // Diagnosis button
            if (null == FuncInfo.GetFunctionEntry(9))
            {
                string DiagnoseRootMenuLabel;
                short DiagnoseRootMenuTLOId = 0;
                string DiagnoseRootMenuName;

                GetTLOIdAndLabel(CHostResource.Function.Diagnosis, out DiagnoseRootMenuLabel, out DiagnoseRootMenuTLOId, out DiagnoseRootMenuName);

                FuncInfo.AddStandardFunction(APPLIDS.APPL_SERVICE, DiagnoseRootMenuLabel, DiagnoseRootMenuLabel, 9,
                  ((DiagnoseRootMenuTLOId == 0) ? STATUS.STANDARD_FUNCTION_INVISIBLE : STATUS.STANDARD_FUNCTION_AVAILABLE), FEATURE.FEATURE_IGNORE_EMBEDDED_SYSMENUS, _cstrProgIdGUI, _cstrRootMenuInitStringPrefix + DiagnoseRootMenuName, DATASET.DATASET_ONLINE);
            }

            // Test Observer (show status_display variable list)
            if (null == FuncInfo.GetFunctionEntry(1003))
            {
                // The status entry has no HART 7 variant; it checks only the status menu name and
                // uses that name directly in the init string.
                short StatusDisplayTLOId = DeviceDriver.GetTLOId(CHostResource._cstrRootMenuStatus);
                FuncInfo.AddUserFunction(CHostResource._cstrFunctionStatus, CHostResource._cstrLabelFunctionStatus, CHostResource._cstrHelpFunctionStatus,
                  1003, ((StatusDisplayTLOId == 0) ? STATUS.STANDARD_FUNCTION_INVISIBLE : STATUS.STANDARD_FUNCTION_AVAILABLE), FEATURE.FEATURE_IGNORE_EMBEDDED_SYSMENUS, _cstrProgIdGUI, _cstrRootMenuInitStringPrefix + CHostResource._cstrRootMenuStatus, DATASET.DATASET_ONLINE);
            }

            return iret;
        }

        protected override bool HandleIDtm_InvokeFunctionRequest(string invokeId, long functionId, string functionCall)
        {
            return base.HandleIDtm_InvokeFunctionRequest(invokeId, functionId, functionCall);
        }

        /// <summary>
        /// Online documentation first uploads the device's data; the job runs that step by step.
        /// </summary>
        protected override bool HandleIDtmDocumentation_GetDocumentation(string invokeId, string functionCall)
        {
            // Returns whatever AddJob returns; the job runs later, step by step, through
            // _delJobExecuter.
            return JobManager.AddJob(new CJobOnlineDocumentation(_delJobExecuter, this));
        }

        /// <summary>
        /// When licensed, builds the name from the device name, the " Rev " postfix and the
        /// revision id, each constant passed through Dict. When unlicensed, only a device type
        /// without a name gets the placeholder entry; all others return false.
        /// </summary>
        protected override bool GenerateDeviceName(IDeviceType pDeviceType, ref string strDeviceName, ref string strDeviceTypeInformation)
        {
            bool bRetVal = false;

            if (this._bIsLicensedForCatalog)
            {
                strDeviceName = Dict(_cstrDeviceNamePrefix) + pDeviceType.DeviceName + Dict(_cstrDeviceNamePostfix) + pDeviceType.DeviceRevisionId + Dict(_cstrDeviceNameAddition);
                strDeviceTypeInformation = pDeviceType.Information;
                bRetVal = true;
            }
            else
            {
                // Without a license, exactly one entry, the one whose DeviceName is null, is
                // filled with the "not licensed" text.
                if (pDeviceType.DeviceName == null)
                {
                    strDeviceName = _cstrUnlicensedDeviceTypeNameInCatalog;
                    strDeviceTypeInformation = _cstrUnlicensedDeviceTypeNameInCatalog;
                    bRetVal = true;
                }
                else
                {
                    bRetVal = false;
                }
            }

            return bRetVal;
        }


        /// <summary>
        /// The base value is always overwritten: function 20002 gets the simple container, every
        /// other id the customer container. The base result is still returned.
        /// </summary>
        protected override bool HandleIDtmActiveXInformation_GetActiveXProgId(string functionCall, int iFunctionId, ref string ProgId)
        {
            bool iret = base.HandleIDtmActiveXInformation_GetActiveXProgId(functionCall, iFunctionId, ref ProgId);

            if (iFunctionId == 20002 /*iAboutBoxFunctionId*/)
            {
                ProgId = _cstrProgIdSimpleGUIContainer;
            }
            else
            {
                ProgId = _cstrProgIdCustomerGUIContainer;
            }

            return iret;
        }

        /// <summary>
        /// Same choice as the ProgId override so that each function's container GUID matches its
        /// ProgId.
        /// </summary>
        protected override bool HandleIDtmActiveXInformation_GetActiveXGuid(string functionCall, int iFunctionId, ref string Guid)
        {
            bool iret = base.HandleIDtmActiveXInformation_GetActiveXGuid(functionCall, iFunctionId, ref Guid);

            if (iFunctionId == 20002 /*iAboutBoxFunctionId*/)
            {
                Guid = _cstrGUIDSimpleGUIContainer;
            }
            else
            {
                Guid = _cstrGUIDCustomerGUIContainer;
            }

            return iret;
        }


        protected override string getCorrectedDeviceTypeAssemblyName(string assemblyName)
        {
            return CustomDefinitionsBase.OverrideDeviceTypeAssemblyName(assemblyName);
        }

        protected override void GenerateVendorName(IDeviceType pDeviceType, ref string strVendorName)
        {
            // The suffix is empty, so the name is the device type's vendor name followed by
            // whatever Dict returns for an empty string.
            strVendorName = pDeviceType.VendorName + Dict(_cstrVendorNameSuffix);
        }
        #endregion

        /// <summary>
        /// Return ProgId of the GUI module
        /// </summary>
        /// <returns>ProgId of the module</returns>
        public override string GetGuiModuleHostProgID()
        {
            // Same ProgId that CalculateFunctions puts into every root menu entry.
            return _cstrProgIdGUI;
        }
        #region Private methods
        /// <summary>
        /// Check license for Device catalog and cache the license usage state 
        /// This is usefull, because the license check usually requires the DTM to be initialized completely,
        /// and it requires the host connection to be present.
        /// For the Device catalog generation, we do not have this luxus, so we can check the license 
        /// at a much later point in time.
        /// </summary>
        /// <param name="strDtmDeviceName"></param>
        private void CheckLicenseForCatalog(string strDtmDeviceName)
        {
            // Each call runs a full license attach; the flag keeps only the last result.
            this._bIsLicensedForCatalog = this.CheckLicenseImpl(strDtmDeviceName);
        }

        /// <summary>
        /// Attaches to the license server with the device name, developer key and version; the
        /// license state is read only when the attach succeeds, otherwise the result is false.
        /// </summary>
        private bool CheckLicenseImpl(string strDtmDeviceName)
        {
            bool bRetVal = false;
            string strError = null;

            if (_uLicense.AttachClient(strDtmDeviceName, _cstrDeveloperKey, string.Empty, this.GetVersionString(), strError))
            {
                bRetVal = _uLicense.IsLicensed;
            }

            return bRetVal;
        }

        /// <summary>
        /// Called by the job manager through _delJobExecuter; each call runs one step of an online
        /// documentation job and returns its result. Any other job type returns false.
        /// </summary>
        private bool ExecuteJob(ZenbeFen.JobManager.clsAsyncJob uAsyncJob, bool bSynchronous)
        {
            bool bRetVal = false;
            CJobOnlineDocumentation uJob = uAsyncJob as CJobOnlineDocumentation;
            if (uJob != null)
            {
                bRetVal = uJob.ExecuteStep();
            }
            return bRetVal;
        }

        private string GetVersionString()
        {
            // Try to get the DTM version from the configuration file first
            string strVersionString = null;
            strVersionString = this.ParseConfigFileForSetting(CustomDefinitions.XML_TAG_DTM_VERSION);
            if (strVersionString == null)
            {
                // Try to get the version neumbers the compiler created and stored in the assembly metadata
                strVersionString = String.Format("{0}.{1:d2}.{2:d2}.{3:d2}", base.AssemblyVersion.Major, base.AssemblyVersion.Minor, base.AssemblyVersion.Build, base.AssemblyVersion.Revision);
            }
            return strVersionString;
        }

        /// <summary>
        /// A date in the configuration file, parsed with the invariant culture, wins. A missing or
        /// unparsable date falls back to the assembly's link time stamp.
        /// </summary>
        private DateTime GetDtmDate()
        {
            // Try to get the DTM Date stamp from the configuration file first
            string strDtmDateString = null;
            strDtmDateString = this.ParseConfigFileForSetting(CustomDefinitions.XML_TAG_DTM_DATE);
            DateTime DTM_DATE;
            if (strDtmDateString == null)
            {
                // Use the UTC time the compiler created
                DTM_DATE = this.DtmCompileDate();
            }
            else
            {
                try
                {
                    DTM_DATE = DateTime.Parse(strDtmDateString, CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    Tracer.Exception(TRACE_MODULE.TM_CWGENERIC_BASE, "Could not parse DtmDate.", ex);
                    DTM_DATE = this.DtmCompileDate();
                }
            }
            return DTM_DATE;
        }

        /// <summary>
        /// A configuration name that is null or empty is ignored, and the default from
        /// CustomDefinitions is kept.
        /// </summary>
        private string GetDtmName()
        {
            string strDtmName = CustomDefinitions.DTM_NAME;
            string strNameFromFile = this.ParseConfigFileForSetting(CustomDefinitions.XML_TAG_DTM_NAME);
            if (strNameFromFile != null && strNameFromFile != string.Empty)
                strDtmName = strNameFromFile;
            return strDtmName;
        }

        // Reads a value from the DTM configuration file
        private string ParseConfigFileForSetting(string strTagname)
        {
            // By default, we have no value for the requested tagname:
            string strTagValue = null;

            if (strTagname != null && strTagname != string.Empty)
            {
                string strConfigFileName = null;
                string strConfigSchemaFileName = null;
                string strUIFolderName = null;
                // The first choice is DtmDataPath\<config name>.xml, with the .xsd of the same
                // name beside it.
                if (this.DtmDataPath != null && this.DtmDataPath != string.Empty && CustomDefinitions.DTM_CONFIG_NAME != string.Empty)
                {
                    strConfigFileName = System.IO.Path.Combine(this.DtmDataPath, CustomDefinitions.DTM_CONFIG_NAME + ".xml");
                    strConfigSchemaFileName = System.IO.Path.Combine(this.DtmDataPath, CustomDefinitions.DTM_CONFIG_NAME + ".xsd");
                }
                // Second try in the DT* folder
                if (strConfigFileName == null || !System.IO.File.Exists(strConfigFileName))
                {
                    strConfigFileName = null;
                    strConfigSchemaFileName = null;
                    strUIFolderName = DDDeviceDTM.GetDeviceTypePath(this.DtmDataPath, this);
                    System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(strUIFolderName);
                    // Each candidate is <device type folder>\<dir>\<dir>\<config name>.xml; the
                    // loop stops at the first one that exists. If none exists, the check below
                    // fails and null is returned.
                    System.IO.DirectoryInfo[] dirs = di.GetDirectories("DT*");
                    foreach (System.IO.DirectoryInfo dirInfo in dirs)
                    {
                        strConfigFileName = System.IO.Path.Combine(strUIFolderName, dirInfo.Name);
                        strConfigFileName = System.IO.Path.Combine(strConfigFileName, dirInfo.Name);
                        strConfigSchemaFileName = System.IO.Path.Combine(strConfigFileName, CustomDefinitions.DTM_CONFIG_NAME + ".xsd");
                        strConfigFileName = System.IO.Path.Combine(strConfigFileName, CustomDefinitions.DTM_CONFIG_NAME + ".xml");
                        if (System.IO.File.Exists(strConfigFileName))
                        {
                            break;
                        }
                    }
                }

                if (strConfigFileName != null && System.IO.File.Exists(strConfigFileName))
                {
                    XmlReader docReader = null;
                    try
                    {
                        XmlTextReader textReader = new XmlTextReader(strConfigFileName);
                        // With no resolver, external entities and DTDs are not resolved while the
                        // file is read.
                        textReader.XmlResolver = null;
                        docReader = textReader;
                        // Validate configuration file, if a schema definition is available
                        if (strConfigSchemaFileName != null && System.IO.File.Exists(strConfigSchemaFileName))
                        {
                            StreamReader streamReader = null;
                            try
                            {
                                streamReader = new StreamReader(strConfigSchemaFileName);
                                XmlSchema expectedSchema = XmlSchema.Read(streamReader, null);
                                XmlValidatingReader validatingReader = new XmlValidatingReader(docReader);
                                validatingReader.XmlResolver = null;
                                validatingReader.Schemas.Add(expectedSchema);
                                validatingReader.ValidationType = ValidationType.Schema;
                                docReader = validatingReader;
                            }
                            catch (Exception ex)
                            {
                                throw new InvalidOperationException(String.Format("Failed to load configuration schema file {0}.", strConfigSchemaFileName), ex);
                            }
                            finally
                            {
                                if (streamReader != null)
                                    streamReader.Close();
                            }
                        }
                       
                        // Skips every node that is not a setting start element with attributes;
                        // the first matching name ends the search, so a later duplicate is never
                        // seen.
                        while (docReader.Read())
                        {
                            if (!docReader.IsStartElement()
                                || docReader.Name != CustomDefinitions.XML_TAG_SETTING
                                || !docReader.HasAttributes)
                                continue;
                            string tagName = null;
                            string tagValue = null;
                            while (docReader.MoveToNextAttribute())
                            {
                                if (docReader.Name == CustomDefinitions.XML_NAME_ATTRIB_NAME)
                                    tagName = docReader.Value;
                                else if (docReader.Name == CustomDefinitions.XML_VALUE_ATTRIB_NAME)
                                    tagValue = docReader.Value;
                            }
                            // A setting that has the name but no value attribute returns null, the
                            // same as a missing setting.
                            if (tagName == strTagname)
                            {
                                strTagValue = tagValue;
                                break;
                            }


                            tagName = null;
                            tagValue = null;
                        }
                    }
                    catch (Exception e)
                    {
                        throw new InvalidOperationException(String.Format("Failed to load configuration file {0}.", strConfigFileName), e);
                    }
                    finally
                    {
                        // Closing the outer reader also closes the reader it wraps.
                        if (docReader != null)
                            docReader.Close();
                    }
                }
            }
            return strTagValue;
        }






        /// <summary>
        /// Maps a function to a HART 7 menu name, a fallback menu name and a resource label with
        /// its data set. It returns the id and name of whichever menu the driver knows, HART 7
        /// first, plus the translated label.
        /// </summary>
        private void GetTLOIdAndLabel(CHostResource.Function func, out string strLabel, out short TLOId, out string strMenuName)
        {
            string strTLOName;
            string strMenuAlt;
            string strResourceLabel;
            DATASET eDataset = DATASET.DATASET_OFFLINE;

            switch (func)
            {
                case CHostResource.Function.Online:
                    strTLOName = CHostResource._cstrRootMenuHART7;
                    strMenuAlt = CHostResource._cstrRootMenu;
                    strResourceLabel = CHostResource._cstrLabelFunctionOnline;
                    eDataset = DATASET.DATASET_ONLINE;
                    break;

                case CHostResource.Function.Offline:
                    strTLOName = CHostResource._cstrOfflineRootMenuHART7;
                    strMenuAlt = CHostResource._cstrOfflineRootMenu;
                    strResourceLabel = CHostResource._cstrLabelFunctionOffline;
                    eDataset = DATASET.DATASET_OFFLINE;
                    break;

                case CHostResource.Function.Observe:
                    strTLOName = CHostResource._cstrRootMenuObserveHART7;
                    strMenuAlt = CHostResource._cstrRootMenuObserve;
                    strResourceLabel = CHostResource._cstrLabelFunctionObserve;
                    eDataset = DATASET.DATASET_ONLINE;
                    break;

                case CHostResource.Function.Diagnosis:
                    strTLOName = CHostResource._cstrRootMenuDiagnosisHART7;
                    strMenuAlt = CHostResource._cstrRootMenuDiagnosis;
                    strResourceLabel = CHostResource._cstrLabelFunctionDiagnosis;
                    eDataset = DATASET.DATASET_ONLINE;
                    break;

                default:
                    // An unknown function gives empty names, so the lookups below are made with
                    // empty strings.
                    strResourceLabel = strTLOName = strMenuAlt = string.Empty;
                    break;
            }

            TLOId = DeviceDriver.GetTLOId(strTLOName);
            strMenuName = strTLOName;

            // Example: if the HART 7 online root is missing (id 0), the plain root menu is tried
            // and its name goes into the init string. If that is also 0, the caller marks the
            // entry invisible.
            if (TLOId == 0)
            {
                TLOId = DeviceDriver.GetTLOId(strMenuAlt);
                strMenuName = strMenuAlt;
            }

            strLabel = Resource.GetResourceLabel(CHostResource._cstrScopeDTMFunctions, strResourceLabel, eDataset);
        }

        /// <summary>
        /// Reads the link time stamp from the PE/COFF file header of the executing assembly and
        /// converts it to local time.
        /// </summary>
        private System.DateTime DtmCompileDate()
        {
            DateTime DtmCompileTime;
            DtmCompileTime = new DateTime();

            string fileName = Assembly.GetExecutingAssembly().Location;
            // The buffer holds the 20-byte file header, and must also be at least 4 bytes for the
            // offset read.
            byte[] header = new Byte[Math.Max(Marshal.SizeOf(typeof(_IMAGE_FILE_HEADER)), 4)];

            using (System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                // Read offset of PE header:
                fs.Position = 0x3c;
                fs.Read(header, 0, 4);
                fs.Position = BitConverter.ToUInt32(header, 0);
                // Skip signature:
                fs.Read(header, 0, 4);
                // Read next data
                fs.Read(header, 0, header.Length);
            }
            // Pinned so the buffer cannot move while Marshal.PtrToStructure copies it into the
            // struct.
            GCHandle gch = GCHandle.Alloc(header, GCHandleType.Pinned);
            try
            {
                _IMAGE_FILE_HEADER ifh = (_IMAGE_FILE_HEADER)Marshal.PtrToStructure(gch.AddrOfPinnedObject(), typeof(_IMAGE_FILE_HEADER));
                DateTime epochTime = new DateTime(1970, 1, 1);
                // TimeDateStamp counts seconds since the Unix epoch; one second is 10,000,000
                // ticks, so a stamp of 86,400 adds one day. The result is then converted from UTC
                // to local time.
                DtmCompileTime = TimeZone.CurrentTimeZone.ToLocalTime(epochTime + new TimeSpan((long)ifh.TimeDateStamp * 10000000));
            }
            finally
            {
                gch.Free();
            }

            return DtmCompileTime;
        }

        #endregion



        /// <summary>
        /// Byte-packed sequential layout matching the 20-byte COFF file header, so the marshalled
        /// fields line up with the bytes read from the file.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        private struct _IMAGE_FILE_HEADER
        {
            public ushort Machine;
            public ushort NumberOfSections;
            public uint TimeDateStamp;
            public uint PointerToSymbolTable;
            public uint NumberOfSymbols;
            public ushort SizeOfOptionalHeader;
            public ushort Characteristics;
        };

    }
}
