/*
 * Builds small Word documents with the Open XML SDK for the parser's tests. Write(path,
 * paragraphs) creates the package, puts the paragraphs in the body and adds a numbering part. The
 * Paragraph and ListItem helpers build those paragraphs. ListItem's numId must be 1 (decimal) or 2
 * (bullet), and its level must be 0 or 1, to match what the numbering part defines.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Privenor.Tests
{
    /// <summary>
    /// Writes Word documents for the parser's tests.
    /// </summary>
    public static class WordDocuments
    {
        /// <summary>
        /// A heading, a bold run, a centred paragraph, two numbered items, one bulleted item, and
        /// a page break before a last paragraph.
        /// </summary>
        public static void Write(string path)
        {
            // Preserve keeps the trailing space of "Plain ", so the two runs read "Plain bold".
            // ListItem(0, 1) gives decimal items, and ListItem(0, 2) gives the bulleted one.
            Write(path,
                  Paragraph(null, new Run(new Text("Title"))),
                  Paragraph(null, new Run(new Text("Plain ") { Space = SpaceProcessingModeValues.Preserve }),
                            new Run(new RunProperties(new Bold()), new Text("bold"))),
                  Paragraph(new ParagraphProperties(new Justification { Val = JustificationValues.Center }), new Run(new Text("mid"))),
                  Paragraph(ListItem(0, 1), new Run(new Text("one"))),
                  Paragraph(ListItem(0, 1), new Run(new Text("two"))),
                  Paragraph(ListItem(0, 2), new Run(new Text("dot"))),
                  Paragraph(null, new Run(new Break { Type = BreakValues.Page })),
                  Paragraph(null, new Run(new Text("End"))));
        }

        public static void Write(string path, params Paragraph[] paragraphs)
        {
            using (var document = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
            {
                var main = document.AddMainDocumentPart();
                main.Document = new Document(new Body(paragraphs));
                var numbering = main.AddNewPart<NumberingDefinitionsPart>();
                // Instance 1 points to abstract definition 0 (decimal), and instance 2 points to
                // definition 1 (bullet). A paragraph's NumberingId refers to these instance ids,
                // not to the abstract ids.
                numbering.Numbering = new Numbering(
                    AbstractNum(0, NumberFormatValues.Decimal),
                    AbstractNum(1, NumberFormatValues.Bullet),
                    new NumberingInstance(new AbstractNumId { Val = 0 }) { NumberID = 1 },
                    new NumberingInstance(new AbstractNumId { Val = 1 }) { NumberID = 2 });
            }
        }

        public static Paragraph Paragraph(ParagraphProperties properties, params Run[] runs)
        {
            var paragraph = new Paragraph();
            // Properties are appended before the runs because the WordprocessingML schema puts a
            // paragraph's properties first.
            if (properties != null)
                paragraph.Append(properties);
            paragraph.Append(runs);
            return paragraph;
        }

        public static ParagraphProperties ListItem(int level, int numId)
        {
            return new ParagraphProperties(new NumberingProperties(new NumberingLevelReference { Val = level },
                                                                   new NumberingId { Val = numId }));
        }

        /// <summary>
        /// Levels 0 and 1 share one format, so a nested item uses the same format as its parent.
        /// </summary>
        private static AbstractNum AbstractNum(int id, NumberFormatValues format)
        {
            return new AbstractNum(new Level(new NumberingFormat { Val = format }) { LevelIndex = 0 },
                                   new Level(new NumberingFormat { Val = format }) { LevelIndex = 1 }) { AbstractNumberId = id };
        }
    }
}
