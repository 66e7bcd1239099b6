/*
 * Checks how a new DTM finds and reads its configuration file. The file may sit in the data path,
 * with or without a schema beside it, or in the device type folder below the data path when the
 * data path has none. Describe joins name, version and date so that one comparison covers all
 * three. Settings that are missing or unreadable fall back to a default name, a default version
 * and the assembly's build time.
 */
using System;
using System.IO;
using DDFDTFrameWork;
using Xunit;

namespace HartDtm.Tests.Dtm
{
    /// <summary>
    /// DTM-Configuration.xml as DDFDTFrameWorkMain finds and reads it.
    /// </summary>
    public class ConfigurationFileTests
    {
        /// <summary>
        /// A configuration with name, version and date settings, which the schema below also
        /// accepts.
        /// </summary>
        private const string Settings =
            "<Configuration><Setting name='DtmName' value='Test DTM'/><Setting name='DtmVersion' value='2.0'/>" +
            "<Setting name='DtmDate' value='2020-02-29'/></Configuration>";

        private const string Schema =
            "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='Configuration'><xs:complexType><xs:sequence>" +
            "<xs:element name='Setting' maxOccurs='unbounded'><xs:complexType><xs:attribute name='name'/><xs:attribute name='value'/>" +
            "</xs:complexType></xs:element></xs:sequence></xs:complexType></xs:element></xs:schema>";

        [Fact]
        public void SettingsAreReadWithAndWithoutASchema()
        {
            using (DtmSetup setup = new DtmSetup())
            {
                setup.UseDataPath("DTM-Configuration.xml", Settings);
                Assert.Equal("Test DTM 2.0 2020-02-29", Describe(new DDFDTFrameWorkMain()));

                // Adding a schema beside the file leaves the result unchanged, so this file passes
                // validation.
                setup.UseDataPath("DTM-Configuration.xsd", Schema);
                Assert.Equal("Test DTM 2.0 2020-02-29", Describe(new DDFDTFrameWorkMain()));
            }
        }

        [Fact]
        public void TheDeviceTypeFolderIsSearchedWhenTheDataPathHasNoFile()
        {
            using (DtmSetup setup = new DtmSetup())
            {
                // The file lies two DT1 folders deep, and the DTM still finds it.
                setup.UseDataPath(@"DT1\DT1\DTM-Configuration.xml", Settings);

                Assert.Equal("Test DTM 2.0 2020-02-29", Describe(new DDFDTFrameWorkMain()));
            }
        }

        [Fact]
        public void MissingSettingsFallBackToTheDefaultNameAndTheLinkTime()
        {
            using (DtmSetup setup = new DtmSetup())
            {
                // The date cannot be parsed, and the name and version settings are missing.
                setup.UseDataPath("DTM-Configuration.xml", "<Configuration><Setting name='DtmDate' value='not a date'/></Configuration>");
                CWGenericBase.InformationInfo info = new DDFDTFrameWorkMain().GetInformation();

                Assert.Equal("DTM-HART", info.Name);
                Assert.Equal("1.00.00.00", info.Version);
                // The fallback date must lie within the five minutes before the DTM assembly's
                // last write time.
                DateTime built = File.GetLastWriteTime(typeof(DDFDTFrameWorkMain).Assembly.Location);
                Assert.InRange(info.Date, built.AddMinutes(-5), built);
            }
        }

        private static string Describe(DDFDTFrameWorkMain dtm)
        {
            CWGenericBase.InformationInfo info = dtm.GetInformation();
            // The date is formatted as year-month-day so that it compares with the DtmDate setting
            // text.
            return string.Format("{0} {1} {2:yyyy-MM-dd}", info.Name, info.Version, info.Date);
        }
    }
}
