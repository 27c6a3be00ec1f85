/*
 * Runs the real command-line entry, with standard output and error redirected to string writers
 * for inspection. Profiles are saved in the executable's folder, which all tests share, so every
 * test deletes them before and after it runs. SaveProfile creates a profile through the
 * new-profile command and then edits its fields through PrivenorApplication. The serial test
 * starts socat to join two pseudo-terminals and runs the program as a separate mono process,
 * reading the job from the far end.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Privenor.BrailleApplication;
using Xunit;

namespace Privenor.Tests
{
    /// <summary>
    /// Runs the program's commands through its entry, as a user does, over the executable's folder.
    /// </summary>
    public class ProgramTests : FolderTests
    {
        /// <summary>
        /// The folder where the program keeps profiles.xml.
        /// </summary>
        private static readonly string BasePath = Path.GetDirectoryName(typeof(Program).Assembly.Location);
        private readonly StringWriter _out = new StringWriter();
        private readonly StringWriter _error = new StringWriter();
        /// <summary>
        /// Captured before the constructor redirects the console, so Dispose can restore the
        /// writers.
        /// </summary>
        private readonly TextWriter _oldOut = Console.Out;
        private readonly TextWriter _oldError = Console.Error;

        public ProgramTests()
        {
            DeleteProfiles();
            Console.SetOut(_out);
            Console.SetError(_error);
        }

        public override void Dispose()
        {
            Console.SetOut(_oldOut);
            Console.SetError(_oldError);
            DeleteProfiles();
            base.Dispose();
        }

        private static void DeleteProfiles()
        {
            // The pattern matches both profiles.xml and profiles.old.xml.
            foreach (var file in Directory.GetFiles(BasePath, "profiles*.xml"))
                File.Delete(file);
        }

        private string[] OutputLines()
        {
            // Empty lines are dropped, so only printed text is compared.
            return _out.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Saves a new profile through the program, then edits it as a user edits profiles.xml.
        /// </summary>
        private static void SaveProfile(string name, Action<ApplicationProfile> edit)
        {
            // Main's result is not checked here. The edit goes through a separate application
            // instance, and saving it also writes profiles.old.xml.
            Program.Main(new[] { "new-profile", name });
            var application = new PrivenorApplication(BasePath);
            var profiles = application.GetProfiles().ToArray();
            edit(profiles.Single(p => p.Name == name));
            application.SaveProfiles(profiles);
        }

        private static void WithHeaders(ApplicationProfile profile)
        {
            // English translation, 5 lines of 16 cells, and a header with page number and section
            // title on every page.
            profile.Translator = "English";
            profile.LinesPerPage = 5;
            profile.CellsPerLine = 16;
            profile.FirstPageHeader = profile.OddPageHeader = profile.EvenPageHeader = true;
            profile.HeaderPageNumber = profile.HeaderSectionTitle = true;
        }

        [Fact]
        public void TranslateTurnsATextFileIntoBraillePages()
        {
            SaveProfile("Text", WithHeaders);
            var input = Path.Combine(_folder, "input.txt");
            var output = Path.Combine(_folder, "output.brl");
            File.WriteAllText(input, "Cats\nWe have 12 cats.\fThe end\n");

            // No encoding is given, so the input is read as UTF-8.
            Assert.Equal(0, Program.Main(new[] { "translate", "Text", input, output }));

            // Each header is 16 cells: ",cats", 9 spaces, then the page number. "We have 12 cats."
            // would need 17 cells, so it wraps. With the header that makes four lines before the
            // form feed, and "The end" goes on page 2.
            Assert.Equal(",cats         #a\n,cats\n,we have #ab\ncats4\n\f,cats         #b\n,the end\n",
                         File.ReadAllText(output));
            // A whole translation reports progress once, at 100%.
            Assert.Equal(new[] { "100%" }, OutputLines());
        }

        [Fact]
        public void TranslateTurnsAWordFileIntoBraillePages()
        {
            SaveProfile("Word", WithHeaders);
            var input = Path.Combine(_folder, "input.docx");
            var output = Path.Combine(_folder, "output.brl");
            WordDocuments.Write(input);

            // The options come after the values, which Run allows.
            Assert.Equal(0, Program.Main(new[] { "translate", "Word", input, output, "--keep-formatting", "--keep-alignment" }));

            // Keep-formatting adds a style sign before the bold run. Keep-alignment centers "mid"
            // with (16−3)/2 = 6 spaces.
            Assert.Equal(",title        #a\n,title\n,plain ^1bold\n      mid\n#a one\n" +
                         "\f,title        #b\n#b two\n_4 dot\n" +
                         "\f,title        #c\n,end\n", File.ReadAllText(output));
        }

        [Fact]
        public void ListShowsTheShippedConfigurations()
        {
            Assert.Equal(0, Program.Main(new[] { "list" }));

            var lines = OutputLines();
            // Sorted because the order of the listed names is not part of the check.
            Assert.Equal(new[] { "Arabic", "Arabic grade 2", "English", "French" },
                         lines[0].Substring("Translators: ".Length).Split(new[] { ", " }, StringSplitOptions.None).OrderBy(n => n));
            Assert.Equal("Embossers: Standard", lines[1]);
            // Contains is used because the device lines before this one depend on the machine.
            Assert.Contains("Baud rates: 2400, 4800, 9600, 19200, 31250, 38400, 57600, 115200", lines);
            Assert.Contains("Documents: Text Files|*.txt|Word 2007 and 2010 Files|*.docx|All files|*.*", lines);
        }

        [Fact]
        public void NewProfilesAreSavedAndListed()
        {
            Assert.Equal(0, Program.Main(new[] { "new-profile", "First" }));
            Assert.Equal(0, Program.Main(new[] { "new-profile", "Second" }));
            Assert.Equal(0, Program.Main(new[] { "profiles" }));

            // The second profile is added after the first one already saved.
            Assert.Equal(new[] { "First", "Second" }, OutputLines());
        }

        [Fact]
        public void EmbossSendsThePageRangeToTheProfilesPrinter()
        {
            // The false flag makes the device a printer, and SPOOL_DIR makes its job land in the
            // test folder.
            SaveProfile("Printer", p => p.Device = new DeviceDescriptor("Embosser", false));
            Environment.SetEnvironmentVariable("SPOOL_DIR", _folder);
            var input = Path.Combine(_folder, "input.brl");
            File.WriteAllText(input, "a\fb" + Environment.NewLine + "c\fd");

            // One copy of page 2 only. The pages are "a", "b⏎c" and "d".
            Assert.Equal(0, Program.Main(new[] { "emboss", "Printer", input, "1", "2", "2" }));

            // Only page 2, "b" and "c" with their line break, is sent, between the job's opening
            // bytes and a closing form feed.
            Assert.Equal("\u001b@b\r\nc\f", File.ReadAllText(Path.Combine(_folder, "Embosser")));
            Assert.Equal(new[] { "100%" }, OutputLines());
        }

        [Fact]
        public void EmbossSendsTheJobOverTheSerialLine()
        {
            // socat joins two pseudo-terminals: the program's port and the embosser's end.
            var port = Path.Combine(_folder, "port");
            var embosser = Path.Combine(_folder, "embosser");
            // socat creates the two terminals and links them at these two paths.
            var line = Process.Start("socat", string.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}", port, embosser));
            try
            {
                // Waits up to 100 × 50 ms, or 5 seconds, for both links to appear.
                for (var i = 0; i < 100 && !(File.Exists(port) && File.Exists(embosser)); i++)
                    Thread.Sleep(50);
                SaveProfile("Serial", p =>
                {
                    p.Device = new DeviceDescriptor(port, true);
                    p.StopBits = StopBits.One;
                });
                var input = Path.Combine(_folder, "input.brl");
                File.WriteAllText(input, "ab" + Environment.NewLine + "c\fd\fe");
                var copy = "\u001b@ab\r\nc\fd";
                // Two copies of two pages are separated by three form feeds and followed by one
                // more, as in the even-page case of the embosser tests.
                var job = copy + "\f\f\f" + copy + "\f";
                // The reader starts before the program so no byte is missed. It loops because one
                // Read can return fewer bytes than asked, and it stops at the job's exact length.
                var received = Task.Run(() =>
                {
                    var bytes = new byte[job.Length];
                    using (var stream = File.OpenRead(embosser))
                        for (var count = 0; count < bytes.Length; )
                            count += stream.Read(bytes, count, bytes.Length - count);
                    return bytes;
                });

                // Runs the program in its own mono process, with the modemlines.so library from
                // the program's folder preloaded through LD_PRELOAD.
                var start = new ProcessStartInfo("mono", string.Format("\"{0}\" emboss Serial \"{1}\" 2 1 2",
                                                                      typeof(Program).Assembly.Location, input))
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                };
                start.EnvironmentVariables["LD_PRELOAD"] = Path.Combine(BasePath, "modemlines.so");
                var program = Process.Start(start);
                // A program still running after 30 seconds is killed.
                if (!program.WaitForExit(30000))
                    program.Kill();
                var output = program.StandardOutput.ReadToEnd();

                Assert.Equal(0, program.ExitCode);
                Assert.True(received.Wait(10000));
                // Each byte is turned into one character, so the job is compared as single-byte
                // text.
                Assert.Equal(job, new string(received.Result.Select(b => (char) b).ToArray()));
                Assert.EndsWith("100%", output.TrimEnd());
            }
            finally
            {
                // socat is stopped even when an assertion fails.
                line.Kill();
            }
        }

        [Fact]
        public void PagesCountsFormFeedSeparatedPages()
        {
            var input = Path.Combine(_folder, "input.brl");
            // Two form feeds give three pages.
            File.WriteAllText(input, "a\fb\fc");

            Assert.Equal(0, Program.Main(new[] { "pages", input }));

            Assert.Equal(new[] { "3" }, OutputLines());
        }

        [Fact]
        public void BadCommandsPrintUsageAndErrorsTheirMessage()
        {
            Program.Main(new[] { "new-profile", "Saved" });
            var missing = Path.Combine(_folder, "missing.txt");

            // Four failures that print usage: no arguments, an unsaved profile, an unknown option,
            // and too few emboss values.
            Assert.Equal(1, Program.Main(new string[0]));
            Assert.Equal(1, Program.Main(new[] { "translate", "Unsaved", missing, missing }));
            Assert.Equal(1, Program.Main(new[] { "translate", "Saved", missing, missing, "--keep-nothing" }));
            Assert.Equal(1, Program.Main(new[] { "emboss", "Saved", missing }));
            Assert.Equal(4, _error.ToString().Split('\n').Count(l => l.StartsWith("usage: ")));

            // These arguments are valid, so Translate runs and throws on the missing file. Its
            // message, which names the path, is printed instead of the usage line.
            Assert.Equal(1, Program.Main(new[] { "translate", "Saved", missing, missing }));
            Assert.Contains(missing, _error.ToString());
        }
    }
}
