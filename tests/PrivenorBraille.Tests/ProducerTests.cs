/*
 * Checks TextProducer's page layout against fixed parameters and stub number and letter getters.
 * It also checks TransactionalTextProducer, which records producer calls, translates titles and
 * texts through a translation service, and replays everything in order into an inner producer.
 */
using System;
using Privenor.Braille;
using Xunit;

namespace Privenor.Tests
{
    public class TextProducerTests
    {
        /// <summary>
        /// Each test starts from 8 characters per line and a list marker format of "{0} ", then
        /// changes only what it needs. The getters prefix their number so the output shows which
        /// one was used.
        /// </summary>
        private static TextProducer Create(Action<TextProducerParameters> configure)
        {
            var parameters = new TextProducerParameters { CharactersPerLine = 8, ListItemFormat = "{0} " };
            configure(parameters);
            return new TextProducer(parameters) { NumberGetter = n => "#" + n, AlphabetGetter = n => "L" + n, ArabicAlphabetGetter = n => "A" + n };
        }

        /// <summary>
        /// A "\f" argument stands for a page break. Any other string becomes a Left paragraph of
        /// unstyled text.
        /// </summary>
        private static string Produce(TextProducer producer, params string[] paragraphs)
        {
            foreach (var paragraph in paragraphs)
            {
                if (paragraph == "\f")
                {
                    producer.InsertNewPage();
                    continue;
                }
                producer.InsertParagraph(LineAlignments.Left);
                producer.InsertText(paragraph, TextStyles.None);
            }
            return producer.ToString().Replace(Environment.NewLine, "|");
        }

        [Fact]
        public void PagesHoldLinesPerPageAndStartWithAFormFeed()
        {
            // Two lines fill page 1, so "c" opens page 2 with a form feed. Two page breaks in a
            // row give only one form feed before "d", so no empty page is produced.
            Assert.Equal("a|b|\fc|\fd|", Produce(Create(p => p.LinesPerPage = 2), "a", "b", "c", "\f", "\f", "d"));
        }

        [Fact]
        public void HeadersFollowTheFirstOddAndEvenSettings()
        {
            var producer = Create(p =>
            {
                p.LinesPerPage = 2;
                p.FirstPageHeader = p.EvenPageHeader = true;
                p.HeaderPageNumber = p.HeaderSectionTitle = true;
            });
            producer.SetNextSectionTitle("T");

            // Headers appear on the first and even pages but not on odd page 3, which holds "c"
            // and "d". Each header takes one line and puts the title left and the number right
            // within 8 characters, "T" + 5 spaces + "#1".
            Assert.Equal("T     #1|a|\fT     #2|b|\fc|d|", Produce(producer, "a", "\f", "b", "\f", "c", "d"));
        }

        [Fact]
        public void MarginsPadEveryPage()
        {
            // Each page starts with one empty line for the heading margin, and each text line gets
            // two leading spaces for the binding margin.
            Assert.Equal("|  a|\f|  b|", Produce(Create(p =>
            {
                p.BindingMargin = 2;
                p.HeadingMargin = 1;
                p.LinesPerPage = 1;
            }), "a", "b"));
        }

        [Fact]
        public void ListItemsAreIndentedByLevelAndMarkedByType()
        {
            var producer = Create(p => p.BulletSign = "*");
            producer.InsertListItemParagraph(0, 1, ListTypes.Bulleted);
            producer.InsertText("x", TextStyles.None);
            producer.InsertListItemParagraph(1, 2, ListTypes.Numeric);
            producer.InsertText("x", TextStyles.None);
            producer.InsertListItemParagraph(1, 3, ListTypes.AlphabeticalLatin);
            producer.InsertText("x", TextStyles.None);
            producer.InsertListItemParagraph(2, 4, ListTypes.AlphabeticalArabic);
            producer.InsertText("x", TextStyles.None);

            // Each level adds one space of indent. Bulleted ignores its number and shows the
            // bullet sign, while Numeric, Latin and Arabic items use their own getter, each
            // followed by the format's space.
            Assert.Equal("* x| #2 x| L3 x|  A4 x|", Produce(producer));
        }

        [Fact]
        public void StyleSignsGoBeforeTheRunInTheirOrder()
        {
            var producer = Create(p =>
            {
                p.BoldSign = "B";
                p.ItalicSign = "I";
                p.UnderlineSign = "U";
            });
            producer.InsertText("x", TextStyles.Underline | TextStyles.Italic | TextStyles.Bold);
            producer.InsertText("y", TextStyles.Italic);

            // Signs always come in the order bold, italic, underline, whatever the flag order.
            // Each run gets its own signs, and both runs share one line.
            Assert.Equal("BIUxIy|", Produce(producer));
        }

        [Fact]
        public void EmptyParagraphsStayOnlyWithKeepEmptyLines()
        {
            // The empty middle paragraph disappears unless KeepEmptyLines is set, in which case it
            // leaves a blank line.
            Assert.Equal("a|b|", Produce(Create(p => { }), "a", "", "b"));
            Assert.Equal("a||b|", Produce(Create(p => p.KeepEmptyLines = true), "a", "", "b"));
        }

        [Fact]
        public void NegativeSizesAreRefused()
        {
            // The setters themselves throw, at assignment.
            Assert.Throws<ArgumentOutOfRangeException>(() => new TextProducerParameters { LinesPerPage = -1 });
            Assert.Throws<ArgumentOutOfRangeException>(() => new TextProducerParameters { CharactersPerLine = -1 });
        }
    }

    public class TransactionalTextProducerTests
    {
        [Fact]
        public void ReplaysTheCallsInOrderWithOneTranslationForEachTextAndTitle()
        {
            var producer = new TransactionalTextProducer(new RecordingProducer(), new UpperCaseTranslationService());
            producer.SetNextSectionTitle("t");
            producer.InsertParagraph(LineAlignments.Middle);
            producer.InsertText("a", TextStyles.Bold);
            producer.InsertNewPage();
            producer.InsertListItemParagraph(1, 2, ListTypes.Numeric);
            producer.InsertText("b", TextStyles.None);

            // Every call reaches the inner producer in its original order. Only the title and the
            // texts pass through the service and come back upper-cased, while styles, alignment
            // and list arguments are unchanged.
            Assert.Equal("title T|paragraph Middle|text A Bold|page|item 1 2 Numeric|text B None|",
                         producer.ToString().Replace(Environment.NewLine, "|"));
        }

        [Fact]
        public void ResetDropsTheTextBeforeItAndASecondCallGivesTheSameResult()
        {
            var producer = new TransactionalTextProducer(new RecordingProducer(), new UpperCaseTranslationService());
            producer.InsertText("a", TextStyles.None);
            producer.Reset();
            producer.InsertText("b", TextStyles.None);

            // Text given before Reset is dropped. A second ToString gives the same log, so
            // replaying does not add calls twice.
            Assert.Equal("reset|text B None|", producer.ToString().Replace(Environment.NewLine, "|"));
            Assert.Equal("reset|text B None|", producer.ToString().Replace(Environment.NewLine, "|"));
        }
    }
}
