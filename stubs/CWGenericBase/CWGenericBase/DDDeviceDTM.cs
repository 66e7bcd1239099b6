// Stand-in for the iDTM base of DTMs driven by a device description: the EDD interpreter and the module browse.
using DeviceDriverAccess;
using Types;
using ZenbeFen.BaseDefinitions;

namespace CWGenericBase
{
    public abstract class DDDeviceDTM : CWBaseDTM
    {
        /// <summary>
        /// The EDD interpreter reaches the device while the DTM's communication is connected.
        /// </summary>
        protected DDDeviceDTM()
        {
            _DeviceDriver = new DeviceDriver(Device, () => CommModule != null && CommModule.IsConnected);
        }

        public IDeviceDriver DeviceDriver
        {
            get { return _DeviceDriver; }
        }

        /// <summary>
        /// The device type folders sit in the DTM's data folder.
        /// </summary>
        public static string GetDeviceTypePath(string dtmDataPath, CWBaseDTM dtm)
        {
            return dtmDataPath;
        }

        /// <summary>
        /// The frame's browse of the module: walks the root menus through the DTM's resources and
        /// reports each menu, variable and method found; an enumerated variable's value is given
        /// as the label the DTM's resources have for it, else as it is.
        /// </summary>
        public void BrowseModule(IBrowseModuleEvents events, string rootMenu, DATASET dataset)
        {
            ICompResource resource = Resource.ResourceManager;
            string[] rootMenus = resource.GetRootMenus(rootMenu, dataset);

            events.BeginBrowsing();
            events.FoundRootMenus(rootMenus);
            foreach (string menu in rootMenus)
            {
                BrowseMenu(events, resource, menu, 0, dataset);
            }
            events.EndBrowsing();
        }

        private void BrowseMenu(IBrowseModuleEvents events, ICompResource resource, string menu, int level, DATASET dataset)
        {
            string menuLabel = resource.GetResourceLabel(string.Empty, menu, dataset);
            string[,] elements = resource.GetMenuElements(string.Empty, menu, dataset);

            events.EnterMenu(menu, menuLabel, level);
            for (int i = 0; i < elements.GetLength(0); i++)
            {
                string name = elements[i, 0];
                string label = resource.GetResourceLabel(string.Empty, name, dataset);
                string description = resource.GetResourceDescription(string.Empty, name, dataset);
                switch (elements[i, 1])
                {
                    case "MENU":
                        BrowseMenu(events, resource, name, level + 1, dataset);
                        break;
                    case "VAR":
                        eOnOfflineIdx dataSet = dataset == DATASET.DATASET_OFFLINE ? eOnOfflineIdx.eIndexOffline : eOnOfflineIdx.eIndexOnline;
                        DeviceObject variable = Device.Find(name);
                        string value = _DeviceDriver.GetValue(name, dataSet);
                        uint code;
                        string enumLabel = variable["Type"] == "ENUMERATED" && uint.TryParse(value, out code) ? resource.GetResourceEnumItem(string.Empty, name, code, dataset) : null;
                        events.FoundVariable(name, label, description, enumLabel ?? value, variable.Unit);
                        break;
                    case "MET":
                        events.FoundMethod(name, label, description);
                        break;
                }
            }
            events.ExitMenu(menu, menuLabel, level);
        }

        private readonly DeviceDriver _DeviceDriver;
    }

    /// <summary>
    /// Base of DTMs that keep no online data set.
    /// </summary>
    public abstract class DDDeviceDTMWithoutOnlineDataDTM : CWBaseDTM
    {
        public IDeviceDriver DeviceDriver { get; protected set; }
    }
}
