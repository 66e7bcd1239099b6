using System;
using CoDIA.Infrastructure.Logging;
using ZenbeFen.EddCustomStyle;
using ZenbeFen.GenericUI.EddDataTypes;

namespace ZenbeFen.GenericUI.Data.EddDataTypes
{
    /// <summary>
    /// Parses a display style keyword into flags. An exact keyword match is tried first,
    /// case-insensitively; otherwise the string is parsed as a plugin style.
    /// </summary>
    public class EddStyleInfo : IEddStyleInfo
    {
        #region Public members

        public static readonly string DialogStyle = "DIALOG";
        public static readonly string WindowStyle = "WINDOW";
        public static readonly string PageStyle = "PAGE";
        public static readonly string GroupStyle = "GROUP";
        public static readonly string MenuStyle = "MENU";
        public static readonly string CollectionStyle = "COLLECTION";
        public static readonly string TableStyle = "TABLE";

        /// <summary>
        /// These styles are recognised but do not set IsEddSpecified.
        /// </summary>
        private static readonly string _WizardStyle = "SEQUENCETABLE";
        private static readonly string _NamurStyle = "NAMUR_STATUS";
        private static readonly string _IdentificationAreaLeftImageStyle = "IDENTIFICATION_AREA_LEFT_IMAGE";
        private static readonly string _IdentificationAreaRightImageStyle = "IDENTIFICATION_AREA_RIGHT_IMAGE";
        private static readonly string _IdentificationAreaParametersStyle = "IDENTIFICATION_AREA_PARAMETERS";

        #endregion

        #region Myfields

        /// <summary>
        /// Indicates whether or not this style is recognized by the code.
        /// </summary>
        private readonly bool _IsKnown;

        /// <summary>
        /// Indicates whether or not one of the "styles defined by EDD spec" is specified.
        /// </summary>
        private readonly bool _IsEddSpecified;

        /// <summary>
        /// Indicates whether or not the style is empty.
        /// </summary>
        private readonly bool _IsEmpty;

        /// <summary>
        /// Indicates whether or not the style is DIALOG
        /// </summary>
        private readonly bool _IsDialog;

        /// <summary>
        /// Indicates whether or not the style is WINDOW.
        /// </summary>
        private readonly bool _IsWindow;

        /// <summary>
        /// Indicates whether or not the style is PAGE.
        /// </summary>
        private readonly bool _IsPage;

        /// <summary>
        /// Indicates whether or not the style is GROUP.
        /// </summary>
        private readonly bool _IsGroup;

        /// <summary>
        /// Indicates whether or not the style is MENU.
        /// </summary>
        private readonly bool _IsMenu;

        /// <summary>
        /// Indicates whether or not the style is TABLE.
        /// </summary>
        private readonly bool _IsTable;

        /// <summary>
        /// Indicates whether or not the style is a custom plugin style.
        /// </summary>
        private readonly bool _IsPlugin;

        /// <summary>
        /// Indicates whether or not the style is COLLECTION.
        /// </summary>
        private readonly bool _IsCollection;

        /// <summary>
        /// Indicates whether or not the style is SEQUENCETABLE.
        /// </summary>
        private readonly bool _IsWizard;

        /// <summary>
        /// Indicates whether or not the style is NAMUR_STATUS.
        /// </summary>
        private readonly bool _IsNamur;

        /// <summary>
        /// Indicates whether or not a style is available that allows the display of identification area with its left icon.
        /// </summary>
        private readonly bool _IsIdentificationAreaLeftImage;

        /// <summary>
        /// Indicates whether or not a style is available that allows the display of identification area with its left icon and right icon.
        /// </summary>
        private readonly bool _IsIdentificationAreaRightImage;

        private readonly bool _IsIdentificationAreaParameters;
        /// <summary>
        /// Stores the plugin style if a plugin elem is defined.
        /// </summary>
        private readonly TopLevelObjectStyle _PluginStyle;
        #endregion

        #region Constructor

        public EddStyleInfo(string style)
        {
            // Defaults describe a null or empty style: known, specification-defined and empty.
            _IsKnown = _IsEddSpecified = _IsEmpty = true;
            _IsDialog = _IsWindow =
                _IsPage = _IsGroup = _IsMenu = _IsTable = _IsPlugin =
                _IsCollection = _IsWizard = _IsNamur =
                _IsIdentificationAreaLeftImage =
                _IsIdentificationAreaRightImage =
                _IsIdentificationAreaParameters = false;
            // A default plugin style is kept so GetPluginStyle never returns null when no plugin
            // is parsed.
            _PluginStyle = new TopLevelObjectStyle();

            // scan the style to see if one of the "styles defined by EDD spec" is in the style string
            if (style != null && style != string.Empty)
                {
                    _IsEmpty = false;
                    // Each keyword branch below sets this back to true only for the
                    // specification-defined styles.
                    _IsEddSpecified = false;

                    if (String.Compare(style, TableStyle, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        _IsTable = true;
                        _IsEddSpecified = true;
                        // Each match returns at once, so at most one keyword flag is ever set.
                        return;
                    }
                    if (String.Compare(style, PageStyle, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        _IsPage = true;
                        _IsEddSpecified = true;
                        return;
                    }
                    if (String.Compare(style, GroupStyle, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        _IsGroup = true;
                        _IsEddSpecified = true;
                        return;
                    }
                    if (String.Compare(style, WindowStyle, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        _IsWindow = true;
                        _IsEddSpecified = true;
                        return;
                    }
                    if (String.Compare(style, DialogStyle, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        _IsDialog = true;
                        _IsEddSpecified = true;
                        return;
                    }
                    if (String.Compare(style, MenuStyle, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        _IsMenu = true;
                        _IsEddSpecified = true;
                        return;
                    }
                    // The keywords from here on leave IsEddSpecified false while IsKnown stays
                    // true.
                    if (String.Compare(style, _WizardStyle, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        _IsWizard = true;
                        return;
                    }
                    if (String.Compare(style, _IdentificationAreaLeftImageStyle, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        _IsIdentificationAreaLeftImage = true;
                        return;
                    }
                    if (String.Compare(style, _IdentificationAreaRightImageStyle, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        _IsIdentificationAreaRightImage = true;
                        return;
                    }
                    if (String.Compare(style, _IdentificationAreaParametersStyle, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        _IsIdentificationAreaParameters = true;
                        return;
                    }
                    if (String.Compare(style, _NamurStyle, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        _IsNamur = true;
                        return;
                    }
                    if (String.Compare(style, CollectionStyle, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        _IsCollection = true;
                        return;
                    }
                    

                    // if we didn't return yet, then it means that the style is unknown, but could it be the implicit style for plugins?
                    _IsKnown = false;
                    // Unknown strings are tried as plugin style XML. IsKnown becomes true again
                    // only if a plugin or a base style is found.
                    try
                    {
                        TopLevelObjectStyle pluginStyle = TopLevelObjectStyle.FromXml(style);
                        // Kept even when neither a plugin nor a base style is defined.
                        _PluginStyle = pluginStyle;
                        if (pluginStyle.IsPluginDefined)
                        {
                            _IsPlugin = true;
                            _IsKnown = true;
                        }

                        // Only the first matching base style is applied, checked in this order.
                        if (pluginStyle.IsBaseStyleEmpty)
                        {
                            _IsEmpty = true;
                            _IsEddSpecified = true;
                            _IsKnown = true;
                        }
                        else if (pluginStyle.IsBaseStyleTable)
                        {
                            _IsTable = true;
                            _IsEddSpecified = true;
                            _IsKnown = true;
                        }
                        else if (pluginStyle.IsBaseStylePage)
                        {
                            _IsPage = true;
                            _IsEddSpecified = true;
                            _IsKnown = true;
                        }
                        else if (pluginStyle.IsBaseStyleGroup)
                        {
                            _IsGroup = true;
                            _IsEddSpecified = true;
                            _IsKnown = true;
                        }
                        else if (pluginStyle.IsBaseStyleWindow)
                        {
                            _IsWindow = true;
                            _IsEddSpecified = true;
                            _IsKnown = true;
                        }
                        else if (pluginStyle.IsBaseStyleDialog)
                        {
                            _IsDialog = true;
                            _IsEddSpecified = true;
                            _IsKnown = true;
                        }
                        else if (pluginStyle.IsBaseStyleMenu)
                        {
                            _IsMenu = true;
                            _IsEddSpecified = true;
                            _IsKnown = true;
                        }
                        else if (pluginStyle.IsBaseStyleCollection)
                        {
                            _IsCollection = true;
                            // A collection base style counts as known but not as
                            // specification-defined, matching the plain COLLECTION keyword.
                            _IsEddSpecified = false;
                            _IsKnown = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // fail silently. A custom style with invalid XML will be treated the same as an unknown plugin style.
                        Log.Error(this, "Failed to parse Plugin STYLE string.", ex);
                    }
                    
                }
        }

        #endregion

        #region Public members

        /// <summary>
        /// Indicates whether or not this style is recognized by the code.
        /// </summary>
        public bool IsKnown
        {
            get { return _IsKnown; }
        }

        /// <summary>
        /// Indicates whether or not one of the "styles defined by EDD spec" is specified.
        /// </summary>
        public bool IsEddSpecified
        {
            get { return _IsEddSpecified; }
        }

        /// <summary>
        /// Indicates whether or not the style is empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return _IsEmpty; }
        }

        /// <summary>
        /// Indicates whether or not the style is DIALOG
        /// </summary>
        public bool IsDialog
        {
            get { return _IsDialog; }
        }

        /// <summary>
        /// Indicates whether or not the style is WINDOW.
        /// </summary>
        public bool IsWindow
        {
            get { return _IsWindow; }
        }

        /// <summary>
        /// Indicates whether or not the style is PAGE.
        /// </summary>
        public bool IsPage
        {
            get { return _IsPage; }
        }

        /// <summary>
        /// Indicates whether or not the style is GROUP.
        /// </summary>
        public bool IsGroup
        {
            get { return _IsGroup; }
        }

        /// <summary>
        /// Indicates whether or not the style is MENU.
        /// </summary>
        public bool IsMenu
        {
            get { return _IsMenu; }
        }

        /// <summary>
        /// Indicates whether or not the style is TABLE.
        /// </summary>
        public bool IsTable
        {
            get { return _IsTable; }
        }

        /// <summary>
        /// Indicates whether or not the style is a custom plugin style.
        /// </summary>
        public bool IsPlugin 
        {
            get { return _IsPlugin; }
        }

        /// <summary>
        /// Indicates whether or not the style is COLLECTION.
        /// </summary>
        public bool IsCollection
        {
            get { return _IsCollection; }
        }

        /// <summary>
        /// Indicates whether or not the style is SEQUENCETABLE.
        /// </summary>
        public bool IsWizard
        {
            get { return _IsWizard; }
        }

        /// <summary>
        /// Indicates whether or not the style is NAMUR_STATUS.
        /// </summary>
        public bool IsNamur
        {
            get { return _IsNamur; }
        }

        /// <summary>
        /// Indicates whether or not the style is "IDENTIFICATION_AREA_LEFT_IMAGE".
        /// </summary>
        public bool IsIdentificationAreaLeftImage
        {
            get { return _IsIdentificationAreaLeftImage; }
        }

        /// <summary>
        /// Indicates whether or not the style is "IDENTIFICATION_AREA_RIGHT_IMAGE".
        /// </summary>
        public bool IsIdentificationAreaRightImage
        {
            get { return _IsIdentificationAreaRightImage; }
        }

        /// <summary>
        /// Indicates whether or not the style is "IDENTIFICATION_AREA_PARAMETERS".
        /// </summary>
        public bool IsIdentificationAreaParameters
        {
            get { return _IsIdentificationAreaParameters; }
        }

        /// <summary>
        /// Returns the parsed plugin style, or a default-constructed one when the style was a plain
        /// keyword, empty, or failed to parse.
        /// </summary>
        public TopLevelObjectStyle GetPluginStyle()
        {
            return _PluginStyle;
        }
        #endregion
    }
}
