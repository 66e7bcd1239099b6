using System;
using DDFDTFrameWork;
using HartDtm.Tests.Dtm;
using SDKTYPELIBLib;
using Xunit;
using XPComponent.DDSDK1Manager;
using ZenbeFen.GenericUI.DtmBridge.Commands;
using ZenbeFen.GenericUI.DtmBridge.GaldaVo;

namespace HartDtm.Tests.Bridge
{
    /// <summary>
    /// The DTM's GUI module, initialized as a host initializes it on a DTM's SDK manager, by default
    /// that of a connected DTM.
    /// </summary>
    internal sealed class BridgeSetup
    {
        public readonly DDSDKManager SdkManager;
        public readonly CEddUserInterface Gui = new CEddUserInterface();

        public BridgeSetup(string initString = "RootMenu=root_menu", bool privateDialogs = true, DDSDKManager sdkManager = null)
        {
            SdkManager = sdkManager ?? DtmSetup.SdkManagerOf(DtmSetup.ConnectedDtm());
            SdkManager.PrivateDialogsEnabled = privateDialogs;
            ((ISDKModule)Gui).Initialize("gui", 2, initString, SdkManager);
        }

        public SdkDtmBridge Bridge
        {
            get { return (SdkDtmBridge)Gui.DtmBridge; }
        }

        /// <summary>
        /// Runs a command and answers the error it finished with, or null for success.
        /// </summary>
        public static Exception Run(IGuiCommand command)
        {
            Exception error = null;
            bool finished = false;
            command.Finished += (sender, e) => { finished = true; error = e.Error; };
            command.Execute();
            Assert.True(finished);
            return error;
        }
    }
}
