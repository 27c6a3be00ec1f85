/*
 * Checks that a LegacyTranslationService using the "tools" folder beside the test assembly returns
 * one braille string per queued input, in queue order, with empty inputs giving empty outputs.
 */
using System.IO;
using Privenor.Braille;
using Xunit;

namespace Privenor.Tests
{
    public class TranslationTests
    {
        /// <summary>
        /// The folder is found next to the built test assembly, so these tests need it copied to
        /// the build output.
        /// </summary>
        private static readonly string ToolsPath = Path.Combine(Path.GetDirectoryName(typeof(TranslationTests).Assembly.Location), "tools");

        [Theory]
        [InlineData(Languages.English, 0, "cat", "⠉⠁⠞")]
        [InlineData(Languages.French, 0, "élève", "⠿⠇⠮⠧⠑")]
        [InlineData(Languages.Arabic, 0, "مرحبا بالعالم", "⠍⠗⠱⠃⠁ ⠃⠁⠇⠷⠁⠇⠍")]
        [InlineData(Languages.Arabic, 2, "مرحبا بالعالم", "⠍⠗⠱⠃⠁ ⠃⠉⠷⠉⠍")]
        public void LegacyTranslationServiceGivesOneResultPerQueuedString(Languages language, int gradeLevel, string text, string braille)
        {
            var service = new LegacyTranslationService(ToolsPath) { Language = language, GradeLevel = gradeLevel };
            service.RequestTranslationOf(text);
            service.RequestTranslationOf("");
            // Two copies joined by a newline should come back as their translations joined by a
            // single space.
            service.RequestTranslationOf(text + "\n" + text);
            service.RequestTranslationOf("");

            Assert.Equal(new[] { braille, "", braille + " " + braille, "" }, service.GetTranslatedStrings());
        }
    }
}
