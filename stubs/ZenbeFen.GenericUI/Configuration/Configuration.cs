// Stand-in for the GenericUI framework's configuration: DTM and presentation settings from the init settings and DtmGuiConfiguration.xml.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using ZenbeFen.GenericUI.DtmBridge;
using ZenbeFen.GenericUI.EddDataTypes;

namespace ZenbeFen.GenericUI.Configuration
{
    public enum EditMode
    {
        Direct,
        Buffered
    }

    public enum DirectEditModeType
    {
        WriteOnLeave,
        WriteOnChange
    }

    public static class DefaultGuiConfiguration
    {
        public const string DefaultLanguageId = "en";
    }

    public interface IDtmSettings
    {
        string CustomProductId { get; }
        string RootMenu { get; }
        string IdentificationMenu { get; }
        EddAccessType RootMenuAccess { get; }
        EditMode EditMode { get; }
        DirectEditModeType DirectEditModeType { get; }
        string LanguageId { get; }
        string ToolbarMenu { get; }
        string RootMenuStyle { get; }
    }

    public class DtmSettings : IDtmSettings
    {
        public DtmSettings(string customProductId, string rootMenu, string identificationMenu, EddAccessType rootMenuAccess, EditMode editMode,
            DirectEditModeType directEditModeType, string languageId, string toolbarMenu, string rootMenuStyle)
        {
            CustomProductId = customProductId;
            RootMenu = rootMenu;
            IdentificationMenu = identificationMenu;
            RootMenuAccess = rootMenuAccess;
            EditMode = editMode;
            DirectEditModeType = directEditModeType;
            LanguageId = languageId;
            ToolbarMenu = toolbarMenu;
            RootMenuStyle = rootMenuStyle;
        }

        public string CustomProductId { get; private set; }
        public string RootMenu { get; private set; }
        public string IdentificationMenu { get; private set; }
        public EddAccessType RootMenuAccess { get; private set; }
        public EditMode EditMode { get; private set; }
        public DirectEditModeType DirectEditModeType { get; private set; }
        public string LanguageId { get; private set; }
        public string ToolbarMenu { get; private set; }
        public string RootMenuStyle { get; private set; }
    }

    public interface IPresentationSettings
    {
        string DtmUserInterfaceLayout { get; }
        string GuiControlFactoryReference { get; }
        bool NavigationAreaVariablesVisible { get; }
        bool NavigationAreaAlwaysShowTabs { get; }
        bool DisplayAreaUseTabsNavigator { get; }
        Color IdentificationAreaBackColor { get; }
        Color IdentificationAreaForeColor { get; }
        string IdentificationAreaIconSet { get; }
        string IdentificationAreaStyle { get; }
        string IdentificationAreaRightImageLink { get; }
        bool IdentificationAreaLogosDynamicVisible { get; }
        bool LockIdentificationAreaOnDisconnect { get; }
        int StaticTextMinimumWidth { get; }
        bool ActionAreaVisible { get; }
        bool NavigationTreeBestFitColumns { get; }
        int NavigationTreeBestFitColumnsCount { get; }
        bool NavigationTreeTrimValueColumn { get; }
        bool NavigationTreeValueColumnRightAligned { get; }
        bool NavigationTreeValueColumnNumericValuesRightAligned { get; }
        bool StatusBarConnectionStateFixedSize { get; }
        bool NavigationAreaMenusStatusVisible { get; }
        bool NavigationAreaVariablesStatusVisible { get; }
        bool DisplayAreaDrawImageBorder { get; }
        bool DisplayAreaGroupBoxDrawCaption { get; }
        bool DisplayAreaGroupBoxDrawBorder { get; }
        string EddMenuStyleOverride { get; }
        string ConnectionNotEstablishedFile { get; }
    }

    public class PresentationSettings : IPresentationSettings
    {
        public PresentationSettings(string dtmUserInterfaceLayout, string guiControlFactoryReference, bool navigationAreaVariablesVisible,
            bool navigationAreaAlwaysShowTabs, bool displayAreaUseTabsNavigator, Color identificationAreaBackColor, Color identificationAreaForeColor,
            string identificationAreaIconSet, string identificationAreaStyle, string identificationAreaRightImageLink, bool identificationAreaLogosDynamicVisible,
            bool lockIdentificationAreaOnDisconnect, int staticTextMinimumWidth, bool actionAreaVisible, bool navigationTreeBestFitColumns,
            int navigationTreeBestFitColumnsCount, bool navigationTreeTrimValueColumn, bool navigationTreeValueColumnRightAligned,
            bool navigationTreeValueColumnNumericValuesRightAligned, bool statusBarConnectionStateFixedSize, bool navigationAreaMenusStatusVisible,
            bool navigationAreaVariablesStatusVisible, bool displayAreaDrawImageBorder, bool displayAreaGroupBoxDrawCaption,
            bool displayAreaGroupBoxDrawBorder, string eddMenuStyleOverride, string connectionNotEstablishedFile)
        {
            DtmUserInterfaceLayout = dtmUserInterfaceLayout;
            GuiControlFactoryReference = guiControlFactoryReference;
            NavigationAreaVariablesVisible = navigationAreaVariablesVisible;
            NavigationAreaAlwaysShowTabs = navigationAreaAlwaysShowTabs;
            DisplayAreaUseTabsNavigator = displayAreaUseTabsNavigator;
            IdentificationAreaBackColor = identificationAreaBackColor;
            IdentificationAreaForeColor = identificationAreaForeColor;
            IdentificationAreaIconSet = identificationAreaIconSet;
            IdentificationAreaStyle = identificationAreaStyle;
            IdentificationAreaRightImageLink = identificationAreaRightImageLink;
            IdentificationAreaLogosDynamicVisible = identificationAreaLogosDynamicVisible;
            LockIdentificationAreaOnDisconnect = lockIdentificationAreaOnDisconnect;
            StaticTextMinimumWidth = staticTextMinimumWidth;
            ActionAreaVisible = actionAreaVisible;
            NavigationTreeBestFitColumns = navigationTreeBestFitColumns;
            NavigationTreeBestFitColumnsCount = navigationTreeBestFitColumnsCount;
            NavigationTreeTrimValueColumn = navigationTreeTrimValueColumn;
            NavigationTreeValueColumnRightAligned = navigationTreeValueColumnRightAligned;
            NavigationTreeValueColumnNumericValuesRightAligned = navigationTreeValueColumnNumericValuesRightAligned;
            StatusBarConnectionStateFixedSize = statusBarConnectionStateFixedSize;
            NavigationAreaMenusStatusVisible = navigationAreaMenusStatusVisible;
            NavigationAreaVariablesStatusVisible = navigationAreaVariablesStatusVisible;
            DisplayAreaDrawImageBorder = displayAreaDrawImageBorder;
            DisplayAreaGroupBoxDrawCaption = displayAreaGroupBoxDrawCaption;
            DisplayAreaGroupBoxDrawBorder = displayAreaGroupBoxDrawBorder;
            EddMenuStyleOverride = eddMenuStyleOverride;
            ConnectionNotEstablishedFile = connectionNotEstablishedFile;
        }

        public string DtmUserInterfaceLayout { get; private set; }
        public string GuiControlFactoryReference { get; private set; }
        public bool NavigationAreaVariablesVisible { get; private set; }
        public bool NavigationAreaAlwaysShowTabs { get; private set; }
        public bool DisplayAreaUseTabsNavigator { get; private set; }
        public Color IdentificationAreaBackColor { get; private set; }
        public Color IdentificationAreaForeColor { get; private set; }
        public string IdentificationAreaIconSet { get; private set; }
        public string IdentificationAreaStyle { get; private set; }
        public string IdentificationAreaRightImageLink { get; private set; }
        public bool IdentificationAreaLogosDynamicVisible { get; private set; }
        public bool LockIdentificationAreaOnDisconnect { get; private set; }
        public int StaticTextMinimumWidth { get; private set; }
        public bool ActionAreaVisible { get; private set; }
        public bool NavigationTreeBestFitColumns { get; private set; }
        public int NavigationTreeBestFitColumnsCount { get; private set; }
        public bool NavigationTreeTrimValueColumn { get; private set; }
        public bool NavigationTreeValueColumnRightAligned { get; private set; }
        public bool NavigationTreeValueColumnNumericValuesRightAligned { get; private set; }
        public bool StatusBarConnectionStateFixedSize { get; private set; }
        public bool NavigationAreaMenusStatusVisible { get; private set; }
        public bool NavigationAreaVariablesStatusVisible { get; private set; }
        public bool DisplayAreaDrawImageBorder { get; private set; }
        public bool DisplayAreaGroupBoxDrawCaption { get; private set; }
        public bool DisplayAreaGroupBoxDrawBorder { get; private set; }
        public string EddMenuStyleOverride { get; private set; }
        public string ConnectionNotEstablishedFile { get; private set; }
    }

    public interface IGuiConfiguration
    {
        IDtmSettings DtmSettings { get; }
        IPresentationSettings PresentationSettings { get; }
    }

    public abstract class GuiConfigurationBase : IGuiConfiguration
    {
        protected GuiConfigurationBase(GuiConfigurationBuilder builder)
        {
            DtmSettings = builder.CreateDtmSettings();
            PresentationSettings = builder.CreatePresentationSettings();
        }

        public IDtmSettings DtmSettings { get; private set; }
        public IPresentationSettings PresentationSettings { get; private set; }
    }

    /// <summary>
    /// Builds the settings from the init settings and from the Setting elements (name, value) of
    /// the DTM's GUI configuration file, which its file locator finds; what neither names keeps
    /// its default.
    /// </summary>
    public class GuiConfigurationBuilder
    {
        public GuiConfigurationBuilder(IDtmBridgeInitSettings settings)
        {
            _InitSettings = settings;
            string file = settings.FileLocator.Locate(settings.DtmConfigurationFileName);
            _Settings = file == null ? new Dictionary<string, string>() : XDocument.Load(file).Root.Descendants("Setting")
                .ToDictionary(e => (string)e.Attribute("name"), e => (string)e.Attribute("value"));
        }

        protected IDtmBridgeInitSettings GetInitSettings()
        {
            return _InitSettings;
        }

        public virtual IDtmSettings CreateDtmSettings()
        {
            return new DtmSettings(Setting("CustomProductId", string.Empty), _InitSettings.DtmRootMenu, _InitSettings.DtmIdentificationMenu,
                _InitSettings.DtmDataAccessType, EditMode.Direct, DirectEditModeType.WriteOnLeave, DefaultGuiConfiguration.DefaultLanguageId,
                _InitSettings.DtmToolbarMenu, _InitSettings.RootMenuStyle);
        }

        public virtual IPresentationSettings CreatePresentationSettings()
        {
            return new PresentationSettings(Setting("DtmUserInterfaceLayout", string.Empty), Setting("GuiControlFactoryReference", string.Empty),
                true, false, false, Color.White, Color.Black, string.Empty, string.Empty, string.Empty, false, false,
                100, true, true, 2, false, false, true, false, true, true, false, true, true,
                Setting("EddMenuStyleOverride", string.Empty), string.Empty);
        }

        private string Setting(string name, string defaultValue)
        {
            string value;
            return _Settings.TryGetValue(name, out value) ? value : defaultValue;
        }

        private readonly IDtmBridgeInitSettings _InitSettings;
        private readonly Dictionary<string, string> _Settings;
    }
}
