/*
 * Runs TextParser and WordParser into a RecordingProducer and compares the logged call sequence.
 * The parser writes that log to the output file. Word inputs are built with the WordDocuments
 * helpers, paragraph by paragraph.
 */
using System;
using System.IO;
using System.Text;
using DocumentFormat.OpenXml.Wordprocessing;
using Privenor.Braille;
using Xunit;

namespace Privenor.Tests
{
    public class ParserTests : FolderTests
    {

        /// <summary>
        /// Parses into a recording producer and gives its calls, which the parser writes out.
        /// </summary>
        private string Parse(IParser parser, string input)
        {
            var output = Path.Combine(_folder, "output.txt");
            parser.Parse(input, output, new RecordingProducer());
            // Line ends become "|", so a whole run compares as one string.
            return File.ReadAllText(output).Replace(Environment.NewLine, "|");
        }

        [Fact]
        public void TextParserMakesPagesWithTheFirstLineAsTitle()
        {
            var input = Path.Combine(_folder, "input.txt");
            // Expected: a reset, then the first line "Title" as both section title and first
            // paragraph. "  b " is trimmed to "b", and each form feed, as well as the end of the
            // file, gives a page.
            File.WriteAllText(input, "Title\n  b \fc", Encoding.UTF8);

            Assert.Equal("reset|title Title|paragraph Left|text Title None|paragraph Left|text b None|page|" +
                         "paragraph Left|text c None|page|",
                         Parse(new TextParser { InputEncoding = Encoding.UTF8 }, input));
            // With KeepAlignment the spaces around "b" stay, so "text " + "  b " + " None" is
            // logged.
            Assert.Contains("text   b  None", Parse(new TextParser { InputEncoding = Encoding.UTF8, KeepAlignment = true }, input));
        }

        [Fact]
        public void WordParserNumbersListItemsPerLevelAndList()
        {
            var input = Path.Combine(_folder, "input.docx");
            WordDocuments.Write(input,
                                WordDocuments.Paragraph(WordDocuments.ListItem(0, 1), new Run(new Text("a"))),
                                WordDocuments.Paragraph(WordDocuments.ListItem(1, 1), new Run(new Text("b"))),
                                WordDocuments.Paragraph(WordDocuments.ListItem(0, 0), new Run(new Text("c"))),
                                WordDocuments.Paragraph(WordDocuments.ListItem(0, 1), new Run(new Text("d"))),
                                WordDocuments.Paragraph(WordDocuments.ListItem(0, 2), new Run(new Text("e"))));

            // The second ListItem argument keeps its own count per level. "d" is 2 because the
            // nested "b" and the non-list "c" do not reset the count of "a". "e", with another
            // second argument, starts again at 1 as Bulleted. The title "a" is set after its item
            // call.
            Assert.Equal("item 0 1 Numeric|title a|text a None|item 1 1 Numeric|text b None|paragraph Left|text c None|" +
                         "item 0 2 Numeric|text d None|item 0 1 Bulleted|text e None|",
                         Parse(new WordParser(), input));
        }

        [Fact]
        public void WordParserKeepsAlignmentAndStylesOnlyWhenAskedAndBreaksPages()
        {
            var input = Path.Combine(_folder, "input.docx");
            WordDocuments.Write(input,
                                WordDocuments.Paragraph(new ParagraphProperties(new Justification { Val = JustificationValues.Center }),
                                                        new Run(new RunProperties(new Bold(), new Italic()), new Text("a"))),
                                WordDocuments.Paragraph(new ParagraphProperties(new TextDirection { Val = TextDirectionValues.BottomToTopLeftToRight },
                                                                                new Justification { Val = JustificationValues.Right }),
                                                        new Run(new RunProperties(new Underline()), new Text("b")),
                                                        new Run(new Break { Type = BreakValues.Page }, new Text("skipped")),
                                                        new Run(new Text("c"), new Break(), new Text("d"))));

            // Without options, alignment is Left and style None. The run holding the page break
            // loses its text "skipped", and a plain break inside a run becomes the space in "c d".
            Assert.Equal("paragraph Left|title a|text a None|paragraph Left|text b None|page|text c d None|",
                         Parse(new WordParser(), input));
            // Center becomes Middle and the run's bold and italic are combined. The bottom-to-top
            // paragraph stays Left even though it is right-justified, while its underline is kept.
            Assert.Equal("paragraph Middle|title a|text a Bold, Italic|paragraph Left|text b Underline|page|text c d None|",
                         Parse(new WordParser { KeepAlignment = true, KeepFormatting = true }, input));
        }
    }
}
