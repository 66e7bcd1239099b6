/*
 * Checks how a configured DTM's resource manager answers the frame's text queries, and how
 * TextExport writes a browsed menu to a file. Each test builds a fresh DDFDTFrameWorkMain.
 * ConfiguredResource calls Configure before it takes the resource manager, and the test that skips
 * Configure shows which texts are still available without the device driver. The menu and export
 * tests run inside a DtmSetup scope, so device edits made through UseDevice, and the export
 * folder, last only for that test. Export and Rows turn the frame-facing results into plain
 * strings, so the assertions can compare whole sequences.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CWGenericBase;
using DDFDTFrameWork;
using Xunit;
using ZenbeFen.BaseDefinitions;

namespace HartDtm.Tests.Dtm
{
    /// <summary>
    /// CHostResource and TextExport as the frame reaches them through a configured DTM.
    /// </summary>
    public class HostResourceTests
    {
        /// <summary>
        /// Configure has to run before ResourceManager is read; without it, device object names
        /// such as pressure give null, as the second test shows.
        /// </summary>
        private static ICompResource ConfiguredResource()
        {
            DDFDTFrameWorkMain dtm = new DDFDTFrameWorkMain();
            dtm.Configure();
            return dtm.Resource.ResourceManager;
        }

        [Fact]
        public void LabelsComeFromTheDictionaryForDtmTextsAndFromTheDeviceOtherwise()
        {
            ICompResource resource = ConfiguredResource();

            // The first four lookups use DTM text keys under GLOBAL, __DTMFunctions and __Common,
            // asked with either dataset; the later ones name device objects such as pressure and
            // setup.
            Assert.Equal("Online license", resource.GetResourceLabel("GLOBAL", "__ONLINE_LICENSE_STATUS_LABEL", DATASET.DATASET_OFFLINE));
            Assert.Equal("The DTM is not licensed.", resource.GetResourceLabel("GLOBAL", "LabelInstantiationNotLicensedMsg", DATASET.DATASET_OFFLINE));
            Assert.Equal("Diagnosis", resource.GetResourceLabel("__DTMFunctions", "LabelFunctionDiagnosis", DATASET.DATASET_ONLINE));
            Assert.Equal("Printing ...", resource.GetResourceLabel("__Common", "LabelProgressBarPrintMessage", DATASET.DATASET_ONLINE));
            Assert.Equal("Pressure", resource.GetResourceLabel("GLOBAL", "pressure", DATASET.DATASET_ONLINE));
            Assert.Equal("Setup", resource.GetResourceLabel("__DTMFunctions", "setup", DATASET.DATASET_OFFLINE));
            // An empty group still resolves a device object, and an unknown name gives null
            // instead of throwing.
            Assert.Equal("Loop test", resource.GetResourceLabel(string.Empty, "loop_test", DATASET.DATASET_OFFLINE));
            Assert.Null(resource.GetResourceLabel(string.Empty, "no_such_object", DATASET.DATASET_OFFLINE));
        }

        [Fact]
        public void WithoutTheDeviceDriverOnlyDtmTextsAreKnown()
        {
            // Without Configure, the DTM text for the About function still resolves, while the
            // device variable pressure is unknown.
            ICompResource resource = new DDFDTFrameWorkMain().Resource.ResourceManager;

            Assert.Equal("About", resource.GetResourceLabel("__DTMFunctions", "LabelFunctionAboutDefault", DATASET.DATASET_OFFLINE));
            Assert.Null(resource.GetResourceLabel(string.Empty, "pressure", DATASET.DATASET_OFFLINE));
        }

        [Fact]
        public void DescriptionsAndEnumerationLabelsComeFromTheDevice()
        {
            ICompResource resource = ConfiguredResource();

            Assert.Equal("Primary variable: the measured pressure.", resource.GetResourceDescription(string.Empty, "pressure", DATASET.DATASET_ONLINE));
            Assert.Equal("Range and damping.", resource.GetResourceDescription(string.Empty, "setup", DATASET.DATASET_ONLINE));
            // pressure_unit has an enumeration entry for 12 but none for 13; a variable without an
            // enumeration (pressure) and a menu (setup) also give null.
            Assert.Equal("kPa", resource.GetResourceEnumItem(string.Empty, "pressure_unit", 12, DATASET.DATASET_OFFLINE));
            Assert.Null(resource.GetResourceEnumItem(string.Empty, "pressure_unit", 13, DATASET.DATASET_OFFLINE));
            Assert.Null(resource.GetResourceEnumItem(string.Empty, "pressure", 0, DATASET.DATASET_OFFLINE));
            Assert.Null(resource.GetResourceEnumItem(string.Empty, "setup", 0, DATASET.DATASET_OFFLINE));
        }

        [Fact]
        public void MenuElementsListTheReadableItemsWithTheirKinds()
        {
            using (DtmSetup setup = new DtmSetup())
            {
                // The descriptor variable is set to Availability=false in the device description
                // before the DTM is configured, so every listing below is taken with it
                // unavailable.
                setup.UseDevice(device => device.Elements("Variable").Single(v => (string)v.Attribute("Name") == "descriptor").SetAttributeValue("Availability", "false"));
                ICompResource resource = ConfiguredResource();

                // Each row is a name and its kind (MENU, VAR or MET). A variable such as pressure
                // lists no elements, and the CommunicationMenu group reaches the DTM's own bus
                // address and tag items.
                Assert.Equal(new[] { "ne107_status MENU", "identification MENU", "process_variables MENU", "setup MENU", "diag_service MENU" }, Rows(resource.GetMenuElements(string.Empty, "root_menu", DATASET.DATASET_ONLINE)));
                Assert.Equal(new[] { "tag VAR" }, Rows(resource.GetMenuElements(string.Empty, "identification", DATASET.DATASET_ONLINE)));
                Assert.Equal(new[] { "loop_test MET" }, Rows(resource.GetMenuElements(string.Empty, "diag_service", DATASET.DATASET_ONLINE)));
                Assert.Empty(Rows(resource.GetMenuElements(string.Empty, "pressure", DATASET.DATASET_ONLINE)));
                Assert.Equal(new[] { "__DDC__BUS_ADDRESS VAR", "__DDC__TAG VAR" }, Rows(resource.GetMenuElements("CommunicationMenu", "__DDC_ADDONS.0.DDC_MENU_TOP", DATASET.DATASET_ONLINE)));
            }
        }

        [Fact]
        public void TheTextExportWritesEachMenuAndVariableWithItsEnumerationLabelAndReportsProgress()
        {
            using (DtmSetup setup = new DtmSetup())
            {
                // The progress handler is attached before Configure; the expected list holds only
                // export entries, which shows that configuring reports no progress.
                DDFDTFrameWorkMain dtm = DtmSetup.ConnectedDtm();
                List<string> progress = new List<string>();
                dtm.Events.Progress += (text, percent, visible) => progress.Add(text + " " + percent + " " + visible);
                dtm.Configure();
                string file = Path.Combine(setup.Folder, "export.txt");

                // Online, the export prints the section header, then each variable as label, value
                // and unit, with the unit shown by its enumeration label; the last line of two
                // spaces is part of the file.
                Assert.Equal(new[] { "--- Process variables---", "Pressure: 2.5 bar", "Pressure unit: bar ", "  " }, Export(dtm, file, DATASET.DATASET_ONLINE));
                // Progress goes 0 then 100 while visible, then hides at 100 with False.
                Assert.Equal(new[] { "Export ... 0 True", "Export ... 100 True", "Export ... 100 False" }, progress);
                ((DeviceDriverAccess.DeviceDriver)dtm.DeviceDriver).SetValue("pressure_unit", Types.eOnOfflineIdx.eIndexOffline, "9");
                // After pressure_unit is set to 9 in the offline dataset, the offline export shows
                // pressure as 0 and prints the unit as the raw 9 instead of a label.
                Assert.Equal(new[] { "--- Process variables---", "Pressure: 0 bar", "Pressure unit: 9 ", "  " }, Export(dtm, file, DATASET.DATASET_OFFLINE));
            }
        }

        /// <summary>
        /// The file is read back only after Release. The second call's exact lines show that each
        /// export rewrites the file instead of appending to it.
        /// </summary>
        private static string[] Export(DDFDTFrameWorkMain dtm, string file, DATASET dataset)
        {
            TextExport export = new TextExport(file, dtm);
            dtm.BrowseModule(export, "process_variables", dataset);
            export.Release();
            return File.ReadAllLines(file);
        }

        /// <summary>
        /// GetMenuElements returns a rows-by-columns array: column 0 is the name, column 1 the
        /// kind, and column 2 must repeat column 0, which each row checks. For example, the row
        /// {"tag","VAR","tag"} becomes "tag VAR". The check runs lazily, as the caller enumerates.
        /// </summary>
        private static IEnumerable<string> Rows(string[,] elements)
        {
            for (int i = 0; i < elements.GetLength(0); i++)
            {
                Assert.Equal(elements[i, 0], elements[i, 2]);
                yield return elements[i, 0] + " " + elements[i, 1];
            }
        }
    }
}
