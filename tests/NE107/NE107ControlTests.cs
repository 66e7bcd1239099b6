/*
 * Tests that drive an NE107 status module against the SDK manager of a connected DTM. Start hooks
 * the manager's error event into a shared list and can also switch the connection online. Small
 * helpers reach the module's single NE107Control and its single label, and read the control's
 * non-public classification by reflection. Tests that change the device first call UseDevice or
 * UseDataPath on a DtmSetup inside a using block, and only then call Start, so the module observes
 * the altered device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.XtraEditors;
using HartDtm.Tests.Dtm;
using SDKModule.NE107Control;
using SDKModule.NE107Control.UserControl;
using SDKTYPELIBLib;
using SDKTYPELIBLib.Extension.InterModuleCommunication;
using SDKTYPELIBLib.Extension.InterModuleCommunication.CommonMessages;
using Types;
using Xunit;
using XPComponent.DDSDK1Manager;

namespace HartDtm.Tests.NE107
{
    /// <summary>
    /// NE107ControlMain driven as its host drives it, on the SDK manager of a connected DTM.
    /// </summary>
    public class NE107ControlTests
    {
        /// <summary>
        /// Every error the SDK manager shows is stored here as "module: text". One test compares
        /// the whole list, so the number and order of errors matter there.
        /// </summary>
        private readonly List<string> _Errors = new List<string>();
        private DDSDKManager _SdkManager;

        private NE107ControlMain Start(bool online)
        {
            // The manager is taken from the connected DTM at this point, so any setup change must
            // already be in place before Start runs.
            _SdkManager = DtmSetup.SdkManagerOf(DtmSetup.ConnectedDtm());
            _SdkManager.ErrorMessageShown += (module, text) => _Errors.Add(module + ": " + text);
            NE107ControlMain module = new NE107ControlMain();
            // The id "ne107" reappears later as the prefix of collected errors and as the message
            // sender id.
            module.Initialize("ne107", 0, string.Empty, _SdkManager);
            if (online)
            {
                // Without this call the module stays offline, and the offline test expects Unknown
                // and empty text in that state.
                module.OnConnectionStatusChange("bus", enumSDKConnectionState.SDKOnline);
            }
            return module;
        }

        private static NE107Control Control(NE107ControlMain module)
        {
            // Single throws unless there is exactly one NE107Control child.
            return module.Controls.OfType<NE107Control>().Single();
        }

        private static LabelControl Indicator(NE107ControlMain module)
        {
            return Control(module).Controls.OfType<LabelControl>().Single();
        }

        private static enNE107Classification Classification(NE107ControlMain module)
        {
            // The property is non-public, so it is read by reflection. If the property is renamed,
            // GetProperty returns null and the call throws.
            return (enNE107Classification)typeof(NE107Control).GetProperty("NE107Classification", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Control(module), null);
        }

        [Fact]
        public void WhileOnlineTheDeviceStatusIsShownAndFollowsTheDevice()
        {
            NE107ControlMain module = Start(true);

            Assert.Equal(enNE107Classification.FieldDevicesOperational, Classification(module));
            Assert.Equal("     Maintenance required", Indicator(module).Text);
            Assert.Equal("The device still measures; plan its maintenance.", Indicator(module).ToolTip);

            // Values are written as strings to the online index. The assertions right after these
            // writes show that the control follows them with no further call.
            _SdkManager.Driver.SetValue("ne107_indicator", eOnOfflineIdx.eIndexOnline, "4");
            _SdkManager.Driver.SetValue("ne107_classification", eOnOfflineIdx.eIndexOnline, "13");
            Assert.Equal("     Failure", Indicator(module).Text);
            Assert.Equal(enNE107Classification.Alert, Classification(module));
            Assert.Empty(_Errors);
        }

        [Fact]
        public void NotOnlineNothingOfTheDeviceIsShown()
        {
            NE107ControlMain module = Start(false);

            Assert.Equal(enNE107Classification.Unknown, Classification(module));
            Assert.Equal(string.Empty, Indicator(module).Text);

            // Going online and then to not connected checks that device changes made after the
            // drop leave the text empty.
            module.OnConnectionStatusChange("bus", enumSDKConnectionState.SDKOnline);
            module.OnConnectionStatusChange("bus", enumSDKConnectionState.SDKNotConnected);
            _SdkManager.Driver.SetValue("ne107_indicator", eOnOfflineIdx.eIndexOnline, "4");
            Assert.Equal(string.Empty, Indicator(module).Text);
            // The module reports that it can close, and Disconnect is then called as the host
            // would call it.
            Assert.Equal(enumSDKQueryDisconnectResult.SDKQueryDisconnectCanClose, module.QueryDisconnect());
            module.Disconnect();
        }

        [Fact]
        public void AClickAsksTheHostingGuiToOpenTheJumpMenu()
        {
            NE107ControlMain module = Start(true);
            List<ISDKInteractionMessage> received = new List<ISDKInteractionMessage>();
            // Both ids are registered, so messages sent to "gui" land in the list and messages
            // sent to "ne107" reach the module.
            _SdkManager.RegisterReceiver("gui", new Receiver(received));
            _SdkManager.RegisterReceiver("ne107", module);

            // The notification is sent before the click, and the test expects the click's request
            // to reach "gui".
            Assert.True(new SDKInteractionController("gui", _SdkManager).SendMessage("ne107", new HostingGuiNotification("gui")));
            // OnClick is protected on Control, so it is invoked by reflection on the label to
            // raise Click as a user click would.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Indicator(module), new object[] { EventArgs.Empty });

            ISDKInteractionMessage message = received.Single();
            Assert.Equal("GuiNavigationRequest", message.Name);
            Assert.Equal("ne107", message.SenderModuleId);
            Assert.Equal("diag_service", ((GuiNavigationRequest)message.Data).TargetMenuPath);
        }

        [Fact]
        public void AnIndicatorValueTheListLacksShowsNoText()
        {
            using (DtmSetup setup = new DtmSetup())
            {
                // The indicator's device value becomes "9". The text must then be empty while the
                // classification still reads normally.
                setup.UseDevice(device => DeviceValue(device, "ne107_indicator").SetAttributeValue("Value", "9"));
                NE107ControlMain module = Start(true);

                Assert.Equal(string.Empty, Indicator(module).Text);
                Assert.Equal(enNE107Classification.FieldDevicesOperational, Classification(module));
            }
        }

        [Fact]
        public void ObjectsThatAreNotValidOrNotAvailableAreNotShown()
        {
            using (DtmSetup setup = new DtmSetup())
            {
                setup.UseDevice(device =>
                {
                    // Validity is cleared on one object and availability on the other, so each
                    // flag is tested on its own.
                    Variable(device, "ne107_indicator").SetAttributeValue("Validity", "false");
                    Variable(device, "ne107_classification").SetAttributeValue("Availability", "false");
                });
                NE107ControlMain module = Start(true);

                Assert.Equal(string.Empty, Indicator(module).Text);
                Assert.Equal(enNE107Classification.Unknown, Classification(module));
            }
        }

        [Fact]
        public void ObjectsTheDeviceLacksAreReportedToTheUser()
        {
            using (DtmSetup setup = new DtmSetup())
            {
                // With the variable gone, observers for validity, availability and value each
                // fail, in that order.
                setup.UseDevice(device => Variable(device, "ne107_classification").Remove());
                Start(true);

                Assert.Equal(new[] { "StdElementValidity", "StdElementAvailability", "StdElementValue" }
                    .Select(a => "ne107: Initialization of observer for attribute " + a + " of object ne107_classification failed."), _Errors);
            }
        }

        [Fact]
        public void WithoutItsConfigurationFileTheModuleStartsOnItsDefaultObjects()
        {
            using (DtmSetup setup = new DtmSetup())
            {
                // With this setup every error names NE107_status, the object the module uses by
                // default.
                setup.UseDataPath();
                Start(true);

                Assert.NotEmpty(_Errors);
                Assert.All(_Errors, error => Assert.EndsWith(" of object NE107_status failed.", error));
            }
        }

        private static XElement Variable(XElement device, string name)
        {
            // Single throws if no variable, or more than one, carries the name.
            return device.Elements("Variable").Single(v => (string)v.Attribute("Name") == name);
        }

        private static XElement DeviceValue(XElement device, string name)
        {
            return device.Element("DeviceValues").Elements("Value").Single(v => (string)v.Attribute("Name") == name);
        }

        /// <summary>
        /// The hosting GUI's side of the messaging: keeps what it receives.
        /// </summary>
        private sealed class Receiver : ISDKInteractionMessageReceiver
        {
            /// <summary>
            /// Messages are appended to the caller's own list, which the test reads after the
            /// click. ReceiveMessage accepts every message by returning true.
            /// </summary>
            public Receiver(List<ISDKInteractionMessage> received) { _Received = received; }
            public bool ReceiveMessage(ISDKInteractionMessage message) { _Received.Add(message); return true; }
            private readonly List<ISDKInteractionMessage> _Received;
        }
    }
}
