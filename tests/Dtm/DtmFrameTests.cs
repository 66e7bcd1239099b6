/*
 * Drives a new, unlicensed DTM through the calls a frame makes: information, parameters,
 * functions, GUI prog ids, configuration, documentation, connection and registration. Tests that
 * set a registry release timeout or LC_ALL undo the change in finally blocks. Tests that need
 * device data use DtmSetup.ConnectedDtm, which connects the DTM as the frame does once the licence
 * is checked. The documentation request runs as an asynchronous job, so Document waits for the job
 * manager's JobEnded event before returning the ended job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using CWGenericBase;
using DDFDTFrameWork;
using DeviceDriverAccess;
using HartDtm.Tests.Bridge;
using Microsoft.Win32;
using Types;
using Xunit;
using ZenbeFen.BaseDefinitions;
using ZenbeFen.GenericUI.EddDataTypes;
using ZenbeFen.GenericUI.EddEntities;
using ZenbeFen.GenericUI.Observers;
using ZenbeFen.JobManager;

namespace HartDtm.Tests.Dtm
{
    /// <summary>
    /// DDFDTFrameWorkMain as a frame drives it, unlicensed as every DTM here is; a test that needs
    /// the device connects it as the frame does once the licence is checked.
    /// </summary>
    public class DtmFrameTests
    {
        /// <summary>
        /// Registry path under the local machine hive. The device driver's sub device type is
        /// appended to it to form the key that holds the release timeout.
        /// </summary>
        private const string ReleaseTimeoutKey = @"SOFTWARE\DDConverter\FDT\DDFDTFrameWork.DTMHART_LANNEREX_001\";

        [Fact]
        public void InformationComesFromTheConfigurationAndTheCatalogNamesTheMissingLicence()
        {
            DDFDTFrameWorkMain dtm = new DDFDTFrameWorkMain();
            InformationInfo info = dtm.GetInformation();
            string name, vendor, information;

            // Name, version, date and vendor come from the configuration that ships with the DTM.
            // The catalog entry names the DTM in a not-licensed message and repeats that text as
            // its information.
            Assert.Equal("DTM-HART", info.Name);
            Assert.Equal("1.0.29510.5", info.Version);
            Assert.Equal(new DateTime(2024, 6, 3), info.Date);
            Assert.Equal("Fabrikam Devices", info.Vendor);
            Assert.Equal(BUSCATEGORIES.BUS_HART, info.DeviceTypes.Single().BusCategories.Single().Key);
            Assert.True(dtm.GetCatalogEntry(out name, out vendor, out information));
            Assert.Equal("The Fabrikam Devices DTM-HART is not licensed", name);
            Assert.Equal(name, information);
            Assert.Equal("Fabrikam Devices", vendor);
        }

        [Fact]
        public void ParametersDescribeTheDeviceType()
        {
            ParameterInfo parameters = new DDFDTFrameWorkMain().GetParameters();

            // The parameters carry the device name and the ids 96 and 24770 that the validation
            // tests expect, with both online and offline access.
            Assert.Equal("PT-100", parameters.DeviceName);
            Assert.Equal(96, parameters.ManufacturerId);
            Assert.Equal(24770, parameters.DeviceTypeId);
            Assert.Equal("Pressure", parameters.ClassificationId);
            Assert.Equal(DTMACCESS.ONLINE | DTMACCESS.OFFLINE, parameters.Access);
            Assert.Equal(COMMTYPE.CommREMOTE, parameters.BusCategories.Single().Value);
        }

        [Fact]
        public void FunctionsOpenTheRootMenusOfTheDeviceDescription()
        {
            FunctionInfo functions = new DDFDTFrameWorkMain().GetFunctions();

            // Six functions, none hidden for the unchanged description. Function 20002 carries a
            // title, and functions 2, 4 and 6 open root_menu online, root_menu offline and
            // process_variables.
            Assert.Equal(new[] { 20002, 2, 4, 6, 9, 1003 }, functions.Entries.Select(e => e.Id));
            Assert.DoesNotContain(functions.Entries, e => e.Status == STATUS.STANDARD_FUNCTION_INVISIBLE);
            Assert.Equal("Title=DTM-HART", functions.GetFunctionEntry(20002).InitString);
            Assert.Equal("RootMenu=root_menu", functions.GetFunctionEntry(2).InitString);
            Assert.Equal("RootMenu=root_menu|OnlineDataSet=false|AcessType=Offline|AccessType=Offline", functions.GetFunctionEntry(4).InitString);
            Assert.Equal("RootMenu=process_variables", functions.GetFunctionEntry(6).InitString);
            Assert.Equal("DTM.HART.SDKMODULE.EDDUI.LANNEREX_001", functions.GetFunctionEntry(2).ProgId);
        }

        [Fact]
        public void FunctionsPreferTheHart7MenusAndHideWhatTheDescriptionLacks()
        {
            using (DtmSetup setup = new DtmSetup())
            {
                // The device description is cut down to a single menu, renamed to
                // device_root_menu.
                setup.UseDevice(device =>
                {
                    device.Elements("Menu").Single(m => (string)m.Attribute("Name") == "root_menu").SetAttributeValue("Name", "device_root_menu");
                    device.Elements("Menu").Where(m => (string)m.Attribute("Name") != "device_root_menu").Remove();
                });
                FunctionInfo functions = new DDFDTFrameWorkMain().GetFunctions();

                // The online function opens the renamed menu, while the offline one still names
                // root_menu. Functions 4, 6, 9 and 1003, whose menus are now missing, are made
                // invisible.
                Assert.Equal("RootMenu=device_root_menu", functions.GetFunctionEntry(2).InitString);
                Assert.Equal(STATUS.STANDARD_FUNCTION_AVAILABLE, functions.GetFunctionEntry(2).Status);
                Assert.Equal("RootMenu=root_menu|OnlineDataSet=false|AcessType=Offline|AccessType=Offline", functions.GetFunctionEntry(4).InitString);
                foreach (int id in new[] { 4, 6, 9, 1003 })
                {
                    Assert.Equal(STATUS.STANDARD_FUNCTION_INVISIBLE, functions.GetFunctionEntry(id).Status);
                }
            }
        }

        [Fact]
        public void TheAboutBoxOpensInTheSimpleContainerAndEveryOtherFunctionInTheCustomerOne()
        {
            DDFDTFrameWorkMain dtm = new DDFDTFrameWorkMain();

            // The about box, function 20002, uses the simple container. Every other function, such
            // as 2 and 9, uses the customer container.
            Assert.Equal("CWGC7SIMPLE.CWGC7SimpleCtrl.1", dtm.GetActiveXProgId(string.Empty, 20002));
            Assert.Equal("B932E95E-6DD2-40E5-954B-52334E79E75F", dtm.GetActiveXGuid(string.Empty, 20002));
            Assert.Equal("CWGUICONTAINER.iDTMGUIContainer", dtm.GetActiveXProgId(string.Empty, 2));
            Assert.Equal("2C64BCAE-AC10-4f0f-B5BA-719A7AC93ABF", dtm.GetActiveXGuid(string.Empty, 9));
            Assert.Equal("DTM.HART.SDKMODULE.EDDUI.LANNEREX_001", dtm.GetGuiModuleHostProgID());
        }

        /// <summary>
        /// Configures a DTM while the registry holds the given release timeout for its device type.
        /// </summary>
        private static DDFDTFrameWorkMain ConfigureWithReleaseTimeout(string timeout)
        {
            // The key is built from the new DTM's sub device type before Configure reads it. It is
            // deleted afterwards even if Configure throws.
            DDFDTFrameWorkMain dtm = new DDFDTFrameWorkMain();
            string key = ReleaseTimeoutKey + dtm.DeviceDriver.SubDeviceType;
            using (RegistryKey regKey = Registry.LocalMachine.CreateSubKey(key))
            {
                regKey.SetValue("TIMEOUTTOFORCESHUTDOWN", timeout);
            }
            try
            {
                dtm.Configure();
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(key);
            }
            return dtm;
        }

        [Fact]
        public void ConfigurationWritesTheHostLocaleAndReadsTheReleaseTimeout()
        {
            // LC_ALL is saved here and restored in finally, so later tests run with the original
            // locale.
            string locale = Environment.GetEnvironmentVariable("LC_ALL");
            try
            {
                Environment.SetEnvironmentVariable("LC_ALL", "ja_JP.UTF-8");
                DDFDTFrameWorkMain dtm = ConfigureWithReleaseTimeout("4500");

                // ja_JP.UTF-8 is written to the offline data as host locale 1041, and the timeout
                // text "4500" is read as the integer 4500.
                Assert.Equal("1041", ((DeviceDriver)dtm.DeviceDriver).GetValue("__DDC_ADDONS.0.__DDC__HOSTLOCALE", eOnOfflineIdx.eIndexOffline));
                Assert.Equal(4500, dtm.Configuration.ReleaseTimeOut);

                Environment.SetEnvironmentVariable("LC_ALL", "en_US.UTF-8");
                // Switching to en_US.UTF-8 and configuring a new DTM gives host locale 1033.
                Assert.Equal("1033", ((DeviceDriver)ConfigureWithReleaseTimeout("4500").DeviceDriver).GetValue("__DDC_ADDONS.0.__DDC__HOSTLOCALE", eOnOfflineIdx.eIndexOffline));
            }
            finally
            {
                Environment.SetEnvironmentVariable("LC_ALL", locale);
            }
        }

        [Fact]
        public void AReleaseTimeoutThatIsNotANumberIsTracedAndIgnored()
        {
            using (TraceCapture trace = new TraceCapture())
            {
                // A timeout that is not a number leaves the value at 0 and traces a message naming
                // the key.
                Assert.Equal(0, ConfigureWithReleaseTimeout("soon").Configuration.ReleaseTimeOut);
                Assert.Contains("invalid value in Windows Registry Key 'TimeOutToForceShutdown'", trace.Text);
            }
        }

        /// <summary>
        /// Asks the DTM for online documentation and answers the job once it has ended.
        /// </summary>
        private static clsAsyncJob Document(DDFDTFrameWorkMain dtm)
        {
            // The JobEnded handler stores the job and sets done, and the test waits up to ten
            // seconds for it.
            clsAsyncJob ended = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                dtm.JobManager.JobEnded += job => { ended = job; done.Set(); };

                Assert.True(dtm.GetDocumentation("documentation", string.Empty));
                Assert.True(done.WaitOne(10000));
            }
            Assert.Equal("JobOnlineDocumentation", ended.Name);
            return ended;
        }

        [Fact]
        public void WithoutALicenceTheDtmNeitherConnectsNorReachesTheDevice()
        {
            // Without a licence, Connect fails with one message and Upload returns false. The
            // documentation job fails with an up/download error, and the offline tag keeps PT-100.
            DDFDTFrameWorkMain dtm = new DDFDTFrameWorkMain();
            List<string> messages = new List<string>();
            dtm.Events.ErrorMessage += messages.Add;
            dtm.Configure();
            // A channel to the simulated device is set, so the failure comes from the missing
            // licence and not from a missing device.
            dtm.CommModule.CommunicationReference = new ZenbeFen.Communication.Hart.HartChannel(SimulatedDevice.FileName);

            Assert.False(dtm.Connect());
            Assert.Equal(new[] { "The DTM is not licensed." }, messages);
            Assert.False(dtm.Upload("upload"));
            clsAsyncJob documentation = Document(dtm);
            Assert.Equal(enumStatus.failed, documentation.Status);
            Assert.Equal("Up/Download failed.", documentation.ErrorText);
            Assert.Equal("PT-100", ((DeviceDriver)dtm.DeviceDriver).GetValue("tag", eOnOfflineIdx.eIndexOffline));

            // A GUI bridged to this DTM's SDK manager sees no tag value, and a write command fails
            // with a not-connected message.
            BridgeSetup gui = new BridgeSetup(sdkManager: DtmSetup.SdkManagerOf(dtm));
            IEddObserver tag = (IEddObserver)gui.Bridge.ObserverManager.GetObserver(typeof(IEddValueObserver), new EddEntity("tag", null));
            tag.Enabled = true;
            Assert.Null(tag.Value);
            EddMenu setup = new EddMenu("setup", null, "Setup", "GROUP", EddAccessType.eatONLINE);
            Assert.Equal("damping cannot be written: the device is not connected.", BridgeSetup.Run(gui.Bridge.EddCommandFactory.CreateWriteCommand(new EddVariable("damping", setup), 2.0)).Message);
            // Release still succeeds for a DTM that never connected.
            Assert.True(dtm.Release());
        }

        [Fact]
        public void OnlineDocumentationUploadsTheDeviceAndThenEnds()
        {
            DDFDTFrameWorkMain dtm = DtmSetup.ConnectedDtm();

            // Online documentation uploads first, so once the job is done the offline tag holds
            // the device's PT-100-A.
            Assert.Equal(enumStatus.done, Document(dtm).Status);
            Assert.Equal("PT-100-A", ((DeviceDriver)dtm.DeviceDriver).GetValue("tag", eOnOfflineIdx.eIndexOffline));

            // A driver whose ValueChanged throws makes the upload fail, and with it the
            // documentation job.
            DDFDTFrameWorkMain failing = DtmSetup.ConnectedDtm();
            ((DeviceDriver)failing.DeviceDriver).ValueChanged += name => { throw new InvalidOperationException(name); };
            Assert.Equal(enumStatus.failed, Document(failing).Status);
        }

        [Fact]
        public void RegisteringTellsTheFrameItsCatalogChanged()
        {
            const string catalogKey = @"SOFTWARE\NORTEZO\FMP\Service Tools\Device Catalog";
            // The catalog key is deleted first, without throwing if it is absent, so the flag read
            // below can only come from RegisterClass.
            Registry.LocalMachine.DeleteSubKeyTree(catalogKey, false);

            // After registration the catalog key holds FMPFrameUpdated set to "1".
            DDFDTFrameWorkMain.RegisterClass(@"HKEY_CLASSES_ROOT\CLSID\{F8BB4D25-143F-4124-8ED3-1121F8749472}");

            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(catalogKey))
            {
                Assert.Equal("1", regKey.GetValue("FMPFrameUpdated"));
            }
        }
    }
}
