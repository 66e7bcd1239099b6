/*
 * Checks how the bridge's init settings parse the pipe-separated key=value string that a GUI
 * module opens with. One test goes through a full BridgeSetup using the offline function's string.
 * The others build SdkDtmBridgeInitSettings directly to show the defaults for missing keys,
 * case-insensitive keys, doubled pipes standing for one literal pipe, and the failure on a
 * repeated key.
 */
using System;
using Xunit;
using ZenbeFen.GenericUI.DtmBridge.GaldaVo;
using ZenbeFen.GenericUI.EddDataTypes;

namespace HartDtm.Tests.Bridge
{
    /// <summary>
    /// The init string a GUI module is opened with, as the bridge's settings read it.
    /// </summary>
    public class BridgeSettingsTests
    {
        [Fact]
        public void TheDtmsOfflineInitStringOpensTheRootMenuOnOfflineData()
        {
            // Both the AcessType and the AccessType spelling appear, as in the offline function's
            // init string that the DTM publishes.
            BridgeSetup setup = new BridgeSetup("RootMenu=root_menu|OnlineDataSet=false|AcessType=Offline|AccessType=Offline");

            Assert.Equal("root_menu", setup.Bridge.GuiConfiguration.DtmSettings.RootMenu);
            Assert.Equal(EddAccessType.eatOFFLINE, setup.Bridge.GuiConfiguration.DtmSettings.RootMenuAccess);
            // Offline access selects the offline identification menu. The layout and the product
            // id come from defaults, since the string names neither.
            Assert.Equal("__DDC__OfflineIdentificationAreaMenu", setup.Bridge.GuiConfiguration.DtmSettings.IdentificationMenu);
            Assert.Equal("Advanced", setup.Bridge.GuiConfiguration.PresentationSettings.DtmUserInterfaceLayout);
            Assert.Equal("DTM-HART", setup.Bridge.GuiConfiguration.DtmSettings.CustomProductId);
        }

        [Fact]
        public void MissingKeysTakeTheirDefaults()
        {
            // A null init string leaves every key at its default: root_menu, online access, the
            // online identification menu and empty texts.
            SdkDtmBridgeInitSettings settings = new SdkDtmBridgeInitSettings("data", null);

            Assert.Equal("root_menu", settings.DtmRootMenu);
            Assert.Equal(EddAccessType.eatONLINE, settings.DtmDataAccessType);
            Assert.Equal("__DDC__OnlineIdentificationAreaMenu", settings.DtmIdentificationMenu);
            Assert.Equal(string.Empty, settings.GuiLayout);
            Assert.Equal("Advanced", settings.DefaultGuiLayout);
            // The toolbar menu and the root menu style both default to empty, so joining them
            // gives an empty string.
            Assert.Equal(string.Empty, settings.DtmToolbarMenu + settings.RootMenuStyle);
        }

        [Fact]
        public void KeysAreReadIgnoringCaseAndDoubledPipesStandForOne()
        {
            SdkDtmBridgeInitSettings settings = new SdkDtmBridgeInitSettings("data", "rootmenu=a||b|ACESSTYPE=online|GuiLayout=Standard|ToolbarMenu=tools|RootMenuStyle=DIALOG");

            // "a||b" is read as the single value "a|b" rather than split in two, and the key
            // ACESSTYPE matches despite its case.
            Assert.Equal("a|b", settings.DtmRootMenu);
            Assert.Equal(EddAccessType.eatONLINE, settings.DtmDataAccessType);
            Assert.Equal("Standard", settings.GuiLayout);
            Assert.Equal("tools", settings.DtmToolbarMenu);
            Assert.Equal("DIALOG", settings.RootMenuStyle);
        }

        [Fact]
        public void ADuplicateKeyFails()
        {
            // Two RootMenu keys throw InvalidOperationException instead of the later value
            // winning.
            Assert.Throws<InvalidOperationException>(() => new SdkDtmBridgeInitSettings("data", "RootMenu=a|RootMenu=b"));
        }
    }
}
