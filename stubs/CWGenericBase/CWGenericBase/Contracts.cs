// Stand-in for the iDTM base framework's interfaces, frame-facing information objects and licence.
using System;
using System.Collections.Generic;
using DeviceDriverAccess;
using Types;
using ZenbeFen.BaseDefinitions;

namespace CWGenericBase
{
    /// <summary>
    /// The DTM's resources: texts and menu structure for the frame.
    /// </summary>
    public interface ICompResource
    {
        string GetResourceLabel(string strScope, string strObjectName, DATASET dataset);
        int[] GetEnumItems(string strObjectName, DATASET dataset);
        string GetPrintModuleReference(int FunctionID, DATASET dataset);
        string[,] GetMenuElements(string strModule, string strMenuName, DATASET dataset);
        string GetResourceDescription(string strScope, string strObjectName, DATASET dataset);
        string[] GetRootMenus(string strRootMenu, DATASET dataset);
        string GetResourceEnumItem(string strScope, string strObjectName, uint iIndex, DATASET dataset);
    }

    /// <summary>
    /// Receives what a browse of the DTM's module finds.
    /// </summary>
    public interface IBrowseModuleEvents
    {
        void BeginBrowsing();
        void FoundRootMenus(string[] strRootMenus);
        void FoundVariable(string strVarId, string strVarLabel, string strVarDescription, string strValue, string strUnit);
        void EnterMenu(string strMenuId, string strMenuName, int iLevel);
        void FoundMethod(string strMethodId, string strMethodLabel, string strMethodDescription);
        void ExitMenu(string strMenuId, string strMenuName, int iLevel);
        void EndBrowsing();
    }

    public interface IDeviceType
    {
        string DeviceName { get; }
        string DeviceRevisionId { get; }
        string Information { get; }
        string VendorName { get; }
    }

    public delegate void DelegateStateChanged(FDT_STATE oldState, FDT_STATE newState);

    /// <summary>
    /// The device type a DTM serves, read from its device description; without one every name is
    /// null, as for the DTM's own catalog entry.
    /// </summary>
    public class DeviceType : IDeviceType
    {
        public DeviceType(SimulatedDevice device)
        {
            _Device = device;
        }

        public string DeviceName { get { return _Device == null ? null : _Device.Name; } }
        public string DeviceRevisionId { get { return _Device == null ? null : _Device.DeviceRevision.ToString(); } }
        public string Information { get { return _Device == null ? null : _Device.Classification + " " + _Device.Name; } }
        public string VendorName { get { return _Device == null ? null : _Device.Vendor; } }
        public string DeviceTypeVendor { get { return VendorName; } }
        public string Version { get { return _Device.Version; } }
        public DateTime Date { get { return _Device.Date; } }
        public int ManufacturerId { get { return _Device.ManufacturerId; } }
        public int DeviceTypeId { get { return _Device.DeviceType; } }
        public string ClassificationId { get { return _Device.Classification; } }

        private readonly SimulatedDevice _Device;
    }

    public class InformationInfo
    {
        public string Name, Vendor, Version;
        public DTMACCESS Access;
        public DateTime Date;
        public readonly List<DeviceTypeInfo> DeviceTypes = new List<DeviceTypeInfo>();
        public readonly List<string> Assemblies = new List<string>();

        public void Initialize(string name, string vendor, DTMACCESS access, string version, DateTime date)
        {
            Name = name;
            Vendor = vendor;
            Access = access;
            Version = version;
            Date = date;
        }
    }

    public class ParameterInfo
    {
        public string DeviceName, Vendor, Version, ClassificationId;
        public DTMACCESS Access;
        public DateTime Date;
        public int ManufacturerId, DeviceTypeId;
        public bool AllLanguages;
        public readonly List<KeyValuePair<BUSCATEGORIES, COMMTYPE>> BusCategories = new List<KeyValuePair<BUSCATEGORIES, COMMTYPE>>();
        public object BusInformation;

        public void Initialize(string deviceName, string vendor, DTMACCESS access, string version, DateTime date, int manufacturerId, int deviceTypeId, string classificationId)
        {
            DeviceName = deviceName;
            Vendor = vendor;
            Access = access;
            Version = version;
            Date = date;
            ManufacturerId = manufacturerId;
            DeviceTypeId = deviceTypeId;
            ClassificationId = classificationId;
        }

        public void AddLanguages()
        {
            AllLanguages = true;
        }

        public void AddBusCategory(BUSCATEGORIES category, COMMTYPE commType)
        {
            BusCategories.Add(new KeyValuePair<BUSCATEGORIES, COMMTYPE>(category, commType));
        }
    }

    /// <summary>
    /// One function the DTM offers the frame.
    /// </summary>
    public class FunctionEntry
    {
        public int Id;
        public string Label, Name, Help, ProgId, InitString, IconPath;
        public STATUS Status;
        public FEATURE Feature;
        public DATASET DataSet;
    }

    public class FunctionInfo
    {
        public readonly List<FunctionEntry> Entries = new List<FunctionEntry>();

        public FunctionEntry GetFunctionEntry(int id)
        {
            return Entries.Find(e => e.Id == id);
        }

        public void AddUserFunction(string label, string name, string help, int id, STATUS status, FEATURE feature, string progId, string initString, DATASET dataset)
        {
            Entries.Add(new FunctionEntry { Id = id, Label = label, Name = name, Help = help, Status = status, Feature = feature, ProgId = progId, InitString = initString, DataSet = dataset });
        }

        public void AddStandardFunction(APPLIDS application, string label, string help, int id, STATUS status, FEATURE feature, string progId, string initString, DATASET dataset, string iconPath = null)
        {
            Entries.Add(new FunctionEntry { Id = id, Label = label, Name = application.ToString(), Help = help, Status = status, Feature = feature, ProgId = progId, InitString = initString, DataSet = dataset, IconPath = iconPath });
        }
    }

    public class CWDDBusinessObject
    {
    }

    /// <summary>
    /// The DTM's licence, held by the licence server it names. The server stand-in refuses every
    /// client, so no DTM is ever licensed here.
    /// </summary>
    public class CLicense2 : IDisposable
    {
        public CLicense2(CWBaseDTM owner, string licenseServerName)
        {
            _Owner = owner;
            _ServerName = licenseServerName;
        }

        public bool IsLicensed { get; private set; }

        public bool AttachClient(string dtmDeviceName, string developerKey, string licenseKey, string version, string error)
        {
            IsLicensed = false;
            return false;
        }

        public void DetachClient()
        {
            IsLicensed = false;
        }

        public void Dispose()
        {
            DetachClient();
        }

        private readonly CWBaseDTM _Owner;
        private readonly string _ServerName;
    }
}

namespace CWGenericBase.Helper
{
    public class GetValueHelper
    {
        public IAttributeValueBase AcquireAttributeValue(IDeviceDriver deviceDriver, short tloId, short attributeIndex, eOnOfflineIdx dataSet, out tAttributeFlags attributeFlags, out tParamFlags paramFlags)
        {
            return deviceDriver.TriggerObserve(deviceDriver.GetTLOAttributeId(tloId, attributeIndex), dataSet, out attributeFlags, out paramFlags);
        }
    }
}
