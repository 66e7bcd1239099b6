using System;
using System.IO;
using System.Xml.Linq;
using CWGenericBase;
using DDFDTFrameWork;
using DeviceDriverAccess;
using Xunit;
using XPComponent.DDSDK1Manager;
using ZenbeFen.Communication.Hart;

namespace HartDtm.Tests.Dtm
{
    /// <summary>
    /// Points the DTM at another device description or data folder for the life of a test and
    /// puts the shipped ones back afterwards.
    /// </summary>
    internal sealed class DtmSetup : IDisposable
    {
        private readonly string _DeviceFile = SimulatedDevice.FileName;
        private readonly string _DataPath = CWBaseDTM.InstallationDataPath;

        public readonly string Folder = Path.Combine(Path.GetTempPath(), "HartDtmTests", Guid.NewGuid().ToString("N"));

        public DtmSetup()
        {
            Directory.CreateDirectory(Folder);
        }

        /// <summary>
        /// A DTM connected to the device as the frame connects it once the DTM's licence is checked:
        /// the DTM's communication validates the device over a channel to the device file.
        /// </summary>
        public static DDFDTFrameWorkMain ConnectedDtm()
        {
            DDFDTFrameWorkMain dtm = new DDFDTFrameWorkMain();
            dtm.CommModule.CommunicationReference = new HartChannel(SimulatedDevice.FileName);
            Assert.True(dtm.CommModule.Connect());
            return dtm;
        }

        public static DDSDKManager SdkManagerOf(CWBaseDTM dtm)
        {
            return (DDSDKManager)dtm.Components.GetComponent("SDKManager");
        }

        /// <summary>
        /// Uses a copy of the simulated device, changed by the given action.
        /// </summary>
        public string UseDevice(Action<XElement> change)
        {
            XDocument device = XDocument.Load(_DeviceFile);
            change(device.Root);
            string file = Path.Combine(Folder, Guid.NewGuid().ToString("N") + ".xml");
            device.Save(file);
            SimulatedDevice.FileName = file;
            return file;
        }

        /// <summary>
        /// Uses an empty data folder of its own, with the given files in it.
        /// </summary>
        public string UseDataPath(params string[] fileAndContent)
        {
            string dataPath = Path.Combine(Folder, "Data");
            Directory.CreateDirectory(dataPath);
            for (int i = 0; i < fileAndContent.Length; i += 2)
            {
                string file = Path.Combine(dataPath, fileAndContent[i]);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, fileAndContent[i + 1]);
            }
            CWBaseDTM.InstallationDataPath = dataPath;
            return dataPath;
        }

        public void Dispose()
        {
            SimulatedDevice.FileName = _DeviceFile;
            CWBaseDTM.InstallationDataPath = _DataPath;
            Directory.Delete(Folder, true);
        }
    }
}
