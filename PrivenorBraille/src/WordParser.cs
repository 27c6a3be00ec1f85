/*
 * Reads a .docx file and replays its paragraphs into a producer as plain, list-item, styled and
 * page-break content, then writes the producer's text to the output path. Every paragraph in the
 * main document part is visited in order, nested ones included. List numbering is resolved against
 * the numbering definitions, so the document stays open for the whole walk and is closed before
 * writing. The list counters and the title are cleared at the start of each Parse, so one instance
 * can parse several files in turn, but not at the same time.
 */
namespace Privenor.Braille
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Wordprocessing;
    using System.IO;


    public class WordParser : IParser
    {
        /// <summary>
        /// Counts the items seen so far for each list level and numbering id, keyed as "level
        /// numId"; this gives each list item its running number.
        /// </summary>
        private Dictionary<string, int> _listCounts;
        /// <summary>
        /// Open only during Parse; GetListItemInfo reads its numbering definitions.
        /// </summary>
        private WordprocessingDocument _wordDocument;
        /// <summary>
        /// Stays empty until a paragraph with run text supplies the section title.
        /// </summary>
        private string _title;

        public WordParser()
        {
            _listCounts = new Dictionary<string, int>();
        }

        public void Parse(string inputPath, string outputPath, IProducer producer)
        {
            Reset();
            // Opened read-only. The finally block closes it even if a paragraph throws, and that
            // happens before the output is written.
            _wordDocument = WordprocessingDocument.Open(inputPath, false);

            try
            {
                foreach (var paragraph in _wordDocument.MainDocumentPart.Document.Descendants<Paragraph>())
                {
                    ProcessParagraph(paragraph, producer);
                }
            }
            finally
            {
                _wordDocument.Close();
            }

            TextWriter writer = GetWriter(outputPath);
            writer.Write(producer.ToString());
            writer.Close();
        }

        public Encoding InputEncoding
        {
            get;
            set;
        }

        public bool KeepFormatting
        {
            get;
            set;
        }

        public bool KeepAlignment
        {
            get;
            set;
        }

        public bool NeedsInputEncoding
        {
            get { return false; }
        }

        public string FilesFilter
        {
            get { return "Word 2007 and 2010 Files|*.docx"; }
        }

        protected virtual TextWriter GetWriter(string outputPath)
        {
            return new StreamWriter(outputPath, false);
        }

        private void Reset()
        {
            _listCounts.Clear();
            _title = string.Empty;
        }

        /// <summary>
        /// List items take their level and running number from the numbering definitions and ignore
        /// alignment; other paragraphs get their alignment from GetParagraphAlignment.
        /// </summary>
        private void ProcessParagraph(Paragraph paragraph, IProducer producer)
        {
            LineAlignments alignment = GetParagraphAlignment(paragraph);
            ListItemInfo listInfo = GetListItemInfo(paragraph);

            if (listInfo != null)
            {
                producer.InsertListItemParagraph(listInfo.Level, listInfo.ItemNumber, listInfo.ListType);
            }
            else
            {
                producer.InsertParagraph(alignment);
            }

            // The first paragraph with any run text becomes the title. An empty paragraph leaves
            // _title empty, so it passes an empty title to the producer and the next paragraph is
            // tried.
            if (_title == string.Empty)
            {
                var title = string.Join("", paragraph.Descendants<Run>().Select(r => r.InnerText).ToArray());
                producer.SetNextSectionTitle(title);
                _title = title;
            }

            foreach (var run in paragraph.Descendants<Run>())
            {
                // A run containing a page break becomes a new page and its text is skipped. Any
                // other break stands in the text as a space.
                if (run.Descendants<Break>().Any(b => b.Type != null && b.Type.Value == BreakValues.Page))
                {
                    producer.InsertNewPage();
                    continue;
                }

                var style = GetTextStyle(run);
                // Text comes from every child element of the run, in order, and the style applies
                // to the whole run.
                producer.InsertText(string.Concat(run.ChildElements.Select(e => e is Break ? " " : e.InnerText).ToArray()), style);
            }
        }

        private LineAlignments GetParagraphAlignment(Paragraph paragraph)
        {
            // Without KeepAlignment, every paragraph is left-aligned whatever the document says.
            if (!KeepAlignment)
            {
                return LineAlignments.Left;
            }

            // A paragraph with no justification set counts as left-aligned.
            JustificationValues alignment = JustificationValues.Left;

            if (paragraph.ParagraphProperties != null && paragraph.ParagraphProperties.Justification != null)
            {
                alignment = paragraph.ParagraphProperties.Justification.Val;
            }

            LineAlignments leftRightMiddle = LineAlignments.Left;

            switch (alignment)
            {
                case JustificationValues.Left:
                    leftRightMiddle = LineAlignments.Left;
                    break;

                case JustificationValues.Center:
                    leftRightMiddle = LineAlignments.Middle;
                    break;

                case JustificationValues.Right:
                    leftRightMiddle = LineAlignments.Right;
                    break;

                // Any other justification, such as justified on both sides, falls back to Left.
                default:
                    leftRightMiddle = LineAlignments.Left;
                    break;
            }

            TextDirectionValues direction = TextDirectionValues.LefToRightTopToBottom;

            if (paragraph.ParagraphProperties != null && paragraph.ParagraphProperties.TextDirection != null)
            {
                direction = paragraph.ParagraphProperties.TextDirection.Val;
            }

            // With bottom-to-top text direction, left and right swap and centered stays as it is;
            // for example, right justification becomes Left.
            if (direction == TextDirectionValues.BottomToTopLeftToRight)
            {
                if (leftRightMiddle == LineAlignments.Left)
                {
                    leftRightMiddle = LineAlignments.Right;
                }
                else if (leftRightMiddle == LineAlignments.Right)
                {
                    leftRightMiddle = LineAlignments.Left;
                }
            }

            return leftRightMiddle;
        }

        private TextStyles GetTextStyle(Run run)
        {
            TextStyles textStyle = TextStyles.None;

            // Flags are set only when KeepFormatting is on, and each one by the presence of its
            // property element, so one run can be bold, italic and underlined at once.
            if (KeepFormatting && run.RunProperties != null)
            {
                if (run.RunProperties.Bold != null) { textStyle |= TextStyles.Bold; }
                if (run.RunProperties.Italic != null) { textStyle |= TextStyles.Italic; }
                if (run.RunProperties.Underline != null) { textStyle |= TextStyles.Underline; }
            }

            return textStyle;
        }

        private ListItemInfo GetListItemInfo(Paragraph paragraph)
        {
            // A document without a numbering part has no lists, so every paragraph is treated as
            // ordinary.
            if (_wordDocument.MainDocumentPart.NumberingDefinitionsPart == null)
            {
                return null;
            }

            var numbering = _wordDocument.MainDocumentPart.NumberingDefinitionsPart.Numbering;

            if (paragraph.ParagraphProperties != null && paragraph.ParagraphProperties.NumberingProperties != null)
            {
                var level = paragraph.ParagraphProperties.NumberingProperties.NumberingLevelReference.Val;
                var numId = paragraph.ParagraphProperties.NumberingProperties.NumberingId.Val;
                // For example, level 1 of numbering id 3 gives the key "1 3"; each level of each
                // list keeps its own count.
                var listKey = string.Format("{0} {1}", level.Value, numId.Value);

                // Counts never restart within a parse, so level 1 items under a second level 0
                // item continue from the earlier level 1 count. Each count also goes up before the
                // format is checked.
                if (!_listCounts.ContainsKey(listKey))
                {
                    _listCounts[listKey] = 0;
                }

                _listCounts[listKey]++;

                // Resolves the numbering instance to its abstract definition, then to the level
                // entry with the matching index, whose number format picks the list type.
                var nums = numbering.Descendants<NumberingInstance>().Where(n => n.NumberID.Value == numId.Value);
                var abstractNumber = nums.Select(n => n.AbstractNumId.Val).FirstOrDefault();
                // Numbering id zero, or one that names no instance, takes the paragraph out of any list.
                if (abstractNumber == null)
                {
                    return null;
                }
                var abstracts = numbering.Descendants<AbstractNum>().Where(n => n.AbstractNumberId.Value == abstractNumber.Value);

                var format = abstracts.Select(n => n.Descendants<Level>().Where(l => l.LevelIndex.Value == level.Value).Select(l => l.NumberingFormat.Val.Value).FirstOrDefault()).FirstOrDefault();
                ListItemInfo listInfo = null;

                switch (format)
                {
                    // Bullets give a bulleted list, and decimal numbering gives a numeric list.
                    case NumberFormatValues.Bullet:
                        listInfo = new ListItemInfo(level, _listCounts[listKey], ListTypes.Bulleted);
                        break;

                    case NumberFormatValues.Decimal:
                        listInfo = new ListItemInfo(level, _listCounts[listKey], ListTypes.Numeric);
                        break;

                    // ArabicAlpha numbering gives the Arabic-letter list type.
                    case NumberFormatValues.ArabicAlpha:
                        listInfo = new ListItemInfo(level, _listCounts[listKey], ListTypes.AlphabeticalArabic);
                        break;

                    case NumberFormatValues.LowerLetter:
                        listInfo = new ListItemInfo(level, _listCounts[listKey], ListTypes.AlphabeticalLatin);
                        break;

                    // Upper-case letters share the Latin-letter list type with lower-case, so the
                    // case is not passed on.
                    case NumberFormatValues.UpperLetter:
                        listInfo = new ListItemInfo(level, _listCounts[listKey], ListTypes.AlphabeticalLatin);
                        break;

                    // Roman numbering and any other format give no list info, so the paragraph is
                    // emitted as an ordinary one, with its alignment.
                    case NumberFormatValues.UpperRoman:
                    case NumberFormatValues.LowerRoman:
                        break;
                }

                return listInfo;
            }

            return null;
        }
    }
}
