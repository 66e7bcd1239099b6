using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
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

namespace HartDtm.Tests.Gui
{
    /// <summary>
    /// The DTM's GUI functions opened as the frame opens them, in the container the DTM names, on a
    /// connected DTM.
    /// </summary>
    public class GuiFunctionTests
    {
        private readonly DDFDTFrameWorkMain _Dtm = DtmSetup.ConnectedDtm();

        private DDSDKManager SdkManager
        {
            get { return (DDSDKManager)_Dtm.Components.GetComponent("SDKManager"); }
        }

        private CEddUserInterface Open(int functionId)
        {
            CWGuiContainer container = (CWGuiContainer)ComFactory.CreateByProgId(_Dtm.GetActiveXProgId(string.Empty, functionId));
            container.Open(_Dtm, functionId);
            return (CEddUserInterface)container.Module;
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return parent.Controls.Find(name, true).OfType<T>().First();
        }

        private static void Raise(Control control, string method, object e)
        {
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(control, new[] { e });
        }

        [Fact]
        public void EachGuiFunctionOpensItsRootMenu()
        {
            Dictionary<int, string> menus = new[] { 2, 4, 6, 9, 1003 }.ToDictionary(id => id, id => Open(id).Menu.EntityName);

            Assert.Equal(new[] { "root_menu", "root_menu", "process_variables", "diag_service", "status_display" }, menus.Values);
            Assert.Equal(EddAccessType.eatOFFLINE, Open(4).Menu.Access);
            CWGuiContainer container = (CWGuiContainer)ComFactory.CreateByProgId(_Dtm.GetActiveXProgId(string.Empty, 2));
            container.Open(_Dtm, 2);
            Assert.Equal(enumSDKQueryDisconnectResult.enumSDKQS_OK, container.Close());
            Assert.True(((Control)container.Module).IsDisposed);
        }

        [Fact]
        public void AValueEditedInTheWindowIsWrittenToTheDevice()
        {
            TextBox damping = Find<TextBox>(Open(2), "damping_value");

            damping.Text = "3";
            Raise(damping, "OnKeyDown", new KeyEventArgs(Keys.Enter));

            Assert.Equal("3", SdkManager.Driver.GetValue("damping", eOnOfflineIdx.eIndexOnline));
        }

        [Fact]
        public void ASubMenuAndAMethodRunFromTheirButtons()
        {
            List<CEddUserInterface> opened = new List<CEddUserInterface>();
            List<string> executed = new List<string>();
            SdkManager.ModuleOpened += (module, data) => opened.Add((CEddUserInterface)module);
            SdkManager.MethodExecuted += executed.Add;

            Find<Button>(Open(2), "diag_service").PerformClick();
            Find<Button>(opened.Single(), "loop_test").PerformClick();

            Assert.Equal("diag_service", opened.Single().Menu.EntityName);
            Assert.Equal(new[] { "loop_test" }, executed);
            Assert.Equal("12", SdkManager.Driver.GetValue("pressure", eOnOfflineIdx.eIndexOnline));
        }

        [Fact]
        public void TheHostedNE107ModuleShowsTheStatusAndItsClickNavigatesTheGui()
        {
            CEddUserInterface gui = Open(2);
            LabelControl indicator = Find<Control>(gui, "ne107_status").Controls.OfType<NE107ControlMain>().Single().Controls[0].Controls.OfType<LabelControl>().Single();

            Assert.Equal("     Maintenance required", indicator.Text);
            Raise(indicator, "OnClick", System.EventArgs.Empty);
            Assert.Equal("diag_service", gui.Menu.EntityName);
        }
    }
}
