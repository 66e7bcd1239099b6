// Stand-in for the SDK manager of the DTM: serves the simulated device to the DTM's modules.
using DeviceDriverAccess;
using SDKTYPELIBLib;

namespace XPComponent.DDSDK1Manager
{
    public class DDSDKManager : ISDKManager
    {
        public DDSDKManager()
        {
            _Information = new DDInformationOf(SimulatedDevice.Load(SimulatedDevice.FileName));
        }

        public object DtmImportExportManager { get; set; }

        public int MaxReconnectCount { get; set; }

        public ISDKDDInformation DDInformation
        {
            get { return _Information; }
        }

        private readonly DDInformationOf _Information;

        /// <summary>
        /// The device description's identity.
        /// </summary>
        private sealed class DDInformationOf : ISDKDDInformation
        {
            public DDInformationOf(SimulatedDevice device)
            {
                _Device = device;
            }

            public int DeviceVersion
            {
                get { return _Device.DeviceRevision; }
            }

            private readonly SimulatedDevice _Device;
        }
    }
}
