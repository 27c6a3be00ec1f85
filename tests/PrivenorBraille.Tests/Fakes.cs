/*
 * Shared helpers for the tests. FolderTests gives every test instance its own temporary folder and
 * deletes it on dispose, and the file-based test classes derive from it. RecordingProducer turns
 * each producer call into one text line, so a whole call sequence can be compared as one string.
 * UpperCaseTranslationService returns its queued strings upper-cased, in request order.
 * RecordingDevice keeps only the last job it was sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Privenor.Braille;

namespace Privenor.Tests
{
    /// <summary>
    /// Gives each test a folder of its own, deleted after it.
    /// </summary>
    public abstract class FolderTests : IDisposable
    {
        /// <summary>
        /// A random file name under the temp path, so every instance, and so every test, gets a
        /// different folder.
        /// </summary>
        protected readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        protected FolderTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public virtual void Dispose()
        {
            // The delete is recursive and removes everything the test wrote. Subclasses that
            // override Dispose must still call this.
            Directory.Delete(_folder, true);
        }
    }

    /// <summary>
    /// A producer that writes each call it gets as one line.
    /// </summary>
    public class RecordingProducer : IProducer
    {
        private readonly StringBuilder _calls = new StringBuilder();

        public void Reset() { _calls.AppendLine("reset"); }
        public void InsertNewPage() { _calls.AppendLine("page"); }
        /// <summary>
        /// Logged as "item LEVEL NUMBER TYPE", for example "item 1 2 Numeric".
        /// </summary>
        public void InsertListItemParagraph(int level, int itemNumber, ListTypes listType) { _calls.AppendLine(string.Format("item {0} {1} {2}", level, itemNumber, listType)); }
        public void InsertParagraph(LineAlignments alignment) { _calls.AppendLine("paragraph " + alignment); }
        public void InsertText(string text, TextStyles style) { _calls.AppendLine(string.Format("text {0} {1}", text, style)); }
        public void SetNextSectionTitle(string title) { _calls.AppendLine("title " + title); }
        /// <summary>
        /// Lines end with Environment.NewLine from AppendLine; tests replace it with "|" before
        /// comparing.
        /// </summary>
        public override string ToString() { return _calls.ToString(); }
    }

    /// <summary>
    /// A translation service that gives each queued string in upper case.
    /// </summary>
    public class UpperCaseTranslationService : ITranslationService
    {
        private readonly List<string> _requests = new List<string>();

        public void RequestTranslationOf(string str) { _requests.Add(str); }
        /// <summary>
        /// Each getter adds its own prefix ("#", "L", "A"), so the expected output shows which one
        /// a caller used.
        /// </summary>
        public string GetTranslationOfNumber(int number) { return "#" + number; }
        public string GetTranslationOfLatinLetter(int letterId) { return "L" + letterId; }
        public string GetTranslationOfArabicLetter(int letterId) { return "A" + letterId; }
        /// <summary>
        /// One translation per request, in the same order. ToArray takes a snapshot, so later
        /// requests do not change a list already returned.
        /// </summary>
        public IEnumerable<string> GetTranslatedStrings() { return _requests.Select(r => r.ToUpper()).ToArray(); }
        public string BoldSign { get { return "B"; } }
        public string ItalicSign { get { return "I"; } }
        public string UnderlineSign { get { return "U"; } }
        public string BulletSign { get { return "*"; } }
    }

    /// <summary>
    /// A device that keeps what it was last sent.
    /// </summary>
    public class RecordingDevice : IDevice
    {
        public string Text { get; private set; }
        public string CopySeparator { get; private set; }

        /// <summary>
        /// Copies and postamble are ignored, and each call overwrites the previous one.
        /// UpdateProgress is never called here.
        /// </summary>
        public void SendString(string text, int copies, string copySeparator, string jobPostamble)
        {
            Text = text;
            CopySeparator = copySeparator;
        }

        public Action<int> UpdateProgress { get; set; }
    }
}
