/*
 * Checks how XmlRegistry reads embosser configurations from XML and how PrivenorApplication stores
 * profiles. It also checks that the application refuses to translate or emboss without a current
 * profile, and that an unknown file extension is read as plain text.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Privenor.Braille;
using Privenor.BrailleApplication;
using Xunit;

namespace Privenor.Tests
{
    public class XmlRegistryTests
    {
        /// <summary>
        /// Adds one XML configuration per preamble, each named "Embosser" and typed as a standard
        /// embosser. Each preamble is a space-separated list of character codes.
        /// </summary>
        private static XmlRegistry<IEmbosser> Registry(params string[] preambles)
        {
            var registry = new XmlRegistry<IEmbosser>();
            foreach (var preamble in preambles)
                registry.AddConfiguration(new StringReader(string.Format(
                    "<ConfigurationObjectOfIEmbosser xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:type=\"CoStandardEmbosser\">" +
                    "<Name>Embosser</Name><JobPreamble>{0}</JobPreamble></ConfigurationObjectOfIEmbosser>", preamble)));
            return registry;
        }

        [Fact]
        public void ALaterConfigurationOfTheSameNameReplacesTheEarlier()
        {
            var registry = Registry("65", "66 67");

            Assert.Equal(new[] { "Embosser" }, registry.Configurations);
            // The second "Embosser" replaces the first, so only one name is listed, and its codes
            // 66 and 67 give the preamble "BC".
            Assert.Equal("BC", ((StandardEmbosser) registry.CreateInstance("Embosser")).JobPreamble);
        }

        [Fact]
        public void AnUnknownNameGivesNull()
        {
            Assert.Null(Registry("65").CreateInstance("Other"));
        }

        [Fact]
        public void ACodeListWithANonNumberGivesAnEmptyString()
        {
            // One item that is not a number empties the whole preamble instead of keeping the "27"
            // before it.
            Assert.Equal("", ((StandardEmbosser) Registry("27 x").CreateInstance("Embosser")).JobPreamble);
        }
    }

    public class PrivenorApplicationTests : FolderTests
    {
        private readonly PrivenorApplication _application;

        /// <summary>
        /// The application is built over a fresh temporary folder that holds empty translators and
        /// embossers folders.
        /// </summary>
        public PrivenorApplicationTests()
        {
            Directory.CreateDirectory(Path.Combine(_folder, "translators"));
            Directory.CreateDirectory(Path.Combine(_folder, "embossers"));
            _application = new PrivenorApplication(_folder);
        }

        [Fact]
        public void ProfilesSavedTwiceReadBackAndKeepTheOldFile()
        {
            // No profiles file exists yet, so reading gives an empty list instead of failing.
            Assert.Empty(_application.GetProfiles());
            _application.SaveProfiles(new[] { new ApplicationProfile { Name = "A" } });
            _application.SaveProfiles(new[] { new ApplicationProfile { Name = "A" }, new ApplicationProfile { Name = "B", LinesPerPage = 7 } });

            var profiles = _application.GetProfiles().ToArray();
            Assert.Equal(new[] { "A", "B" }, profiles.Select(p => p.Name));
            Assert.Equal(7, profiles[1].LinesPerPage);
            // The second save keeps the first file's content as profiles.old.xml, so the old file
            // has A but not B.
            var old = File.ReadAllText(Path.Combine(_folder, "profiles.old.xml"));
            Assert.Contains("<Name>A</Name>", old);
            Assert.DoesNotContain("<Name>B</Name>", old);
        }

        [Fact]
        public void TranslateAndEmbossNeedACurrentProfile()
        {
            var input = Path.Combine(_folder, "input.txt");

            // The input file is never created, so the profile check must come before any file
            // access. Both calls throw a plain Exception with this exact message.
            Assert.Equal("No profile.", Assert.Throws<Exception>(() => _application.Translate(input, input, Encoding.UTF8, false, false, false, null)).Message);
            Assert.Equal("No profile.", Assert.Throws<Exception>(() => _application.Emboss(input, 1, 1, 1, null)).Message);
        }

        [Fact]
        public void AnUnknownExtensionIsTranslatedAsText()
        {
            // This test uses the executable's folder so that the English translator found there
            // can be used.
            var application = new PrivenorApplication(Path.GetDirectoryName(typeof(Program).Assembly.Location));
            application.SetCurrentProfile(new ApplicationProfile { Translator = "English" });
            var input = Path.Combine(_folder, "input.unknown");
            var output = Path.Combine(_folder, "output.brl");
            File.WriteAllText(input, "Hi");

            application.Translate(input, output, Encoding.UTF8, false, false, false, null);

            // "Hi" in a file with an unrecognized extension comes out as one line, ",hi".
            Assert.Equal(",hi\n", File.ReadAllText(output));
        }
    }
}
