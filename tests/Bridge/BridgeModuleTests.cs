/*
 * Drives the bridge through its ISDKModule side, the GUI module from BridgeSetup, the way the
 * frame does: connection and language changes, disconnect queries from the test thread and from
 * another thread, inter-module messages, GUI locks, and plug-ins hosted through a connector.
 * Results are read from the bridge's IDtmInfo, its resource manager, its disposed flag, the
 * messages the GUI receives, and the calls a recording NE107 plug-in logs. Each test builds its
 * own BridgeSetup. Some first set an offline init string or an SDK manager in the observer role.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using CoDIA.Infrastructure.Localization;
using CWBASEINTERFACESLib;
using HartDtm.Tests.Dtm;
using SDKModule.NE107Control;
using SDKTYPELIBLib;
using SDKTYPELIBLib.Extension.InterModuleCommunication;
using SDKTYPELIBLib.Extension.InterModuleCommunication.CommonMessages;
using Xunit;
using ZenbeFen.GenericUI.DtmBridge.GaldaVo.SdkLayer;
using ZenbeFen.GenericUI.DtmDataTypes;
using ZenbeFen.GenericUI.Logic.Messages;

namespace HartDtm.Tests.Bridge
{
    /// <summary>
    /// The bridge as the SDK module of the DTM's GUI: state, language, locks, messages, plug-ins
    /// and the end of the module.
    /// </summary>
    public class BridgeModuleTests
    {
        private readonly BridgeSetup _Setup = new BridgeSetup();

        /// <summary>
        /// The GUI object seen as ISDKModule, so calls go through the same interface the frame
        /// uses.
        /// </summary>
        private ISDKModule Module
        {
            get { return _Setup.Gui; }
        }

        [Fact]
        public void TheDtmStateFollowsTheConnectionAndTheCommunicationProgress()
        {
            IDtmInfo info = _Setup.Bridge.DtmInfo;
            int progress = 0;
            // Counts CommunicationProgress events.
            info.CommunicationProgress += delegate { progress++; };

            // Disconnected before the frame reports any connection.
            Assert.Equal(DtmConnectionState.Disconnected, info.ConnectionState);
            // SDKOnline gives Connected, and also a Connected data source and a Default user role.
            Module.OnConnectionStatusChange("bus", enumSDKConnectionState.SDKOnline);
            Assert.Equal(DtmConnectionState.Connected, info.ConnectionState);
            Assert.Equal(DtmDataSourceState.Connected, info.DataSource.DataSourceState);
            Assert.Equal(DtmUserRole.Default, info.User.UserRole);
            ((ICWGUIInformer)_Setup.Bridge).SetStatusPart(1, 0, "reading");
            ((ICWGUIInformer)_Setup.Bridge).SetStatusPart(0, 0, "connected");
            // Setting status part 1 and then part 0 raises CommunicationProgress once in all.
            Assert.Equal(1, progress);
            // An init string with AcessType=Offline makes the data source a file data source.
            Assert.Equal(DtmDataSourceState.FileDataSource, new BridgeSetup("AcessType=Offline").Bridge.DtmInfo.DataSource.DataSourceState);
        }

        [Fact]
        public void TheLanguageChangeReachesTheResourceManagersStrings()
        {
            using (DtmSetup setup = new DtmSetup())
            {
                // Writes a neutral and a German dictionary before the BridgeSetup is made.
                setup.UseDataPath("Dictionary.xml", "<D><Text Key='[Greeting]'>Hello</Text></D>", "Dictionary.de.xml", "<D><Text Key='[Greeting]'>Hallo</Text></D>");
                BridgeSetup bridgeSetup = new BridgeSetup();
                IResourceManager resources = bridgeSetup.Bridge.ResourceManager;

                // Before any language change the neutral dictionary answers Hello.
                Assert.Equal("Hello", resources.GetString(new LocalizedString("Greeting")));
                ((ISDKModule)bridgeSetup.Gui).OnLanguageIDChange("de");
                // After the change to de, the same key through the five-argument overload answers
                // the German text, and the frame's current culture is de as well.
                Assert.Equal("Hallo", resources.GetString(null, "Greeting", null, null, null));
                Assert.Equal("de", CodiaResourceManager.CurrentFrameCulture.Name);
            }
        }

        [Fact]
        public void QueryDisconnectEndsTheBridgeAndItsUserInterface()
        {
            // A query from the test's own thread answers OK at once.
            Assert.Equal(enumSDKQueryDisconnectResult.enumSDKQS_OK, Module.QueryDisconnect());
            Module.Disconnect();

            // Disconnect disposes both the bridge and its GUI.
            Assert.True(_Setup.Bridge.IsDisposed);
            Assert.True(_Setup.Gui.IsDisposed);
        }

        [Fact]
        public void AQueryDisconnectFromTheFramesThreadRunsOnTheUserInterfacesThread()
        {
            // Runs the query on a thread-pool thread and waits for its answer, as a frame on
            // another thread would.
            Func<enumSDKQueryDisconnectResult> fromFrame = () => Task.Run(() => Module.QueryDisconnect()).Result;

            // From another thread the answer is a veto, and asking again before the test thread
            // pumps its messages gives the veto again.
            Assert.Equal(enumSDKQueryDisconnectResult.enumSDKQS_VETOCANTRY, fromFrame());
            Assert.Equal(enumSDKQueryDisconnectResult.enumSDKQS_VETOCANTRY, fromFrame());
            // Nothing is disposed until the queued work runs.
            Assert.False(_Setup.Bridge.IsDisposed);
            // Application.DoEvents processes the pending Windows messages on the test thread, and
            // after it the bridge is disposed.
            Application.DoEvents();
            Assert.True(_Setup.Bridge.IsDisposed);
            // Once the bridge has ended, a query from another thread answers OK.
            Assert.Equal(enumSDKQueryDisconnectResult.enumSDKQS_OK, fromFrame());
        }

        [Fact]
        public void ANavigationRequestOpensTheMenuPath()
        {
            List<object> messages = new List<object>();
            _Setup.Gui.MessageReceived += messages.Add;
            // A second controller named other, on the same SDK manager, sends to the module id
            // gui.
            SDKInteractionController sender = new SDKInteractionController("other", _Setup.SdkManager);

            // The request's path is split at the slash into menu names, from first to last.
            Assert.True(sender.SendMessage("gui", new GuiNavigationRequest("menu_service/menu_status")));
            // This notification is refused and passes nothing on to the GUI, as Single below
            // shows.
            Assert.False(sender.SendMessage("gui", new HostingGuiNotification("other")));
            Assert.Equal(new ArrayList { "menu_service", "menu_status" }, ((GuiDtmNavigationAreaOpenMenuMessage)messages.Single()).MenuPath);
        }

        [Fact]
        public void APluginIsHostedWithTheBridgesStateLanguageAndLocks()
        {
            RecordedNE107 plugin = new RecordedNE107();

            // Creating the connector already hands the plug-in the current language, en.
            var connector = _Setup.Bridge.CreatePluginConnector("ne107", plugin, string.Empty);
            // The connection change records nothing on the plug-in.
            Module.OnConnectionStatusChange("bus", enumSDKConnectionState.SDKOnline);
            Module.OnLanguageIDChange("de");
            Module.LockGUI();
            Module.UnlockGUI();
            // Release comes after unlock, and the list shows it records none of the listed calls.
            connector.Release();

            Assert.Equal(new[] { "language en", "language de", "lock", "unlock" }, plugin.Calls);
        }

        [Fact]
        public void AnObserverUserLocksThePlugin()
        {
            XPComponent.DDSDK1Manager.DDSDKManager sdkManager = DtmSetup.SdkManagerOf(DtmSetup.ConnectedDtm());
            // The observer role is set on the SDK manager before the bridge is built on it.
            sdkManager.UserRole = (int)SdkUserRole.Observer;
            BridgeSetup setup = new BridgeSetup(sdkManager: sdkManager);
            RecordedNE107 plugin = new RecordedNE107();

            // Under an observer, hosting locks the plug-in right after it gets the language.
            setup.Bridge.CreatePluginConnector("ne107", plugin, string.Empty);

            Assert.Equal(DtmUserRole.Observer, setup.Bridge.DtmInfo.User.UserRole);
            Assert.Equal(new[] { "language en", "lock" }, plugin.Calls);
        }

        /// <summary>
        /// The NE107 module, with the calls that show nothing of their own recorded.
        /// </summary>
        private sealed class RecordedNE107 : NE107ControlMain, ISDKModule
        {
            /// <summary>
            /// The recorded calls, in the order they arrive.
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            /// <summary>
            /// new hides NE107ControlMain's members. Because ISDKModule is listed again in the base
            /// list, the interface maps to these members, so calls through ISDKModule land here.
            /// </summary>
            public new void LockGUI() { Calls.Add("lock"); }
            public new void UnlockGUI() { Calls.Add("unlock"); }
            public new void OnLanguageIDChange(string languageId) { Calls.Add("language " + languageId); }
        }
    }
}
