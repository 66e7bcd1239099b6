// Stand-in for the EDD custom style parser: a top level object's style given as XML.
using System;
using System.Xml;

namespace ZenbeFen.EddCustomStyle
{
    /// <summary>
    /// Style of a top level object, written as
    /// <c>&lt;STYLE BASE="PAGE"&gt;&lt;PLUGIN PROGID="..."/&gt;&lt;/STYLE&gt;</c>: a base style keyword
    /// (empty when the attribute is missing) and an optional plug-in definition.
    /// </summary>
    public class TopLevelObjectStyle
    {
        #region Constructors

        /// <summary>
        /// An empty style: no base style keyword and no plug-in.
        /// </summary>
        public TopLevelObjectStyle()
        {
            _BaseStyle = string.Empty;
        }

        /// <summary>
        /// Parses a style; text that is not well-formed XML throws an <see cref="XmlException"/>.
        /// </summary>
        public static TopLevelObjectStyle FromXml(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);

            TopLevelObjectStyle style = new TopLevelObjectStyle();
            style._BaseStyle = document.DocumentElement.GetAttribute("BASE").Trim();
            XmlElement plugin = (XmlElement)document.DocumentElement.SelectSingleNode("PLUGIN");
            style._IsPluginDefined = plugin != null;
            style._PluginProgId = plugin == null ? string.Empty : plugin.GetAttribute("PROGID");
            return style;
        }

        #endregion

        #region Public members

        public bool IsPluginDefined
        {
            get { return _IsPluginDefined; }
        }

        /// <summary>
        /// The ProgId of the plug-in module, empty without a plug-in.
        /// </summary>
        public string PluginProgId
        {
            get { return _PluginProgId; }
        }

        public bool IsBaseStyleEmpty
        {
            get { return _BaseStyle.Length == 0; }
        }

        public bool IsBaseStyleTable
        {
            get { return IsBaseStyle("TABLE"); }
        }

        public bool IsBaseStylePage
        {
            get { return IsBaseStyle("PAGE"); }
        }

        public bool IsBaseStyleGroup
        {
            get { return IsBaseStyle("GROUP"); }
        }

        public bool IsBaseStyleWindow
        {
            get { return IsBaseStyle("WINDOW"); }
        }

        public bool IsBaseStyleDialog
        {
            get { return IsBaseStyle("DIALOG"); }
        }

        public bool IsBaseStyleMenu
        {
            get { return IsBaseStyle("MENU"); }
        }

        public bool IsBaseStyleCollection
        {
            get { return IsBaseStyle("COLLECTION"); }
        }

        #endregion

        #region Private members

        private bool IsBaseStyle(string keyword)
        {
            return string.Compare(_BaseStyle, keyword, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        private string _BaseStyle;
        private bool _IsPluginDefined;
        private string _PluginProgId = string.Empty;

        #endregion
    }
}
