// Stand-in for the iDTM base definitions: the enums and the device type information the DTM hands to the frame.
using System;
using System.Collections.Generic;

namespace ZenbeFen.BaseDefinitions
{
    public enum DATASET
    {
        DATASET_OFFLINE = 0,
        dsOffline = 0,
        DATASET_ONLINE = 1
    }

    [Flags]
    public enum DTMACCESS
    {
        ONLINE = 1,
        OFFLINE = 2
    }

    public enum BUSCATEGORIES
    {
        BUS_HART
    }

    public enum COMMTYPE
    {
        CommREMOTE
    }

    public enum LANGUAGE_ID
    {
        BUILT_IN_LANGUAGE_EN_US
    }

    public enum STATUS
    {
        STANDARD_FUNCTION_DISPLAY,
        STANDARD_FUNCTION_AVAILABLE,
        STANDARD_FUNCTION_INVISIBLE
    }

    [Flags]
    public enum FEATURE
    {
        FEATURE_USER_FUNCTION = 1,
        FEATURE_SYSFUNCTION_INSERT_BUS_IN_MENU = 2,
        FEATURE_STANDARD_GUI = 4,
        FEATURE_IGNORE_EMBEDDED_SYSMENUS = 8
    }

    public enum APPLIDS
    {
        APPL_ONLINEUSER,
        APPL_OFFLINEUSER,
        APPL_UNIVERSAL,
        APPL_SERVICE
    }

    public enum LICENSE_OPERATION
    {
        INSTANTIATE_COMM
    }

    public enum FDT_STATE
    {
        FDT_STATE_DISCONNECTED,
        FDT_STATE_CONNECTED
    }

    /// <summary>
    /// A device type the DTM supports, as the frame's catalog lists it.
    /// </summary>
    public class DeviceTypeInfo
    {
        public DeviceTypeInfo(string name, string vendor, string manufacturer, string deviceType, string revision, DTMACCESS access, string version, DateTime date)
        {
            Name = name;
            Vendor = vendor;
            Access = access;
            Version = version;
            Date = date;
        }

        public readonly string Name;
        public readonly string Vendor;
        public readonly DTMACCESS Access;
        public readonly string Version;
        public readonly DateTime Date;
        public readonly List<LANGUAGE_ID> Languages = new List<LANGUAGE_ID>();
        public readonly List<KeyValuePair<BUSCATEGORIES, COMMTYPE>> BusCategories = new List<KeyValuePair<BUSCATEGORIES, COMMTYPE>>();
        public string IconPath;

        public void AddLanguage(LANGUAGE_ID language)
        {
            Languages.Add(language);
        }

        public void AddBusCategory(BUSCATEGORIES category, COMMTYPE commType)
        {
            BusCategories.Add(new KeyValuePair<BUSCATEGORIES, COMMTYPE>(category, commType));
        }

        public void SetIcon(string path)
        {
            IconPath = path;
        }
    }
}
