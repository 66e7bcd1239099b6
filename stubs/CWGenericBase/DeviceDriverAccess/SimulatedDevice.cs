// Stand-in for the device description behind the EDD interpreter: the simulated HART device read from one XML file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Types;

namespace DeviceDriverAccess
{
    /// <summary>
    /// The simulated device: its identity, its objects in description order, and the values the
    /// connected device holds.
    /// </summary>
    public sealed class SimulatedDevice
    {
        /// <summary>
        /// The device description file that DTMs, SDK managers and channels created without a file
        /// read: HART_DEVICE_FILE when set, else SimulatedDevice.xml beside this assembly.
        /// </summary>
        public static string FileName = Environment.GetEnvironmentVariable("HART_DEVICE_FILE") ??
            Path.Combine(Path.GetDirectoryName(typeof(SimulatedDevice).Assembly.Location), "SimulatedDevice.xml");

        private SimulatedDevice(XElement root)
        {
            Root = root;
            Objects = root.Elements().Where(e => e.Name.LocalName != "DeviceValues").Select(e => new DeviceObject(e)).ToList();
            DeviceValues = root.Elements("DeviceValues").Elements("Value")
                .ToDictionary(e => (string)e.Attribute("Name"), e => (string)e.Attribute("Value"));
        }

        public static SimulatedDevice Load(string fileName)
        {
            return new SimulatedDevice(XDocument.Load(fileName).Root);
        }

        public readonly XElement Root;
        public readonly List<DeviceObject> Objects;
        public readonly Dictionary<string, string> DeviceValues;

        public string Name { get { return (string)Root.Attribute("Name"); } }
        public string Vendor { get { return (string)Root.Attribute("Vendor"); } }
        public string Version { get { return (string)Root.Attribute("Version"); } }
        public string Classification { get { return (string)Root.Attribute("Classification"); } }
        public DateTime Date { get { return DateTime.Parse((string)Root.Attribute("Date"), CultureInfo.InvariantCulture); } }
        public int ManufacturerId { get { return (int)Root.Attribute("ManufacturerId"); } }
        public int DeviceType { get { return (int)Root.Attribute("DeviceType"); } }
        public int DeviceRevision { get { return (int)Root.Attribute("DeviceRevision"); } }
        public int HartRevision { get { return (int)Root.Attribute("HartRevision"); } }
        public int DDRevision { get { return (int)Root.Attribute("DDRevision"); } }

        /// <summary>
        /// The object with this name, or null.
        /// </summary>
        public DeviceObject Find(string name)
        {
            return Objects.FirstOrDefault(o => o.Name == name);
        }

        internal static eTLOKind KindOf(string element)
        {
            switch (element)
            {
                case "Variable": return eTLOKind.ekParameter;
                case "Menu": return eTLOKind.ekMenu;
                case "Method": return eTLOKind.ekMethod;
                case "Collection": return eTLOKind.ekGroup;
                default: return eTLOKind.ekUndefined;
            }
        }
    }

    /// <summary>
    /// One top level object of the description: a variable, menu, method or collection, or an
    /// object the interpreter has no kind for (graph, waveform, axis, edit display, static text).
    /// </summary>
    public sealed class DeviceObject
    {
        internal DeviceObject(XElement element)
        {
            Element = element;
        }

        public readonly XElement Element;

        public eTLOKind Kind { get { return SimulatedDevice.KindOf(Element.Name.LocalName); } }
        public string Name { get { return this["Name"]; } }
        public string Label { get { return this["Label"]; } }
        public string Help { get { return this["Help"]; } }
        public string Unit { get { return this["Unit"]; } }

        /// <summary>
        /// An attribute of the object, empty where the description leaves it out.
        /// </summary>
        public string this[string attribute]
        {
            get { return (string)Element.Attribute(attribute) ?? string.Empty; }
        }

        /// <summary>
        /// Validity and availability default to true.
        /// </summary>
        public bool IsAvailable { get { return this["Availability"] != "false"; } }

        /// <summary>
        /// The enumeration entries of a variable, the items of anything else.
        /// </summary>
        public List<XElement> Items
        {
            get { return Element.Elements(Kind == eTLOKind.ekParameter ? "Enum" : "Item").ToList(); }
        }
    }
}
