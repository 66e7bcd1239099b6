// Stand-in for the SDK manager of the DTM: serves the simulated device to the DTM's modules.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CoDIA.Infrastructure.Factories;
using CWGenericBase;
using DeviceDriverAccess;
using SDKTYPELIBLib;
using Types;

namespace XPComponent.DDSDK1Manager
{
    /// <summary>
    /// Gives the modules object ids and attribute observers over the device's values and the
    /// offline data, processes their menus, methods and variables, shows their error messages to
    /// the user and passes messages between the modules registered with it.
    /// </summary>
    public class DDSDKManager : ISDKManager, ISDKUserInteraction, ISDKInteractionMessageMediator, ISDKDDProcessing
    {
        /// <summary>
        /// The EDD interpreter whose values the observers report: the DTM's own, handed on when the
        /// DTM adds the manager to its components.
        /// </summary>
        public DeviceDriver Driver { get; internal set; }

        public object DtmImportExportManager { get; set; }

        public int MaxReconnectCount { get; set; }

        /// <summary>
        /// The user role the frame sets on the DTM; maintenance (2) until it sets one.
        /// </summary>
        public int UserRole { get; set; } = 2;

        public ISDKDDInformation DDInformation
        {
            get { return new DDInformationOf(Driver.Device); }
        }

        /// <summary>
        /// Raised with the module id and the text of each error message shown to the user.
        /// </summary>
        public event Action<string, string> ErrorMessageShown;

        /// <summary>
        /// Raised when executing a menu opened it in a module of its own.
        /// </summary>
        public event Action<ISDKModule, ISDKMenuModuleInvokeData> ModuleOpened;

        /// <summary>
        /// Raised with a method's name when it has run.
        /// </summary>
        public event Action<string> MethodExecuted;

        /// <summary>
        /// Raised with the name of each menu, edit display or object of theirs that is left.
        /// </summary>
        public event Action<string> ObjectLeft;

        public ISDKDDObjectID GetObjectID(enumSDKAccessType access, string objectName)
        {
            DeviceObject deviceObject = Driver.Device.Find(objectName);
            return deviceObject == null ? null : new ObjectId(deviceObject, access);
        }

        public ISDKObjectObserver GetObjectObserver(ISDKDDObjectID objectId)
        {
            return new ObjectObserver(this, (ObjectId)objectId);
        }

        /// <summary>
        /// Whether the frame lets modules open dialogs of their own.
        /// </summary>
        public bool PrivateDialogsEnabled { get; set; } = true;

        public bool PrivateDialogEnabled()
        {
            return PrivateDialogsEnabled;
        }

        #region DD processing

        /// <summary>
        /// A menu with invoke data opens in a new module created by its ProgId; a method runs,
        /// writing the values it assigns into the device, and fails while the device is not
        /// connected; a variable takes the parameter as its value.
        /// </summary>
        public void ExecuteMenuObject(ISDKDDObjectID parentMenuId, ISDKDDObjectID objectId, object parameter, ISDKAsyncStatus status)
        {
            ObjectId target = (ObjectId)objectId;
            ISDKMenuModuleInvokeData invokeData = parameter as ISDKMenuModuleInvokeData;
            if (target.Object.Kind == eTLOKind.ekMenu && invokeData != null)
            {
                ISDKModule module = (ISDKModule)ComFactory.CreateByProgId(invokeData.ProgId);
                module.Initialize(invokeData.ParentModuleId + "/" + target.Object.Name, 0, invokeData.InitString, this);
                ModuleOpened?.Invoke(module, invokeData);
            }
            else if (target.Object.Kind == eTLOKind.ekMethod)
            {
                foreach (string assignment in target.Object["Assign"].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] pair = assignment.Split('=');
                    if (!Driver.SetValue(pair[0].Trim(), eOnOfflineIdx.eIndexOnline, pair[1].Trim()))
                    {
                        Fail(status, target.Object.Name + " cannot run: the device is not connected.");
                        return;
                    }
                }
                MethodExecuted?.Invoke(target.Object.Name);
            }
            else if (!Write(target, parameter, status))
            {
                return;
            }
            status.Status = enumSDKAsyncStatus.Success;
        }

        public void ExecuteEditDisplayObject(ISDKDDObjectID parentEditDisplayId, ISDKDDObjectID objectId, object parameter, ISDKAsyncStatus status)
        {
            if (Write((ObjectId)objectId, parameter, status))
                status.Status = enumSDKAsyncStatus.Success;
        }

        public void ExitMenu(ISDKDDObjectID menuId, ISDKAsyncStatus status)
        {
            Leave(menuId, status);
        }

        public void ExitMenuObject(ISDKDDObjectID parentMenuId, ISDKDDObjectID objectId, ISDKAsyncStatus status)
        {
            Leave(objectId, status);
        }

        public void ExitEditDisplay(ISDKDDObjectID editDisplayId, ISDKAsyncStatus status)
        {
            Leave(editDisplayId, status);
        }

        public void ExitEditDisplayObject(ISDKDDObjectID parentEditDisplayId, ISDKDDObjectID objectId, ISDKAsyncStatus status)
        {
            Leave(objectId, status);
        }

        private void Leave(ISDKDDObjectID objectId, ISDKAsyncStatus status)
        {
            ObjectLeft?.Invoke(((ObjectId)objectId).Object.Name);
            status.Status = enumSDKAsyncStatus.Success;
        }

        /// <summary>
        /// Writes a variable's value into the data its object id reaches; anything else fails, as
        /// do a value that the variable's type or enumeration does not take and a write into the
        /// device while it is not connected.
        /// </summary>
        private bool Write(ObjectId target, object value, ISDKAsyncStatus status)
        {
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            if (target.Object.Kind != eTLOKind.ekParameter || value == null)
                return Fail(status, target.Object.Name + " cannot be executed with " + (value ?? "nothing") + ".");
            if (!Takes(target.Object, text))
                return Fail(status, target.Object.Label + " does not take the value " + text + ".");
            if (!Driver.SetValue(target.Object.Name, target.DataSet, text))
                return Fail(status, target.Object.Name + " cannot be written: the device is not connected.");
            return true;
        }

        /// <summary>
        /// Whether the variable's type takes the text as a value: a FLOAT a number, an UNSIGNED a
        /// whole number from 0 on, an ENUMERATED the value of one of its entries, any other type
        /// any text.
        /// </summary>
        private static bool Takes(DeviceObject variable, string text)
        {
            double number;
            uint code;
            switch (variable["Type"])
            {
                case "FLOAT":
                    return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
                case "UNSIGNED":
                    return uint.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out code);
                case "ENUMERATED":
                    return uint.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out code) && variable.Items.Any(item => (uint)item.Attribute("Value") == code);
                default:
                    return true;
            }
        }

        private static bool Fail(ISDKAsyncStatus status, string errorInformation)
        {
            status.ErrorInformation = errorInformation;
            status.Status = enumSDKAsyncStatus.Failed;
            return false;
        }

        #endregion

        public void ErrorMessage(string moduleId, string message)
        {
            System.Diagnostics.Trace.WriteLine(moduleId + ": " + message);
            ErrorMessageShown?.Invoke(moduleId, message);
        }

        public void RegisterReceiver(string moduleId, ISDKInteractionMessageReceiver receiver)
        {
            _Receivers[moduleId] = receiver;
        }

        public void UnregisterReceiver(string moduleId)
        {
            _Receivers.Remove(moduleId);
        }

        public bool Deliver(ISDKInteractionMessage message)
        {
            ISDKInteractionMessageReceiver receiver;
            return message.ReceiverModuleId != null && _Receivers.TryGetValue(message.ReceiverModuleId, out receiver) && receiver.ReceiveMessage(message);
        }

        /// <summary>
        /// An attribute's value as the modules read it: validity and availability as bool, an
        /// integer value as UInt32, another value as double or text, null for a value the data
        /// does not hold (a device value while the device is not connected), the enumeration list
        /// as rows of value (UInt64), label and help, the menu items as rows of name, qualifiers
        /// and item type, waveform points as rows of x and y, an axis bound as a number or as a
        /// reference to the variable that holds it.
        /// </summary>
        internal object ValueOf(ObjectId objectId, enumSDKStdAttributeObserver attribute)
        {
            DeviceObject deviceObject = objectId.Object;
            List<System.Xml.Linq.XElement> items = deviceObject.Items;
            switch (attribute)
            {
                case enumSDKStdAttributeObserver.StdElementValidity:
                    return deviceObject["Validity"] != "false";
                case enumSDKStdAttributeObserver.StdElementAvailability:
                    return deviceObject.IsAvailable;
                case enumSDKStdAttributeObserver.LABEL_IND:
                    return deviceObject.Label;
                case enumSDKStdAttributeObserver.HELP_IND:
                    return deviceObject.Help;
                case enumSDKStdAttributeObserver.STYLE_IND:
                    return deviceObject["Style"];
                case enumSDKStdAttributeObserver.StdElementList:
                    return Rows(items.Count, 3, (i, column) => column == 0 ? (object)(ulong)items[i].Attribute("Value") : (string)items[i].Attribute(column == 1 ? "Label" : "Help"));
                case enumSDKStdAttributeObserver.NTV_DD_MENU_ITEMS_IND:
                    return Rows(items.Count, 3, (i, column) => column == 0 ? (string)items[i].Attribute("Name") :
                        column == 1 ? (object)(int)Qualifiers((string)items[i].Attribute("Qualifiers")) : (int)ItemType(items[i]));
                case enumSDKStdAttributeObserver.vsoSTDVarWaveLineDataObserver:
                    return Points(deviceObject["Points"]);
                case enumSDKStdAttributeObserver.vsoSTDVarWaveLineKeyPointObserver:
                    return Points(deviceObject["KeyPoints"]);
                case enumSDKStdAttributeObserver.vsoSTDVarWaveLineType:
                    return (int)Enum.Parse(typeof(enumSDKDDWaveFormType), "vtWaveType" + deviceObject["LineType"], true);
                case enumSDKStdAttributeObserver.MIN_VALUE_IND:
                case enumSDKStdAttributeObserver.MAX_VALUE_IND:
                    string bound = deviceObject[attribute == enumSDKStdAttributeObserver.MIN_VALUE_IND ? "Min" : "Max"];
                    double number;
                    return double.TryParse(bound, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (object)number : new ObjectReference(bound);
                default:
                    string value = Driver.GetValue(deviceObject.Name, objectId.DataSet);
                    if (value == null)
                        return null;
                    switch (deviceObject["Type"])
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

        private static object[,] Rows(int count, int columns, Func<int, int, object> cell)
        {
            object[,] rows = new object[count, columns];
            for (int i = 0; i < count; i++)
                for (int column = 0; column < columns; column++)
                    rows[i, column] = cell(i, column);
            return rows;
        }

        /// <summary>
        /// Points written as "x y" pairs separated by ';'.
        /// </summary>
        private static double[,] Points(string points)
        {
            string[] pairs = points.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            double[,] rows = new double[pairs.Length, 2];
            for (int i = 0; i < pairs.Length; i++)
            {
                string[] xy = pairs[i].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                rows[i, 0] = double.Parse(xy[0], CultureInfo.InvariantCulture);
                rows[i, 1] = double.Parse(xy[1], CultureInfo.InvariantCulture);
            }
            return rows;
        }

        /// <summary>
        /// Qualifiers written as the words after MENU_ITEM_Q_, separated by blanks.
        /// </summary>
        private static enumSDKDDMenuItemQualifiers Qualifiers(string qualifiers)
        {
            enumSDKDDMenuItemQualifiers result = enumSDKDDMenuItemQualifiers.MENU_ITEM_Q_UNDEFINED;
            foreach (string word in (qualifiers ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                result |= (enumSDKDDMenuItemQualifiers)Enum.Parse(typeof(enumSDKDDMenuItemQualifiers), "MENU_ITEM_Q_" + word);
            return result;
        }

        /// <summary>
        /// The item's Type (COLUMN_BREAK, ROW_BREAK, SEPARATOR or STATIC_TEXT), else the kind of the
        /// object it names; an edit display is a reference.
        /// </summary>
        private enumSDKDDMenuItemType ItemType(System.Xml.Linq.XElement item)
        {
            string type = (string)item.Attribute("Type");
            if (type != null)
                return (enumSDKDDMenuItemType)Enum.Parse(typeof(enumSDKDDMenuItemType), type == "STATIC_TEXT" ? "MENU_ITEM_STATIC_TEXT_REF" : "MENU_ITEM_" + type);
            DeviceObject target = Driver.Device.Find((string)item.Attribute("Name"));
            switch (target == null ? string.Empty : target.Element.Name.LocalName)
            {
                case "Menu": return enumSDKDDMenuItemType.MENU_ITEM_MENU_REF;
                case "Method": return enumSDKDDMenuItemType.MENU_ITEM_METHOD_REF;
                case "Graph": return enumSDKDDMenuItemType.MENU_ITEM_PLOTTER_REF;
                case "EditDisplay": return enumSDKDDMenuItemType.MENU_ITEM_REF_REF;
                default: return enumSDKDDMenuItemType.MENU_ITEM_VAR_REF;
            }
        }

        private readonly Dictionary<string, ISDKInteractionMessageReceiver> _Receivers = new Dictionary<string, ISDKInteractionMessageReceiver>();

        #region Objects and observers

        internal sealed class ObjectId : ISDKDDObjectID
        {
            public ObjectId(DeviceObject deviceObject, enumSDKAccessType access)
            {
                Object = deviceObject;
                DataSet = access == enumSDKAccessType.SDKAccessTypeOffline ? eOnOfflineIdx.eIndexOffline : eOnOfflineIdx.eIndexOnline;
            }

            public readonly DeviceObject Object;
            public readonly eOnOfflineIdx DataSet;
        }

        private sealed class ObjectReference : ISDKDDObjectReference
        {
            public ObjectReference(string name) { Name = name; }
            public enumSDKDDObjectType Type { get { return enumSDKDDObjectType.DD_OBJECT_TYPE_VAR; } }
            public string Name { get; private set; }
        }

        private sealed class ObjectObserver : ISDKObjectObserver
        {
            public ObjectObserver(DDSDKManager manager, ObjectId objectId)
            {
                _Manager = manager;
                _ObjectId = objectId;
            }

            public ISDKObserver GetStdAttributeObserver(enumSDKStdAttributeObserver idStdAttributeObserver)
            {
                return new AttributeObserver(_Manager, _ObjectId, idStdAttributeObserver);
            }

            /// <summary>
            /// Attributes served by other components are not simulated.
            /// </summary>
            public ISDKObserver GetAttributeObserver(string strProgID)
            {
                return null;
            }

            private readonly DDSDKManager _Manager;
            private readonly ObjectId _ObjectId;
        }

        /// <summary>
        /// Calls each enabled callback back when enabled and whenever the object's value changes.
        /// </summary>
        private sealed class AttributeObserver : ISDKObserver
        {
            public AttributeObserver(DDSDKManager manager, ObjectId objectId, enumSDKStdAttributeObserver attribute)
            {
                _Manager = manager;
                _ObjectId = objectId;
                _Attribute = attribute;
                manager.Driver.ValueChanged += name =>
                {
                    if (name == _ObjectId.Object.Name)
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
                callback.Value.Update(callback.Key, _Manager.ValueOf(_ObjectId, _Attribute));
            }

            private readonly DDSDKManager _Manager;
            private readonly ObjectId _ObjectId;
            private readonly enumSDKStdAttributeObserver _Attribute;
            private readonly Dictionary<int, KeyValuePair<int, ISDKObserverCallback>> _Callbacks = new Dictionary<int, KeyValuePair<int, ISDKObserverCallback>>();
            private readonly HashSet<int> _Enabled = new HashSet<int>();
            private int _LastHandle;
        }

        /// <summary>
        /// The device description's identity; its data path is the DTM's data folder.
        /// </summary>
        private sealed class DDInformationOf : ISDKDDInformation3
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
            public string DtmDescription { get { return _Device.Name; } }
            public string Manufacturer { get { return _Device.Vendor; } }

            private readonly SimulatedDevice _Device;
        }

        #endregion
    }
}
