// Stand-in for the SDK manager of the DTM: serves the simulated device to the DTM's modules.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CWGenericBase;
using DeviceDriverAccess;
using SDKTYPELIBLib;
using Types;

namespace XPComponent.DDSDK1Manager
{
    /// <summary>
    /// Gives the modules object ids and attribute observers over the device's values, shows their
    /// error messages to the user and passes messages between the modules registered with it.
    /// </summary>
    public class DDSDKManager : ISDKManager, ISDKUserInteraction, ISDKInteractionMessageMediator
    {
        public DDSDKManager()
        {
            Driver = new DeviceDriver(SimulatedDevice.Load(SimulatedDevice.FileName));
            _Information = new DDInformationOf(Driver.Device);
        }

        /// <summary>
        /// The EDD interpreter whose device values the observers report.
        /// </summary>
        public readonly DeviceDriver Driver;

        public object DtmImportExportManager { get; set; }

        public int MaxReconnectCount { get; set; }

        public ISDKDDInformation DDInformation
        {
            get { return _Information; }
        }

        /// <summary>
        /// Raised with the module id and the text of each error message shown to the user.
        /// </summary>
        public event Action<string, string> ErrorMessageShown;

        public ISDKDDObjectID GetObjectID(enumSDKAccessType access, string objectName)
        {
            DeviceObject deviceObject = Driver.Device.Find(objectName);
            return deviceObject == null ? null : new ObjectId(deviceObject);
        }

        public ISDKObjectObserver GetObjectObserver(ISDKDDObjectID objectId)
        {
            return new ObjectObserver(this, ((ObjectId)objectId).Object);
        }

        public void ErrorMessage(string moduleId, string message)
        {
            System.Diagnostics.Trace.WriteLine(moduleId + ": " + message);
            ErrorMessageShown?.Invoke(moduleId, message);
        }

        public void RegisterReceiver(string moduleId, ISDKInteractionMessageReceiver receiver)
        {
            _Receivers[moduleId] = receiver;
        }

        public bool Deliver(ISDKInteractionMessage message)
        {
            ISDKInteractionMessageReceiver receiver;
            return message.ReceiverModuleId != null && _Receivers.TryGetValue(message.ReceiverModuleId, out receiver) && receiver.ReceiveMessage(message);
        }

        /// <summary>
        /// An attribute's value as the modules read it: validity and availability as bool, an
        /// integer value as UInt32, another value as double or text, the enumeration list as rows
        /// of value (UInt64), label and help.
        /// </summary>
        internal object ValueOf(DeviceObject variable, enumSDKStdAttributeObserver attribute)
        {
            switch (attribute)
            {
                case enumSDKStdAttributeObserver.StdElementValidity:
                    return variable["Validity"] != "false";
                case enumSDKStdAttributeObserver.StdElementAvailability:
                    return variable.IsAvailable;
                case enumSDKStdAttributeObserver.StdElementList:
                    List<System.Xml.Linq.XElement> items = variable.Items;
                    object[,] rows = new object[items.Count, 3];
                    for (int i = 0; i < items.Count; i++)
                    {
                        rows[i, 0] = (ulong)items[i].Attribute("Value");
                        rows[i, 1] = (string)items[i].Attribute("Label");
                        rows[i, 2] = (string)items[i].Attribute("Help");
                    }
                    return rows;
                default:
                    string value = Driver.GetValue(variable.Name, eOnOfflineIdx.eIndexOnline);
                    switch (variable["Type"])
                    {
                        case "ENUMERATED":
                        case "UNSIGNED":
                            return uint.Parse(value, CultureInfo.InvariantCulture);
                        case "FLOAT":
                            return double.Parse(value, CultureInfo.InvariantCulture);
                        default:
                            return value;
                    }
            }
        }

        private readonly DDInformationOf _Information;
        private readonly Dictionary<string, ISDKInteractionMessageReceiver> _Receivers = new Dictionary<string, ISDKInteractionMessageReceiver>();

        #region Objects and observers

        private sealed class ObjectId : ISDKDDObjectID
        {
            public ObjectId(DeviceObject deviceObject) { Object = deviceObject; }
            public readonly DeviceObject Object;
        }

        private sealed class ObjectObserver : ISDKObjectObserver
        {
            public ObjectObserver(DDSDKManager manager, DeviceObject deviceObject)
            {
                _Manager = manager;
                _Object = deviceObject;
            }

            public ISDKObserver GetStdAttributeObserver(enumSDKStdAttributeObserver idStdAttributeObserver)
            {
                return new AttributeObserver(_Manager, _Object, idStdAttributeObserver);
            }

            private readonly DDSDKManager _Manager;
            private readonly DeviceObject _Object;
        }

        /// <summary>
        /// Calls each enabled callback back when enabled and whenever the object's value changes.
        /// </summary>
        private sealed class AttributeObserver : ISDKObserver
        {
            public AttributeObserver(DDSDKManager manager, DeviceObject deviceObject, enumSDKStdAttributeObserver attribute)
            {
                _Manager = manager;
                _Object = deviceObject;
                _Attribute = attribute;
                manager.Driver.ValueChanged += name =>
                {
                    if (name == _Object.Name)
                        foreach (int handle in _Enabled.ToList())
                            Notify(handle);
                };
            }

            public int Attach(int observerId, ISDKObserverCallback callback)
            {
                _Callbacks[++_LastHandle] = new KeyValuePair<int, ISDKObserverCallback>(observerId, callback);
                return _LastHandle;
            }

            public void Enable(int handle)
            {
                _Enabled.Add(handle);
                Notify(handle);
            }

            public void Disable(int handle)
            {
                _Enabled.Remove(handle);
            }

            public void Detach(int handle)
            {
                _Enabled.Remove(handle);
                _Callbacks.Remove(handle);
            }

            private void Notify(int handle)
            {
                KeyValuePair<int, ISDKObserverCallback> callback = _Callbacks[handle];
                callback.Value.Update(callback.Key, _Manager.ValueOf(_Object, _Attribute));
            }

            private readonly DDSDKManager _Manager;
            private readonly DeviceObject _Object;
            private readonly enumSDKStdAttributeObserver _Attribute;
            private readonly Dictionary<int, KeyValuePair<int, ISDKObserverCallback>> _Callbacks = new Dictionary<int, KeyValuePair<int, ISDKObserverCallback>>();
            private readonly HashSet<int> _Enabled = new HashSet<int>();
            private int _LastHandle;
        }

        /// <summary>
        /// The device description's identity; its data path is the DTM's data folder.
        /// </summary>
        private sealed class DDInformationOf : ISDKDDInformation
        {
            public DDInformationOf(SimulatedDevice device)
            {
                _Device = device;
            }

            public int ManufacturerID { get { return _Device.ManufacturerId; } }
            public int DeviceID { get { return _Device.DeviceType; } }
            public int DeviceVersion { get { return _Device.DeviceRevision; } }
            public string DDLVersion { get { return _Device.DDRevision.ToString("X2"); } }
            public string DataPath { get { return CWBaseDTM.InstallationDataPath; } }
            public string LanguageIdentifier { get { return "en-US"; } }
            public string CompilationTime { get { return _Device.Date.ToString("s", CultureInfo.InvariantCulture); } }

            private readonly SimulatedDevice _Device;
        }

        #endregion
    }
}
