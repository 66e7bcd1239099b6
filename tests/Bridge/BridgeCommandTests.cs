/*
 * Checks the commands that the bridge's EDD command factory builds for writing, executing,
 * refreshing and leaving menus, variables, methods and edit displays. BridgeSetup.Run gives back
 * null when a command succeeds, or the Exception it finished with. Every test gets its own
 * BridgeSetup, because xUnit creates a new instance of the class for each fact, so event handlers
 * added to the SDK manager or the GUI never carry over between tests. The shared static Root is
 * the parent of the test objects. Each write or method call is checked by reading the driver's
 * online values back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SDKTYPELIBLib;
using Types;
using Xunit;
using DDFDTFrameWork;
using ZenbeFen.GenericUI.Commands;
using ZenbeFen.GenericUI.EddDataTypes;
using ZenbeFen.GenericUI.EddEntities;
using ZenbeFen.GenericUI.Presentation.DxControls;
using ZenbeFen.GenericUI.Presentation.Messages;

namespace HartDtm.Tests.Bridge
{
    /// <summary>
    /// The commands the GUI runs through the bridge's command factory.
    /// </summary>
    public class BridgeCommandTests
    {
        /// <summary>
        /// A new instance per test, since xUnit builds the class again for every fact.
        /// </summary>
        private readonly BridgeSetup _Setup = new BridgeSetup();
        /// <summary>
        /// Static and shared by all tests. With a null parent it is the top of every parent chain
        /// built below.
        /// </summary>
        private static readonly EddMenu Root = new EddMenu("root_menu", null, "Device", "WINDOW", EddAccessType.eatONLINE);

        /// <summary>
        /// Read from the bridge on each use, so all commands in a test come from the bridge of this
        /// test's setup.
        /// </summary>
        private IEddCommandFactory Commands
        {
            get { return _Setup.Bridge.EddCommandFactory; }
        }

        /// <summary>
        /// Executes the menu and answers the init string and modality of the module it opened in.
        /// </summary>
        private string Open(IEddMenu menu, DisplayMode? displayMode = null)
        {
            // Stays null if no module opens, so a missing module shows up as a failed comparison
            // in the calling test.
            string opened = null;
            // The handler is never removed, and a test may call Open twice. Each call captures its
            // own opened, so an earlier handler that fires again only writes to a variable nobody
            // reads any more.
            _Setup.SdkManager.ModuleOpened += (module, data) =>
            {
                Assert.Equal("gui", data.ParentModuleId);
                // A modal module gives, for example, "...RootMenuStyle=DIALOG modal", which is the
                // form the tests compare against.
                opened = data.InitString + (data.IsModal ? " modal" : string.Empty);
            };
            // Without a display mode the one-argument overload runs, so the menu's own style
            // decides. The command must finish without error, and the assertions rely on the
            // handler having run by the time Run returns.
            Assert.Null(BridgeSetup.Run(displayMode == null ? Commands.CreateExecuteCommand(menu) : Commands.CreateExecuteCommand(menu, displayMode.Value)));
            return opened;
        }

        [Fact]
        public void AWrittenValueReachesTheDevice()
        {
            EddMenu setup = new EddMenu("setup", Root, "Setup", "GROUP", EddAccessType.eatONLINE);

            // The double 2.0 written to damping reads back from the driver's online index as the
            // text "2".
            Assert.Null(BridgeSetup.Run(Commands.CreateWriteCommand(new EddVariable("damping", setup), 2.0)));
            Assert.Equal("2", _Setup.SdkManager.Driver.GetValue("damping", eOnOfflineIdx.eIndexOnline));
            // A variable named after the setup menu is refused, and Run gives back an error.
            Assert.NotNull(BridgeSetup.Run(Commands.CreateWriteCommand(new EddVariable("setup", Root), 2.0)));
        }

        [Fact]
        public void AValueTheVariablesTypeOrEnumerationDoesNotTakeIsRefused()
        {
            // A string that is no number is refused, and the message names the variable by its
            // label Damping.
            Assert.Equal("Damping does not take the value abc.", BridgeSetup.Run(Commands.CreateWriteCommand(new EddVariable("damping", Root), "abc")).Message);
            Assert.NotNull(BridgeSetup.Run(Commands.CreateWriteCommand(new EddVariable("__DDC_ADDONS.0.__DDC__HOSTLOCALE", Root), -5)));
            // 9 is refused for pressure_unit while 12 is accepted below, so the check covers the
            // enumeration's values and not just the type.
            Assert.NotNull(BridgeSetup.Run(Commands.CreateWriteCommand(new EddVariable("pressure_unit", Root), 9)));
            // damping still reads 1 after the refused write, so a refused value leaves the
            // driver's data as it was.
            Assert.Equal("1", _Setup.SdkManager.Driver.GetValue("damping", eOnOfflineIdx.eIndexOnline));
            Assert.Null(BridgeSetup.Run(Commands.CreateWriteCommand(new EddVariable("pressure_unit", Root), 12)));
            Assert.Equal("12", _Setup.SdkManager.Driver.GetValue("pressure_unit", eOnOfflineIdx.eIndexOnline));
        }

        [Fact]
        public void AMenuOpensInANewModuleAsWindowOrAsDialog()
        {
            // The init string carries the root menu name, the access type taken from
            // EddAccessType, the standard layout, an empty toolbar menu and the style. A GROUP
            // menu opens as a non-modal WINDOW.
            Assert.Equal("RootMenu=setup|AcessType=ONLINE|GuiLayout=Standard|ToolbarMenu=|RootMenuStyle=WINDOW",
                Open(new EddMenu("setup", Root, "Setup", "GROUP", EddAccessType.eatONLINE)));
            // The lowercase style "dialog" still gives DIALOG and a modal module, so the style is
            // matched without regard to case. OFFLINE comes from eatOFFLINE.
            Assert.Equal("RootMenu=diag_service|AcessType=OFFLINE|GuiLayout=Standard|ToolbarMenu=|RootMenuStyle=DIALOG modal",
                Open(new EddMenu("diag_service", Root, "Diagnosis", "dialog", EddAccessType.eatOFFLINE)));
        }

        [Fact]
        public void ADisplayModeOverridesTheMenusStyle()
        {
            // NonModal turns a DIALOG menu into a WINDOW module, and Modal below turns a WINDOW
            // menu into a modal DIALOG.
            Assert.EndsWith("RootMenuStyle=WINDOW", Open(new EddMenu("diag_service", Root, "Diagnosis", "DIALOG", EddAccessType.eatONLINE), DisplayMode.NonModal));
            Assert.EndsWith("RootMenuStyle=DIALOG modal", Open(new EddMenu("setup", Root, "Setup", "WINDOW", EddAccessType.eatONLINE), DisplayMode.Modal));
        }

        [Fact]
        public void AMethodRunsOnlyFromAMenu()
        {
            List<string> executed = new List<string>();
            // Records every method the SDK manager runs. Only the first execute below may add to
            // it.
            _Setup.SdkManager.MethodExecuted += executed.Add;

            Assert.Null(BridgeSetup.Run(Commands.CreateExecuteCommand(new EddMethod("loop_test", Root))));
            // pressure reads 12 in the online data after loop_test, which shows the method ran on
            // the device.
            Assert.Equal("12", _Setup.SdkManager.Driver.GetValue("pressure", eOnOfflineIdx.eIndexOnline));
            // The same method with no parent menu is refused, and the executed list shows it never
            // reached the SDK manager.
            Assert.NotNull(BridgeSetup.Run(Commands.CreateExecuteCommand(new EddMethod("loop_test", null))));
            Assert.Equal(new[] { "loop_test" }, executed);
        }

        [Fact]
        public void AnObjectTheDeviceLacksFinishesTheCommandWithItsError()
        {
            // A menu name the device does not have still finishes the command, with the SDK object
            // lookup's error as its result.
            Exception error = BridgeSetup.Run(Commands.CreateExecuteCommand(new EddMenu("no_such_menu", Root, "None", "WINDOW", EddAccessType.eatONLINE)));

            Assert.Equal("Failed to get SDK object ID for: EddMenu no_such_menu.", error.Message);
            // Refreshing Root finishes with an error, and its message is pinned here.
            Assert.Equal("Unable perform IEddRefreshCommand command. Not properly implemented.", BridgeSetup.Run(Commands.CreateRefreshCommand(Root)).Message);
        }

        [Fact]
        public void LeavingEndsMenusVariablesAndMethods()
        {
            EddEditDisplay edit = new EddEditDisplay("range_edit", Root);

            // Leaving succeeds for a menu, a variable under a menu, a variable under an edit
            // display, the edit display itself and a method.
            Assert.Null(BridgeSetup.Run(Commands.CreateLeaveCommand(Root)));
            Assert.Null(BridgeSetup.Run(Commands.CreateLeaveCommand(new EddVariable("damping", Root))));
            Assert.Null(BridgeSetup.Run(Commands.CreateLeaveCommand(new EddVariable("upper_range_value", edit))));
            Assert.Null(BridgeSetup.Run(Commands.CreateLeaveCommand(edit)));
            Assert.Null(BridgeSetup.Run(Commands.CreateLeaveCommand(new EddMethod("loop_test", Root))));
            // A variable with no parent is the one case here that fails.
            Assert.NotNull(BridgeSetup.Run(Commands.CreateLeaveCommand(new EddVariable("damping", null))));
        }

        [Fact]
        public void AnEditDisplayShowsItsFormUntilTheFormCloses()
        {
            List<object> messages = new List<object>();
            _Setup.Gui.MessageReceived += messages.Add;
            bool finished = false;
            var command = Commands.CreateExecuteCommand(new EddEditDisplay("range_edit", Root));
            // finished turns true only when the command finishes without an error.
            command.Finished += (sender, e) => finished = e.Error == null;

            // Execute is called directly instead of through Run, so the test can look at the state
            // while the command is still open.
            command.Execute();
            // Single: executing the edit display sends exactly one message to the GUI, the
            // embedded-form request. Its form is the concrete EddEditDisplayForm.
            EddEditDisplayForm form = (EddEditDisplayForm)((GuiDtmShowEmbeddedFormMessage)messages.Single()).Form;
            Assert.Equal("Edit range", form.Text);
            // Sending the form does not finish the command.
            Assert.False(finished);
            // Shown non-modally first, so Close also disposes the form as Windows Forms does.
            // Closing it is what finishes the command.
            form.Show();
            form.Close();
            Assert.True(finished && form.IsDisposed);
        }
    }
}
