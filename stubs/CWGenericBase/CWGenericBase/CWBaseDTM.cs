// Stand-in for the iDTM base DTM: the frame-facing FDT entry points, each reaching the member a DTM overrides.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DeviceDriverAccess;
using ZenbeFen.BaseDefinitions;
using ZenbeFen.JobManager;

namespace CWGenericBase
{
    public abstract class CWBaseDTM
    {
        /// <summary>
        /// Where the frame installed the DTM's data: the Data folder beside the assemblies.
        /// </summary>
        public static string InstallationDataPath = Path.Combine(Path.GetDirectoryName(typeof(CWBaseDTM).Assembly.Location), "Data");

        protected CWBaseDTM()
        {
            Components = new DtmComponents(this);
            DtmDataPath = InstallationDataPath;
            Device = SimulatedDevice.Load(SimulatedDevice.FileName);
            ThisDeviceType = new DeviceType(Device);
            string dictionary = Path.Combine(DtmDataPath, "Dictionary.xml");
            _Dictionary = File.Exists(dictionary) ? XDocument.Load(dictionary).Root.Elements("Text")
                .ToDictionary(e => (string)e.Attribute("Key"), e => e.Value) : new Dictionary<string, string>();
        }

        #region Services of the base

        public DtmEvents Events { get; } = new DtmEvents();
        public DtmConfiguration Configuration { get; } = new DtmConfiguration();
        public DtmResource Resource { get; } = new DtmResource();
        public DtmComponents Components { get; private set; }
        public DtmDelegates Delegates { get; } = new DtmDelegates();
        public clsJobManager JobManager { get; } = new clsJobManager();
        public DeviceType ThisDeviceType { get; private set; }
        public CWBaseDeviceComm CommModule { get; private set; }
        public object License { get; set; }
        public string DtmDataPath { get; private set; }

        public string DtmDeviceName
        {
            get { return ThisDeviceType.DeviceName; }
        }

        protected Version AssemblyVersion
        {
            get { return GetType().Assembly.GetName().Version; }
        }

        protected readonly SimulatedDevice Device;

        /// <summary>
        /// The text of a key in the DTM's dictionary; a key it lacks comes back as given.
        /// </summary>
        public string Dict(string key)
        {
            string text;
            return key != null && _Dictionary.TryGetValue(key, out text) ? text : key;
        }

        /// <summary>
        /// Registration in the frame's catalog is the host's work; nothing is kept here.
        /// </summary>
        public static bool RegisterAll(string key, string classId)
        {
            return true;
        }

        public static bool UnregisterAll(string key, string classId)
        {
            return true;
        }

        protected bool InitializeComponents(CWBaseDeviceComm comm, CWDDBusinessObject businessObject)
        {
            CommModule = comm;
            comm.Initialize(this);
            return true;
        }

        protected bool AddDeviceTypeAssemblies(ref InformationInfo info, DeviceTypeInfo deviceTypeInfo)
        {
            info.DeviceTypes.Add(deviceTypeInfo);
            info.Assemblies.Add(getCorrectedDeviceTypeAssemblyName(GetType().Assembly.GetName().Name));
            return true;
        }

        #endregion

        #region FDT entry points

        public InformationInfo GetInformation()
        {
            InformationInfo info = new InformationInfo();
            HandleIDtmInformation_GetInformation(ref info);
            return info;
        }

        /// <summary>
        /// The catalog entry of the device type; a DTM that lists no device type is asked for its
        /// own entry, a device type without names.
        /// </summary>
        public bool GetCatalogEntry(out string name, out string vendor, out string information)
        {
            name = information = vendor = null;
            bool listed = GenerateDeviceName(ThisDeviceType, ref name, ref information) ||
                GenerateDeviceName(new DeviceType(null), ref name, ref information);
            GenerateVendorName(ThisDeviceType, ref vendor);
            return listed;
        }

        public ParameterInfo GetParameters()
        {
            ParameterInfo info = new ParameterInfo();
            return CalculateParameters(ref info) ? info : null;
        }

        public FunctionInfo GetFunctions()
        {
            FunctionInfo info = new FunctionInfo();
            return CalculateFunctions(ref info) ? info : null;
        }

        public string GetActiveXProgId(string functionCall, int functionId)
        {
            string progId = null;
            return HandleIDtmActiveXInformation_GetActiveXProgId(functionCall, functionId, ref progId) ? progId : null;
        }

        public string GetActiveXGuid(string functionCall, int functionId)
        {
            string guid = null;
            return HandleIDtmActiveXInformation_GetActiveXGuid(functionCall, functionId, ref guid) ? guid : null;
        }

        public void Configure()
        {
            OnConfigured();
        }

        /// <summary>
        /// Instantiating communication needs the licence; without it the DTM is told so.
        /// </summary>
        public bool Connect()
        {
            if (!CheckLicense(DtmDeviceName))
            {
                OperationNotLicensed(LICENSE_OPERATION.INSTANTIATE_COMM);
                return false;
            }
            return CommModule.Connect();
        }

        public bool Upload(string invokeId)
        {
            return CommModule.Upload(invokeId);
        }

        public bool Download(string invokeId)
        {
            return CommModule.Download(invokeId);
        }

        public bool Cancel(string invokeId)
        {
            return CommModule.Cancel(invokeId);
        }

        public bool GetDocumentation(string invokeId, string functionCall)
        {
            return HandleIDtmDocumentation_GetDocumentation(invokeId, functionCall);
        }

        public bool Release()
        {
            UncheckLicense();
            return ReleaseComponents();
        }

        #endregion

        #region Members a DTM overrides

        protected virtual void HandleIDtmInformation_GetInformation(ref InformationInfo DtmInfo)
        {
        }

        protected virtual bool CalculateParameters(ref ParameterInfo ParamInfo)
        {
            return false;
        }

        protected virtual bool CalculateFunctions(ref FunctionInfo FuncInfo)
        {
            return true;
        }

        protected virtual bool CheckLicense(string strDtmDeviceName)
        {
            return false;
        }

        protected virtual void UncheckLicense()
        {
        }

        protected virtual void OperationNotLicensed(LICENSE_OPERATION licenseOperation)
        {
        }

        protected virtual bool HandleIDtm_InvokeFunctionRequest(string invokeId, long functionId, string functionCall)
        {
            return false;
        }

        protected virtual bool HandleIDtmDocumentation_GetDocumentation(string invokeId, string functionCall)
        {
            return false;
        }

        protected virtual bool GenerateDeviceName(IDeviceType pDeviceType, ref string strDeviceName, ref string strDeviceTypeInformation)
        {
            strDeviceName = pDeviceType.DeviceName;
            strDeviceTypeInformation = pDeviceType.Information;
            return strDeviceName != null;
        }

        protected virtual void GenerateVendorName(IDeviceType pDeviceType, ref string strVendorName)
        {
            strVendorName = pDeviceType.VendorName;
        }

        protected virtual bool HandleIDtmActiveXInformation_GetActiveXProgId(string functionCall, int iFunctionId, ref string ProgId)
        {
            return true;
        }

        protected virtual bool HandleIDtmActiveXInformation_GetActiveXGuid(string functionCall, int iFunctionId, ref string Guid)
        {
            return true;
        }

        protected virtual string getCorrectedDeviceTypeAssemblyName(string assemblyName)
        {
            return assemblyName;
        }

        public virtual string GetGuiModuleHostProgID()
        {
            return null;
        }

        protected virtual void OnConfigured()
        {
        }

        protected virtual bool ReleaseComponents()
        {
            return true;
        }

        #endregion

        private readonly Dictionary<string, string> _Dictionary;
    }
}
