/*
 * Opens the DTM's GUI functions the way a frame does: ask the DTM for the container ProgID of a
 * function id, create the container through ComFactory, open it on the DTM and take its module as
 * a CEddUserInterface. SdkManager exposes the driver and its events, so tests can see the values
 * written and the methods run. Controls are found by name, and protected handlers such as
 * OnKeyDown are invoked by reflection to act as user input without a message loop. Tests that edit
 * the device description do so inside a DtmSetup scope, before the first Open.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using CoDIA.Infrastructure.Factories;
using CWGenericBase;
using DDFDTFrameWork;
using DevExpress.XtraEditors;
using HartDtm.Tests.Dtm;
using SDKModule.NE107Control;
using SDKTYPELIBLib;
using Types;
using Xunit;
using XPComponent.DDSDK1Manager;
using ZenbeFen.GenericUI.EddDataTypes;
using ZenbeFen.GenericUI.Presentation.DxControls;
using ZenbeFen.GenericUI.Presentation.Messages;

namespace HartDtm.Tests.Gui
{
    /// <summary>
    /// The DTM's GUI functions opened as the frame opens them, in the container the DTM names, on a
    /// connected DTM.
    /// </summary>
    public class GuiFunctionTests
    {
        private DDFDTFrameWorkMain _Dtm;

        /// <summary>
        /// The DTM, connected to the device file in use when a test first asks for it.
        /// </summary>
        private DDFDTFrameWorkMain Dtm
        {
            // xUnit builds a new instance for each test, so each test connects its own DTM,
            // lazily, after any device edits it makes.
            get { return _Dtm ?? (_Dtm = DtmSetup.ConnectedDtm()); }
        }

        private DDSDKManager SdkManager
        {
            get { return DtmSetup.SdkManagerOf(Dtm); }
        }

        private CEddUserInterface Open(int functionId)
        {
            // The container type comes from the DTM, not from the test, and the module is cast, so
            // a function whose module is not a CEddUserInterface throws here.
            CWGuiContainer container = (CWGuiContainer)ComFactory.CreateByProgId(Dtm.GetActiveXProgId(string.Empty, functionId));
            container.Open(Dtm, functionId);
            return (CEddUserInterface)container.Module;
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants and takes the first match of the requested type; First
            // throws when there is none, which fails the test.
            return parent.Controls.Find(name, true).OfType<T>().First();
        }

        private static void Raise(Control control, string method, object e)
        {
            // Looks up a non-public instance method that takes exactly the argument's runtime
            // type, for example OnKeyDown(KeyEventArgs), and calls it directly; if no such
            // overload exists, the lookup gives null and Invoke throws.
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(control, new[] { e });
        }

        [Fact]
        public void EachGuiFunctionOpensItsRootMenu()
        {
            // Ids 2 and 4 open root_menu, 6 process_variables, 9 diag_service and 1003
            // status_display, and id 4 opens with offline access. The Values comparison relies on
            // the dictionary keeping insertion order.
            Dictionary<int, string> menus = new[] { 2, 4, 6, 9, 1003 }.ToDictionary(id => id, id => Open(id).Menu.EntityName);

            Assert.Equal(new[] { "root_menu", "root_menu", "process_variables", "diag_service", "status_display" }, menus.Values);
            Assert.Equal(EddAccessType.eatOFFLINE, Open(4).Menu.Access);
            // Closing a container reports OK and disposes its module.
            CWGuiContainer container = (CWGuiContainer)ComFactory.CreateByProgId(Dtm.GetActiveXProgId(string.Empty, 2));
            container.Open(Dtm, 2);
            Assert.Equal(enumSDKQueryDisconnectResult.enumSDKQS_OK, container.Close());
            Assert.True(((Control)container.Module).IsDisposed);
        }

        [Fact]
        public void AValueEditedInTheWindowIsWrittenToTheDeviceAndOneItsVariableDoesNotTakeIsRefused()
        {
            TextBox damping = Find<TextBox>(Open(2), "damping_value");
            ComboBox unit = Find<ComboBox>(Open(6), "pressure_unit_value");

            // On Enter, a value the variable refuses is reverted to the current value 1, and an
            // accepted value is written to the online dataset.
            damping.Text = "abc";
            Raise(damping, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Assert.Equal("1", damping.Text);
            damping.Text = "3";
            Raise(damping, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Assert.Equal("3", SdkManager.Driver.GetValue("damping", eOnOfflineIdx.eIndexOnline));

            // The combo lists enumeration labels, and committing kPa writes its value 12. A status
            // display opened afterwards shows the NE107 text.
            Assert.Equal(new[] { "bar", "kPa" }, unit.Items.Cast<IEddEnumItem>().Select(item => item.Label));
            Assert.Equal("bar", unit.Text);
            unit.SelectedIndex = 1;
            Raise(unit, "OnSelectionChangeCommitted", System.EventArgs.Empty);
            Assert.Equal("12", SdkManager.Driver.GetValue("pressure_unit", eOnOfflineIdx.eIndexOnline));
            Assert.Equal("Maintenance required", Find<Control>(Open(1003), "ne107_indicator_value").Text);
        }

        [Fact]
        public void ASubMenuAndAMethodRunFromTheirButtonsTheMethodIsLeftAndTheSubMenusWindowDisconnectsItsModule()
        {
            List<CEddUserInterface> opened = new List<CEddUserInterface>();
            List<string> executed = new List<string>();
            SdkManager.ModuleOpened += (module, data) => opened.Add((CEddUserInterface)module);
            SdkManager.MethodExecuted += executed.Add;
            SdkManager.ObjectLeft += executed.Add;

            // The submenu opens through ModuleOpened. Running loop_test reports its name through
            // MethodExecuted and again through ObjectLeft, and leaves pressure at 12 online.
            // Closing the submenu's form disposes its DtmBridge.
            Find<Button>(Open(2), "diag_service").PerformClick();
            Find<Button>(opened.Single(), "loop_test").PerformClick();

            Assert.Equal("diag_service", opened.Single().Menu.EntityName);
            Assert.Equal(new[] { "loop_test", "loop_test" }, executed);
            Assert.Equal("12", SdkManager.Driver.GetValue("pressure", eOnOfflineIdx.eIndexOnline));
            opened.Single().FindForm().Close();
            Assert.True(opened.Single().DtmBridge.IsDisposed);
        }

        [Fact]
        public void TheEditDisplayFormWritesThroughTheEditDisplayAndClosingItLeavesTheEditDisplay()
        {
            List<string> left = new List<string>();
            SdkManager.ObjectLeft += left.Add;
            CEddUserInterface gui = Open(2);
            Form form = null;
            // The edit display's form arrives only as a message, so the handler has to be attached
            // before the button is clicked.
            gui.MessageReceived += message => form = (Form)((GuiDtmShowEmbeddedFormMessage)message).Form;

            Find<Button>(gui, "range_edit").PerformClick();
            TextBox upper = Find<TextBox>(form, "upper_range_value_value");
            upper.Text = "16";
            Raise(upper, "OnKeyDown", new KeyEventArgs(Keys.Enter));

            Assert.Equal("Edit range", form.Text);
            Assert.Equal(new[] { "upper_range_value", "lower_range_value" }, form.Controls.Cast<Control>().Reverse().Select(row => row.Name));
            Assert.Equal("16", SdkManager.Driver.GetValue("upper_range_value", eOnOfflineIdx.eIndexOnline));
            // Only closing the form raises ObjectLeft, once, for range_edit; writing the value
            // does not.
            form.Close();
            Assert.Equal(new[] { "range_edit" }, left);
        }

        [Fact]
        public void HiddenItemsAreLeftOutSeparatorsDrawnAndGraphsShowTheKeyPointsOfTheirWaveforms()
        {
            using (DtmSetup setup = new DtmSetup())
            {
                // damping's menu item gets the HIDDEN qualifier, so no control named damping is
                // built. The setup group holds exactly one Fixed3D panel 2 pixels high as its
                // separator, and the trend graph's text ends with its point count and key points.
                setup.UseDevice(device => device.Descendants("Item").Single(i => (string)i.Attribute("Name") == "damping").SetAttributeValue("Qualifiers", "HIDDEN"));
                CEddUserInterface gui = Open(4);

                Assert.Empty(gui.Controls.Find("damping", true));
                Assert.Single(Find<Control>(gui, "setup").Controls[0].Controls.OfType<Panel>(), line => line.BorderStyle == BorderStyle.Fixed3D && line.Height == 2);
                Assert.EndsWith("Pressure vwsXYY, 3 points, key points X = 1, Y = 2.6", Find<Control>(Open(6), "pressure_trend").Controls[0].Text);
            }
        }

        [Fact]
        public void ADeviceInTouchModeGetsTheTouchSkinAndTouchTabs()
        {
            using (DtmSetup setup = new DtmSetup())
            {
                // A __DDC_TouchModeEnabled variable with value 1 is inserted at the start of the
                // device description, and the tab control then uses touch mode and the
                // CaramelTouch skin.
                setup.UseDevice(device => device.AddFirst(new XElement("Variable", new XAttribute("Name", "__DDC_TouchModeEnabled"), new XAttribute("Type", "UNSIGNED"), new XAttribute("Value", "1"))));
                EddMenuTabControl tabs = Find<EddMenuTabControl>(Open(4), "root_menu");

                Assert.True(tabs.TouchModeEnabled && tabs.AppearancePage.Header.Options.UseFont);
                Assert.Equal("CaramelTouch", tabs.LookAndFeel.SkinName);
            }
        }

        [Fact]
        public void TheHostedNE107ModuleShowsTheStatusInAGroupCaptionedWithItsMenuAndItsClickNavigatesTheGui()
        {
            CEddUserInterface gui = Open(2);
            // The path runs through the plugin host control, the NE107ControlMain inside it, that
            // control's first child, and the single LabelControl there. The group caption comes
            // from the ne107_status menu, and clicking the indicator moves the GUI to
            // diag_service.
            LabelControl indicator = Find<Control>(gui, "ne107_status_plugin").Controls.OfType<NE107ControlMain>().Single().Controls[0].Controls.OfType<LabelControl>().Single();

            Assert.Equal("Device status", Find<Control>(gui, "ne107_status").Text);
            Assert.Equal("     Maintenance required", indicator.Text);
            Raise(indicator, "OnClick", System.EventArgs.Empty);
            Assert.Equal("diag_service", gui.Menu.EntityName);
        }
    }
}
