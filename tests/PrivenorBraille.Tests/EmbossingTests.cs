/*
 * Drives StandardEmbosser with marker strings in place of its preamble, postamble, line break and
 * page break, so the output shows where each one is placed. One test sends to a WindowsPrinter,
 * which writes a file named after the printer into the folder given by SPOOL_DIR. The others use a
 * RecordingDevice, to check page ranges and the separator placed between copies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Privenor.Braille;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Privenor.Tests
{
    public class EmbossingTests : FolderTests
    {
        private StandardEmbosser CreateEmbosser(IDevice device)
        {
            return new StandardEmbosser { JobPreamble = "<P>", JobPostamble = "<E>", LineBreak = "<L>", PageBreak = "<B>", Device = device };
        }

        private string WriteInput(string text)
        {
            var path = Path.Combine(_folder, "input.brl");
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void WindowsPrinterEmbossesEachCopyAsOneSpoolDocument()
        {
            Environment.SetEnvironmentVariable("SPOOL_DIR", _folder);
            var progress = new List<int>();
            var printer = new WindowsPrinter { PrinterName = "Embosser", UpdateProgress = progress.Add };
            var input = WriteInput("ab" + Environment.NewLine + "c\fd\fe");

            // Two copies of pages 1 to 2. The file's pages are "ab⏎c", "d" and "e", so "e" is left
            // out.
            CreateEmbosser(printer).Emboss(input, 2, 1, 2);

            var copy = "<P>ab<L>c<B>d";
            // The preamble starts each copy, but the postamble comes only once, at the end. With
            // an even page count of 2, three page breaks separate the copies.
            Assert.Equal(copy + "<B><B><B>" + copy + "<E>", File.ReadAllText(Path.Combine(_folder, "Embosser")));
            // Two copies give one report each, 50 and then 100.
            Assert.Equal(new[] { 50, 100 }, progress);
        }

        [Fact]
        public void APageRangeOutsideTheFileIsRefused()
        {
            var input = WriteInput("a\fb");
            var embosser = CreateEmbosser(new RecordingDevice());

            // First page 0, a first page after the last (2 to 1), and a last page beyond the
            // file's 2 pages are each refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => embosser.Emboss(input, 1, 0, 1));
            Assert.Throws<ArgumentOutOfRangeException>(() => embosser.Emboss(input, 1, 2, 1));
            Assert.Throws<ArgumentOutOfRangeException>(() => embosser.Emboss(input, 1, 1, 3));
        }

        [Fact]
        public void AnOddPageCountGetsOneMorePageBreakBetweenCopies()
        {
            var device = new RecordingDevice();
            var embosser = CreateEmbosser(device);
            embosser.Codepage = BrailleCodepage.US;

            // The three cells are converted through the US codepage to a, b and c. The device gets
            // one copy of the text and the separator, while the copy count is passed on
            // separately.
            embosser.Emboss(WriteInput("\u2801\f\u2803\f\u2809"), 2, 1, 3);

            Assert.Equal("<P>a<B>b<B>c", device.Text);
            Assert.Equal("<B><B><B><B>", device.CopySeparator);
        }
    }
}
