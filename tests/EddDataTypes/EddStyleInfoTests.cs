/*
 * Checks how EddStyleInfo reads a STYLE string: a plain keyword, null, an unknown word, or an XML
 * STYLE element with an optional BASE attribute and PLUGIN child. Each case is judged by which
 * boolean Is* flags are set, as read by reflection in SetFlags, alongside the separate IsKnown,
 * IsEmpty and IsEddSpecified states. TraceCapture is used where a parse failure has to be logged
 * instead of thrown.
 */
using Xunit;
using ZenbeFen.GenericUI.Data.EddDataTypes;

namespace HartDtm.Tests.EddDataTypes
{
    public class EddStyleInfoTests
    {
        /// <summary>
        /// Keywords match regardless of case, and each one sets exactly one flag; SEQUENCETABLE
        /// sets Wizard and NAMUR_STATUS sets Namur. The last six are known but not EDD-specified.
        /// </summary>
        [Theory]
        [InlineData("table", "Table", true)]
        [InlineData("PAGE", "Page", true)]
        [InlineData("Group", "Group", true)]
        [InlineData("WINDOW", "Window", true)]
        [InlineData("dialog", "Dialog", true)]
        [InlineData("MENU", "Menu", true)]
        [InlineData("SEQUENCETABLE", "Wizard", false)]
        [InlineData("IDENTIFICATION_AREA_LEFT_IMAGE", "IdentificationAreaLeftImage", false)]
        [InlineData("IDENTIFICATION_AREA_RIGHT_IMAGE", "IdentificationAreaRightImage", false)]
        [InlineData("IDENTIFICATION_AREA_PARAMETERS", "IdentificationAreaParameters", false)]
        [InlineData("NAMUR_STATUS", "Namur", false)]
        [InlineData("COLLECTION", "Collection", false)]
        public void EachKeywordSetsItsOwnFlagOnly(string style, string flag, bool eddSpecified)
        {
            EddStyleInfo info = new EddStyleInfo(style);

            Assert.Equal(new[] { flag }, SetFlags(info));
            Assert.True(info.IsKnown);
            Assert.False(info.IsEmpty);
            Assert.Equal(eddSpecified, info.IsEddSpecified);
        }

        [Fact]
        public void NoStyleIsKnownEmptyAndSpecified()
        {
            // Null counts as known, empty and EDD-specified, with no flags and no plugin.
            EddStyleInfo info = new EddStyleInfo(null);

            Assert.True(info.IsKnown && info.IsEmpty && info.IsEddSpecified);
            Assert.Empty(SetFlags(info));
            Assert.False(info.GetPluginStyle().IsPluginDefined);
        }

        [Fact]
        public void AnUnknownStyleThatIsNotXmlIsLoggedNotThrown()
        {
            using (TraceCapture trace = new TraceCapture())
            {
                // FANCY is not a keyword, and reading it as a plugin STYLE string fails. That
                // failure is traced as an error, and the object is still built, unknown and not
                // empty.
                EddStyleInfo info = new EddStyleInfo("FANCY");

                Assert.False(info.IsKnown);
                Assert.False(info.IsEmpty);
                Assert.Empty(SetFlags(info));
                Assert.Contains("[ERROR] EddStyleInfo: Failed to parse Plugin STYLE string.", trace.Text);
            }
        }

        [Fact]
        public void APluginStyleTakesItsBaseStyle()
        {
            // BASE follows the keyword rules, so lower-case page sets Page, and a PLUGIN child
            // adds the Plugin flag. Without BASE the style stays empty yet known. A BASE of
            // COLLECTION with no PLUGIN sets only Collection and is not EDD-specified.
            EddStyleInfo page = new EddStyleInfo("<STYLE BASE=\"page\"><PLUGIN PROGID=\"Some.Module\"/></STYLE>");
            EddStyleInfo bare = new EddStyleInfo("<STYLE><PLUGIN PROGID=\"Some.Module\"/></STYLE>");
            EddStyleInfo collection = new EddStyleInfo("<STYLE BASE=\"COLLECTION\"/>");

            Assert.Equal(new[] { "Page", "Plugin" }, SetFlags(page));
            Assert.True(page.IsKnown && page.IsEddSpecified && page.GetPluginStyle().IsPluginDefined);
            Assert.Equal(new[] { "Plugin" }, SetFlags(bare));
            Assert.True(bare.IsEmpty && bare.IsKnown);
            Assert.Equal(new[] { "Collection" }, SetFlags(collection));
            Assert.True(collection.IsKnown);
            Assert.False(collection.IsEddSpecified);
        }

        [Fact]
        public void XmlWithAnUnknownBaseStyleAndNoPluginStaysUnknown()
        {
            // An unknown BASE with no PLUGIN child leaves no flags set and the style unknown.
            EddStyleInfo info = new EddStyleInfo("<STYLE BASE=\"FANCY\"/>");

            Assert.False(info.IsKnown);
            Assert.Empty(SetFlags(info));
        }

        /// <summary>
        /// Names the style flags that are set, as the property names less their "Is" prefix.
        /// </summary>
        private static string[] SetFlags(EddStyleInfo info)
        {
            // Every public property is cast to bool and loses its first two characters, so IsPage
            // becomes Page; a public property that is not bool would make the cast throw. Known,
            // EddSpecified and Empty are states, not style flags, so they are skipped. Sorting
            // makes the result independent of reflection order.
            System.Collections.Generic.List<string> flags = new System.Collections.Generic.List<string>();
            foreach (System.Reflection.PropertyInfo property in typeof(EddStyleInfo).GetProperties())
            {
                string name = property.Name.Substring(2);
                if (name != "Known" && name != "EddSpecified" && name != "Empty" && (bool)property.GetValue(info, null))
                {
                    flags.Add(name);
                }
            }
            flags.Sort();
            return flags.ToArray();
        }
    }
}
