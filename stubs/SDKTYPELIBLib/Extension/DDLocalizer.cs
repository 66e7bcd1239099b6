// Stand-in for the SDK library's localizer: texts from the DTM's dictionary in its data folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SDKTYPELIBLib.Extension.InterModuleCommunication;

namespace SDKTYPELIBLib.Extension.Localization
{
    public static class DDLocalizer
    {
        /// <summary>
        /// Gives a bracketed key's text for the language from the dictionary in the data folder of
        /// the controller's SDK manager (Dictionary.&lt;language&gt;.xml, else Dictionary.xml); a key
        /// the dictionary lacks comes back without its brackets, other text as given.
        /// </summary>
        public static string Localize(string text, string languageId, SDKInteractionController controller)
        {
            if (text == null || !text.StartsWith("[") || !text.EndsWith("]"))
                return text;
            string value;
            return Dictionary(controller, languageId).TryGetValue(text, out value) ? value : text.Substring(1, text.Length - 2);
        }

        private static Dictionary<string, string> Dictionary(SDKInteractionController controller, string languageId)
        {
            ISDKManager manager = controller.Mediator as ISDKManager;
            string folder = manager == null ? null : manager.DDInformation.DataPath;
            string file = folder == null ? null : new[] { "Dictionary." + languageId + ".xml", "Dictionary.xml" }
                .Select(name => Path.Combine(folder, name)).FirstOrDefault(File.Exists);
            return file == null ? new Dictionary<string, string>() : XDocument.Load(file).Root.Elements("Text")
                .ToDictionary(e => (string)e.Attribute("Key"), e => e.Value);
        }
    }
}
