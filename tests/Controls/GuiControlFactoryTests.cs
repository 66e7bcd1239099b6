/*
 * Calls every creation method of the control factory interface by reflection and collects the skin
 * names of the controls they return. Controls outside the Unskinned list follow the factory's
 * current skin, so SetSkin changes only controls created after it. The listed controls keep the
 * default skin whatever SetSkin chose.
 */
using System;
using System.Linq;
using System.Reflection;
using DevExpress.LookAndFeel;
using Xunit;
using ZenbeFen.GenericUI.Presentation;
using ZenbeFen.GenericUI.Presentation.DxControls;

namespace HartDtm.Tests.Controls
{
    /// <summary>
    /// The control factory of the GUI and the skins it applies.
    /// </summary>
    public class GuiControlFactoryTests
    {
        /// <summary>
        /// Factory methods whose controls keep the default skin whatever SetSkin chose.
        /// </summary>
        private static readonly string[] Unskinned = { "CreateEddCheckListBox", "CreateEddMethodForm", "CreateEddEditDisplayForm", "CreateWizardPagesNavigator", "CreateDtmOnlineProtector" };

        private static string[] Skins(GuiControlFactory factory, bool skinned)
        {
            // CreateEddMenuBarControl is left out because it throws. The skinned flag picks the
            // methods outside Unskinned, or those inside it when false. Distinct reduces the
            // result to one name when all controls agree.
            return typeof(IGuiControlFactory).GetMethods().Where(m => m.Name != "CreateEddMenuBarControl" && Unskinned.Contains(m.Name) != skinned)
                .Select(m => ((ISupportLookAndFeel)m.Invoke(factory, null)).LookAndFeel.SkinName).Distinct().ToArray();
        }

        [Fact]
        public void EachControlIsMadeWithTheCurrentSkinAndSetSkinChangesLaterOnes()
        {
            GuiControlFactory factory = new GuiControlFactory();

            Assert.Equal(new[] { "Caramel" }, Skins(factory, true));
            factory.SetSkin("CaramelTouch");
            Assert.Equal(new[] { "CaramelTouch" }, Skins(factory, true));
            Assert.Equal(new[] { "Caramel" }, Skins(factory, false));
            Assert.IsType<EddMenuTabControl>(factory.CreateEddMenuTabControl());
            Assert.IsType<EddUnknownValuePresenter>(factory.CreateEddUnknownValuePresenter());
            // Called by reflection, the menu bar method's NotImplementedException arrives wrapped
            // in a TargetInvocationException.
            TargetInvocationException error = Assert.Throws<TargetInvocationException>(() => typeof(GuiControlFactory).GetMethod("CreateEddMenuBarControl").Invoke(factory, null));
            Assert.IsType<NotImplementedException>(error.InnerException);
        }
    }
}
