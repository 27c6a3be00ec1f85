using System;
using System.Collections.Generic;
using System.IO;
using Privenor.Braille;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Privenor.Tests
{
    public class EmbossingTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public EmbossingTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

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

            CreateEmbosser(printer).Emboss(input, 2, 1, 2);

            var copy = "<P>ab<L>c<B>d";
            Assert.Equal(copy + "<B><B><B>" + copy + "<E>", File.ReadAllText(Path.Combine(_folder, "Embosser")));
            Assert.Equal(new[] { 50, 100 }, progress);
        }
    }
}
