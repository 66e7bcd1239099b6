// Stand-in for the frame's GUI container of a DTM function: opens the function's module on the DTM's SDK manager.
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CoDIA.Infrastructure.Factories;
using SDKTYPELIBLib;
using XPComponent.DDSDK1Manager;

namespace CWGenericBase
{
    /// <summary>
    /// The container the frame creates for a DTM function's GUI. It asks the DTM for the
    /// function's module ProgId and init string, creates the module, initializes it with the DTM's
    /// SDK manager and shows it; a menu the module opens comes up in a window of its own, whose
    /// closing disconnects that menu's module.
    /// </summary>
    [ProgId("CWGUICONTAINER.iDTMGUIContainer")]
    public class CWGuiContainer : UserControl
    {
        public ISDKModule Module { get; private set; }

        public void Open(CWBaseDTM dtm, int functionId)
        {
            FunctionEntry function = dtm.GetFunctions().GetFunctionEntry(functionId);
            DDSDKManager sdkManager = (DDSDKManager)dtm.Components.GetComponent("SDKManager");
            sdkManager.ModuleOpened += OnModuleOpened;
            Module = (ISDKModule)ComFactory.CreateByProgId(function.ProgId);
            Module.Initialize("Function" + functionId, functionId, function.InitString, sdkManager);
            Module.OnConnectionStatusChange(dtm.DtmDeviceName, dtm.CommModule.IsConnected ? enumSDKConnectionState.SDKOnline : enumSDKConnectionState.SDKNotConnected);
            Control control = (Control)Module;
            control.Dock = DockStyle.Fill;
            Controls.Add(control);
        }

        /// <summary>
        /// Asks the module whether it may close, then disconnects it.
        /// </summary>
        public enumSDKQueryDisconnectResult Close()
        {
            return Close(Module);
        }

        private static enumSDKQueryDisconnectResult Close(ISDKModule module)
        {
            enumSDKQueryDisconnectResult result = module.QueryDisconnect();
            module.Disconnect();
            return result;
        }

        private static void OnModuleOpened(ISDKModule module, ISDKMenuModuleInvokeData invokeData)
        {
            Form window = new Form();
            window.Text = invokeData.Label;
            Control control = (Control)module;
            control.Dock = DockStyle.Fill;
            window.Controls.Add(control);
            window.FormClosing += delegate { Close(module); };
            window.Show();
        }
    }
}
