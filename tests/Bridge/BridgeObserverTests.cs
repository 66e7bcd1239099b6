/*
 * Checks the observers the GUI gets from the bridge against the simulated device behind a
 * BridgeSetup. Each test asks the bridge's observer manager for one observer type on a named
 * entity, enables it and compares its Value. Menu items are flattened to strings first. Numeric
 * and range values are read again after the test writes to the device driver. Enumerations,
 * waveforms, labels and help texts are compared as fixed data. Every test builds its own
 * BridgeSetup, so a value written in one test never reaches another.
 */
using System.Linq;
using Types;
using Xunit;
using ZenbeFen.GenericUI.Data.EddDataTypes;
using ZenbeFen.GenericUI.EddDataTypes;
using ZenbeFen.GenericUI.EddEntities;
using ZenbeFen.GenericUI.Observers;

namespace HartDtm.Tests.Bridge
{
    /// <summary>
    /// The observers the GUI asks the bridge for, over the simulated device.
    /// </summary>
    public class BridgeObserverTests
    {
        /// <summary>
        /// Looks up the observer for interface T on an entity with no parent. Enabled is switched
        /// on before the observer is returned, so every caller reads an active observer.
        /// </summary>
        private static IEddObserver Observe<T>(BridgeSetup setup, string entityName)
        {
            IEddObserver observer = (IEddObserver)setup.Bridge.ObserverManager.GetObserver(typeof(T), new EddEntity(entityName, null));
            observer.Enabled = true;
            return observer;
        }

        /// <summary>
        /// Flattens a menu's items into strings so a whole menu can be compared in one assertion.
        /// An entity item becomes "name type qualifiers", a static text becomes "text " plus its
        /// text, and any other item, such as a separator, becomes its type name. Example: the
        /// pressure variable in process_variables reads "pressure Variable Read".
        /// </summary>
        private static string[] Items(BridgeSetup setup, string menu)
        {
            return ((IEddMenuItem[])Observe<IEddMenuItemsObserver>(setup, menu).Value).Select(item =>
                item is EddEntityMenuItem ? ((EddEntityMenuItem)item).EntityRef.EntityName + " " + ((EddEntityMenuItem)item).EntityRef.EntityType + " " + ((EddEntityMenuItem)item).Qualifiers :
                item is EddStaticTextMenuItem ? "text " + ((EddStaticTextMenuItem)item).Text : item.GetType().Name).ToArray();
        }

        [Fact]
        public void MenuItemsCarryTheirKindsQualifiersAndStaticTexts()
        {
            BridgeSetup setup = new BridgeSetup();

            // root_menu lists only submenus, all without qualifiers, in this order.
            Assert.Equal(new[] { "ne107_status Menu None", "identification Menu None", "process_variables Menu None", "setup Menu None", "diag_service Menu None" }, Items(setup, "root_menu"));
            Assert.Equal(new[] { "pressure Variable Read", "pressure_unit Variable None", "pressure_trend Graph None" }, Items(setup, "process_variables"));
            // The setup menu mixes kinds: a static text comes first, then a separator that shows
            // up by its type name, three variables and a reference.
            Assert.Equal(new[] { "text The range maps the pressure onto 4 to 20 mA.", "EddSeparatorMenuItem", "upper_range_value Variable None", "lower_range_value Variable None", "damping Variable None", "range_edit Reference None" }, Items(setup, "setup"));
            Assert.Equal(new[] { "loop_test Method None" }, Items(setup, "diag_service"));
        }

        [Fact]
        public void MethodsAreLeftOutWhereTheFrameAllowsNoDialogs()
        {
            // With privateDialogs off, diag_service loses loop_test, its only item, so the menu
            // comes back empty.
            Assert.Empty(Items(new BridgeSetup(privateDialogs: false), "diag_service"));
        }

        [Fact]
        public void NumericValuesFollowTheDevice()
        {
            BridgeSetup setup = new BridgeSetup();
            IEddObserver damping = Observe<IEddNumericValueObserver>(setup, "damping");
            int changes = 0;
            damping.ValueChanged += delegate { changes++; };

            // The simulated device's online damping starts at 1.0.
            Assert.Equal(1.0, damping.Value);
            setup.SdkManager.Driver.SetValue("damping", eOnOfflineIdx.eIndexOnline, "2.5");
            Assert.Equal(2.5, damping.Value);
            // Writing the same value a second time raises no ValueChanged, so two identical writes
            // count only one change.
            setup.SdkManager.Driver.SetValue("damping", eOnOfflineIdx.eIndexOnline, "2.5");
            Assert.Equal(1, changes);
            // A setup opened with AcessType=Offline reads the offline data, where damping is 0.5
            // rather than the online 1.0.
            Assert.Equal(0.5, Observe<IEddNumericValueObserver>(new BridgeSetup("AcessType=Offline"), "damping").Value);
            // The host locale add-on variable is also served through a numeric observer, and its
            // value is a double.
            Assert.IsType<double>(Observe<IEddNumericValueObserver>(setup, "__DDC_ADDONS.0.__DDC__HOSTLOCALE").Value);
        }

        [Fact]
        public void AnEnumerationGivesItsEntries()
        {
            BridgeSetup setup = new BridgeSetup();

            // Each entry carries its value, name and description. A variable that is not an
            // enumeration, such as damping, gives an empty array rather than null.
            Assert.Equal(new[] { new EddEnumItem(7UL, "bar", "Bar"), new EddEnumItem(12UL, "kPa", "Kilopascal") }, (IEddEnumItem[])Observe<IEddEnumItemsObserver>(setup, "pressure_unit").Value);
            Assert.Empty((IEddEnumItem[])Observe<IEddEnumItemsObserver>(setup, "damping").Value);
        }

        [Fact]
        public void AnAxisRangeFollowsTheVariableItsMaximumRefersTo()
        {
            BridgeSetup setup = new BridgeSetup();
            IEddObserver range = Observe<IEddAxisRangeObserver>(setup, "pressure_trend");

            // The trend's range starts at 0 to 10. After upper_range_value is written as 16, the
            // same observer reports 0 to 16, so the maximum follows that variable.
            Assert.Equal(new EddRangeInterval(0.0, 10.0), range.Value);
            setup.SdkManager.Driver.SetValue("upper_range_value", eOnOfflineIdx.eIndexOnline, "16");
            Assert.Equal(new EddRangeInterval(0.0, 16.0), range.Value);
        }

        [Fact]
        public void WaveformsGiveTheirTypeAndPoints()
        {
            BridgeSetup setup = new BridgeSetup();

            // pressure_wave is an XYY waveform. Its data observer gives all three points, while
            // its key points observer gives only the point at x = 1.
            Assert.Equal(EddWaveFormType.vwsXYY, Observe<IEddWaveFormTypeObserver>(setup, "pressure_wave").Value);
            Assert.Equal(new[] { new EddWaveFormPoint(0, 2.5), new EddWaveFormPoint(1, 2.6), new EddWaveFormPoint(2, 2.4) },
                (IEddWaveFormPoint[])Observe<IEddWaveFormDataObserver>(setup, "pressure_wave").Value);
            Assert.Equal(new[] { new EddWaveFormPoint(1, 2.6) }, (IEddWaveFormPoint[])Observe<IEddWaveFormKeyPointsObserver>(setup, "pressure_wave").Value);
        }

        [Fact]
        public void LabelsAndHelpAreTexts()
        {
            BridgeSetup setup = new BridgeSetup();

            Assert.Equal("Pressure trend", Observe<IEddLabelObserver>(setup, "pressure_trend").Value);
            Assert.Equal("Time constant of the output filter.", Observe<IEddHelpObserver>(setup, "damping").Value);
            // A plain value observer on the tag yields the device's string.
            Assert.Equal("PT-100-A", Observe<IEddValueObserver>(setup, "tag").Value);
        }
    }
}
