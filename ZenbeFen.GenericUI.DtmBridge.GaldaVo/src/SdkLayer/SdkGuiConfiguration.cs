/*
 * Builds GUI configuration for the SDK bridge. The base builder first creates default DTM and
 * presentation settings, and each one is then rebuilt with selected values taken from the bridge
 * init settings. SdkGuiConfiguration only passes a builder over the same init settings to its base
 * class.
 */
using ZenbeFen.GenericUI.Core;
using ZenbeFen.GenericUI.DtmDataTypes;
using ZenbeFen.GenericUI.Configuration;


namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo.SdkLayer
{
	//
	// Public.
	//

	public class SdkGuiConfiguration : GuiConfigurationBase
	{
		public SdkGuiConfiguration(SdkDtmBridgeInitSettings settings) : base(new SdkGuiConfigurationBuilder(settings)) { }
	}


	public class SdkGuiConfigurationBuilder : GuiConfigurationBuilder
	{
		public SdkGuiConfigurationBuilder(SdkDtmBridgeInitSettings settings) : base(settings) { }


		#region Overridden methods



		public override IDtmSettings CreateDtmSettings()
		{
			IDtmSettings defaultDtmSettings = base.CreateDtmSettings();


			// Custom product id, edit mode and direct edit mode type keep their defaults. The
			// menus, data access type, toolbar menu and root menu style come from the init
			// settings. The language is always DefaultGuiConfiguration.DefaultLanguageId, whatever
			// the default settings held.
			IDtmSettings dtmSettings = new DtmSettings(
				defaultDtmSettings.CustomProductId, 
				base.GetInitSettings().DtmRootMenu,
				base.GetInitSettings().DtmIdentificationMenu,
				base.GetInitSettings().DtmDataAccessType,
				defaultDtmSettings.EditMode,
				defaultDtmSettings.DirectEditModeType,
				DefaultGuiConfiguration.DefaultLanguageId,
				base.GetInitSettings().DtmToolbarMenu,
				base.GetInitSettings().RootMenuStyle
				);

			return dtmSettings;
		}

		public override IPresentationSettings CreatePresentationSettings()
		{
			IPresentationSettings defaultPresentationSettings = base.CreatePresentationSettings();

			// The layout file falls back in order: the init settings GuiLayout, then the default
			// layout, then the init settings DefaultGuiLayout. For example, an empty GuiLayout
			// with a default of Main.xml yields Main.xml. Only string.Empty triggers a fallback,
			// so a null value is kept as it is.
			string guiLayoutFilename = base.GetInitSettings().GuiLayout;
			if(guiLayoutFilename == string.Empty)
			{
				guiLayoutFilename = defaultPresentationSettings.DtmUserInterfaceLayout;
				if(guiLayoutFilename == string.Empty)
				{
					guiLayoutFilename = base.GetInitSettings().DefaultGuiLayout;
				}
			}


			// Only the layout file name differs from the defaults; every other presentation value
			// is copied across unchanged.
			IPresentationSettings presentationSettings = new PresentationSettings(
				guiLayoutFilename,
				defaultPresentationSettings.GuiControlFactoryReference,
				defaultPresentationSettings.NavigationAreaVariablesVisible,
				defaultPresentationSettings.NavigationAreaAlwaysShowTabs,
				defaultPresentationSettings.DisplayAreaUseTabsNavigator,
				defaultPresentationSettings.IdentificationAreaBackColor,
				defaultPresentationSettings.IdentificationAreaForeColor,
				defaultPresentationSettings.IdentificationAreaIconSet,
				defaultPresentationSettings.IdentificationAreaStyle,
				defaultPresentationSettings.IdentificationAreaRightImageLink,
				defaultPresentationSettings.IdentificationAreaLogosDynamicVisible,
				defaultPresentationSettings.LockIdentificationAreaOnDisconnect,
				defaultPresentationSettings.StaticTextMinimumWidth,
				defaultPresentationSettings.ActionAreaVisible,
				defaultPresentationSettings.NavigationTreeBestFitColumns,
				defaultPresentationSettings.NavigationTreeBestFitColumnsCount,
				defaultPresentationSettings.NavigationTreeTrimValueColumn,
				defaultPresentationSettings.NavigationTreeValueColumnRightAligned,
				defaultPresentationSettings.NavigationTreeValueColumnNumericValuesRightAligned,
				defaultPresentationSettings.StatusBarConnectionStateFixedSize,
				defaultPresentationSettings.NavigationAreaMenusStatusVisible,
				defaultPresentationSettings.NavigationAreaVariablesStatusVisible,
				defaultPresentationSettings.DisplayAreaDrawImageBorder,
				defaultPresentationSettings.DisplayAreaGroupBoxDrawCaption,
				defaultPresentationSettings.DisplayAreaGroupBoxDrawBorder,
				defaultPresentationSettings.EddMenuStyleOverride,
				defaultPresentationSettings.ConnectionNotEstablishedFile
				);

			return presentationSettings;
		}

		#endregion
	}
}
