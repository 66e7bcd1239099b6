// Stand-in for the EDD interpreter: answers the DTM's queries over the simulated device description.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Types;

namespace DeviceDriverAccess
{
    /// <summary>
    /// The EDD interpreter as the DTM uses it.
    /// </summary>
    public interface IDeviceDriver
    {
        string SubDeviceType { get; }
        short GetTLOId(string name);
        eTLOKind GetTLOKind(short tloId);
        int GetTLOAttributeId(short tloId, short attributeIndex);
        IAttributeValueBase TriggerObserve(int attributeId, eOnOfflineIdx dataSet, out tAttributeFlags attributeFlags, out tParamFlags paramFlags);
        void ValueMenuItemSetValue(int attributeId, eOnOfflineIdx dataSet, int value, object context);
        bool PerformUploadFromDevice(bool interactive = true);
        bool PerformDownloadToDevice();
        void CancelUpDownload();
    }

    /// <summary>
    /// Interprets the simulated device: top level object ids are the description order from 1 on,
    /// an attribute id is the object id times 1024 plus the attribute index, and an enumeration
    /// entry's label is the attribute 16 plus the entry's position. Offline data starts from the
    /// description's values; the device holds those with its own values laid over them, and is
    /// read and written only while the DTM's communication is connected.
    /// </summary>
    public sealed class DeviceDriver : IDeviceDriver
    {
        /// <summary>
        /// Attribute index of a variable's value (menu_var_id).
        /// </summary>
        private const short _ValueAttribute = 7;
        private const int _EnumLabelAttribute = 16;

        /// <summary>
        /// Time one HART transaction of an upload or download takes.
        /// </summary>
        private const int _TransactionMilliseconds = 20;

        public DeviceDriver(SimulatedDevice device, Func<bool> connected)
        {
            Device = device;
            _Connected = connected;
            foreach (DeviceObject variable in device.Objects.Where(o => o.Kind == eTLOKind.ekParameter))
            {
                _Offline[variable.Name] = variable["Value"];
                _Online[variable.Name] = device.DeviceValues.ContainsKey(variable.Name) ? device.DeviceValues[variable.Name] : variable["Value"];
            }
        }

        public readonly SimulatedDevice Device;

        /// <summary>
        /// Whether the DTM's communication reaches the device.
        /// </summary>
        public bool IsConnected
        {
            get { return _Connected(); }
        }

        public string SubDeviceType
        {
            get { return string.Format("DT{0:X4}{1:X4}{2:X2}", Device.ManufacturerId, Device.DeviceType, Device.DeviceRevision); }
        }

        /// <summary>
        /// A variable's value in the offline data or in the device; null where there is none, as
        /// for every device value while the device is not connected.
        /// </summary>
        public string GetValue(string name, eOnOfflineIdx dataSet)
        {
            Dictionary<string, string> values = dataSet == eOnOfflineIdx.eIndexOffline ? _Offline : _Online;
            string value;
            return (values == _Offline || IsConnected) && values.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// Writes a variable's value into the offline data, the device, or both; false when the
        /// device is to be written and is not connected.
        /// </summary>
        public bool SetValue(string name, eOnOfflineIdx dataSet, string value)
        {
            bool reached = dataSet == eOnOfflineIdx.eIndexOffline || IsConnected;
            if (dataSet != eOnOfflineIdx.eIndexOnline)
                _Offline[name] = value;
            if (dataSet != eOnOfflineIdx.eIndexOffline && reached)
                _Online[name] = value;
            ValueChanged?.Invoke(name);
            return reached;
        }

        /// <summary>
        /// Raised with a variable's name when one of its values was written.
        /// </summary>
        public event Action<string> ValueChanged;

        public short GetTLOId(string name)
        {
            return (short)(Device.Objects.FindIndex(o => o.Name == name) + 1);
        }

        public eTLOKind GetTLOKind(short tloId)
        {
            DeviceObject tlo = Get(tloId);
            return tlo == null ? eTLOKind.ekUndefined : tlo.Kind;
        }

        public int GetTLOAttributeId(short tloId, short attributeIndex)
        {
            DeviceObject tlo = Get(tloId);
            bool exists = tlo != null && (attributeIndex == 1 || attributeIndex == 2 ||
                (attributeIndex == 3 && (tlo.Kind == eTLOKind.ekMenu || tlo.Items.Count > 0)) ||
                (attributeIndex == _ValueAttribute && tlo.Kind == eTLOKind.ekParameter));
            return exists ? tloId * 1024 + attributeIndex : 0;
        }

        public IAttributeValueBase TriggerObserve(int attributeId, eOnOfflineIdx dataSet, out tAttributeFlags attributeFlags, out tParamFlags paramFlags)
        {
            attributeFlags = 0;
            paramFlags = 0;
            DeviceObject tlo = Get((short)(attributeId / 1024));
            int index = attributeId % 1024;
            if (tlo == null)
                return null;
            switch (index)
            {
                case 1: return new StringValue(tlo.Label);
                case 2: return new StringValue(tlo.Help);
                case 3: return tlo.Kind == eTLOKind.ekMenu ? (IAttributeValueBase)new MenuItems(this, tlo) : new EnumList(attributeId - 3, tlo);
                case _ValueAttribute: return new StringValue(GetValue(tlo.Name, dataSet));
            }
            return index >= _EnumLabelAttribute ? new StringValue((string)tlo.Items[index - _EnumLabelAttribute].Attribute("Label")) : null;
        }

        public void ValueMenuItemSetValue(int attributeId, eOnOfflineIdx dataSet, int value, object context)
        {
            SetValue(Get((short)(attributeId / 1024)).Name, dataSet, value.ToString(CultureInfo.InvariantCulture));
        }

        public bool PerformUploadFromDevice(bool interactive = true)
        {
            return Transfer(_Online, _Offline);
        }

        public bool PerformDownloadToDevice()
        {
            return Transfer(_Offline, _Online);
        }

        public void CancelUpDownload()
        {
            _Cancelled = true;
        }

        /// <summary>
        /// Copies each value in one transaction. A cancel, also one that came before the transfer
        /// started, or a device that is not connected stops it before the next value, and the
        /// transfer fails.
        /// </summary>
        private bool Transfer(Dictionary<string, string> from, Dictionary<string, string> to)
        {
            foreach (string name in from.Keys.ToList())
            {
                Thread.Sleep(_TransactionMilliseconds);
                if (_Cancelled || !IsConnected)
                {
                    _Cancelled = false;
                    return false;
                }
                to[name] = from[name];
                ValueChanged?.Invoke(name);
            }
            return true;
        }

        internal DeviceObject Get(short tloId)
        {
            return tloId > 0 && tloId <= Device.Objects.Count ? Device.Objects[tloId - 1] : null;
        }

        private readonly Func<bool> _Connected;
        private readonly Dictionary<string, string> _Offline = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _Online = new Dictionary<string, string>();
        private volatile bool _Cancelled;

        #region Attribute values

        private sealed class StringValue : IParamValueString, IAttrValueStringId
        {
            public StringValue(string text) { _Text = text; }
            public string GetValueString() { return _Text; }
            public string GetValue() { return _Text; }
            private readonly string _Text;
        }

        /// <summary>
        /// A menu's items: an item is readable while the object it names is available.
        /// </summary>
        private sealed class MenuItems : IAttrValueMenuItems
        {
            public MenuItems(DeviceDriver driver, DeviceObject menu)
            {
                _Items = menu.Items.Select(i => driver.Device.Find((string)i.Attribute("Name"))).ToList();
            }

            public ushort GetItemCount() { return (ushort)_Items.Count; }

            public tListItemFlags GetItem_Flags(ushort index, IDeviceDriver deviceDriver, eOnOfflineIdx dataSet)
            {
                return _Items[index] != null && _Items[index].IsAvailable ? tListItemFlags.IF_ViewRead : 0;
            }

            public eTLOKind GetItemAttribute_Kind(ushort index)
            {
                return _Items[index] == null ? eTLOKind.ekUndefined : _Items[index].Kind;
            }

            public string GetItemAttribute_Name(ushort index)
            {
                return _Items[index] == null ? null : _Items[index].Name;
            }

            private readonly List<DeviceObject> _Items;
        }

        private sealed class EnumList : IAttrValueEnumList
        {
            public EnumList(int tloAttributeBase, DeviceObject variable)
            {
                _Base = tloAttributeBase;
                _Items = variable.Items;
            }

            public ushort GetItemCount() { return (ushort)_Items.Count; }
            public uint GetItem_Value(ushort index) { return (uint)_Items[index].Attribute("Value"); }
            public int GetItem_Label(ushort index) { return _Base + _EnumLabelAttribute + index; }

            private readonly int _Base;
            private readonly List<XElement> _Items;
        }

        #endregion
    }
}
