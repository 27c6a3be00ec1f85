/*
 * Prepares a text file whose pages are separated by form feeds and hands it to a device for
 * embossing. Pages from..to, 1-based and inclusive, are taken after the JobPreamble. Their line
 * breaks are replaced with LineBreak, the text is converted through the optional codepage, and the
 * pages are joined with PageBreak. The device then sends the job once per copy, with a run of page
 * breaks between copies and the postamble at the end.
 */
namespace Privenor.Braille
{
    using System;
    using System.IO;
    using System.Text;

    public class StandardEmbosser : IEmbosser
    {
        public StandardEmbosser()
        {

        }

        public IDevice Device { get; set; }

        public BrailleCodepage Codepage { get; set; }

        public void Emboss(string inputPath, int copies, int from, int to)
        {
            if (Device == null)
            {
                throw new ArgumentNullException("Device must be provided.");
            }

            // Splitting on form feeds means a file that ends in one yields an extra empty last
            // page, which counts toward the range check.
            string[] pages = ReadAllText(inputPath).Split('\f');

            if (!RangeIsValid(pages.Length, from, to))
            {
                throw new ArgumentOutOfRangeException();
            }

            StringBuilder jobText = new StringBuilder();
            jobText.Append(this.JobPreamble);

            // from is a 1-based page number, so its page sits at index from - 1; to serves as an
            // exclusive index because it is an inclusive page number.
            for (int i = from - 1; i < to; i++)
            {
                // Line breaks are replaced before codepage conversion, so the codepage sees
                // LineBreak instead of Environment.NewLine.
                var text = pages[i].Replace(Environment.NewLine, LineBreak);
                jobText.Append(Process(text));

                // Page breaks go only between pages; after the last page comes the device's copy
                // separator or postamble.
                if (i < to - 1)
                {
                    jobText.Append(PageBreak);
                }
            }

            // Three page breaks separate copies, or four when the job has an odd number of pages.
            // For example, pages 2 to 4 are three pages, so four breaks are used.
            var isOdd = ((to - from + 1) % 2) == 1;
            var copySeparator = PageBreak + PageBreak + PageBreak;

            if (isOdd)
            {
                copySeparator += PageBreak;
            }

            Device.SendString(jobText.ToString(), copies, copySeparator, this.JobPostamble);
        }

        public string JobPreamble
        {
            get;
            set;
        }

        public string JobPostamble
        {
            get;
            set;
        }

        public string PageBreak
        {
            get;
            set;
        }

        public string LineBreak
        {
            get;
            set;
        }

        protected virtual string ReadAllText(string inputPath)
        {
            return File.ReadAllText(inputPath);
        }

        private string Process(string text)
        {
            if (Codepage == null)
            {
                return text;
            }

            return Codepage.Convert(text);
        }

        private bool RangeIsValid(int pagesCount, int from, int to)
        {
            // For a five-page file, 2..5 passes, while 0..3, 4..2 and 3..6 fail.
            return from > 0 && to > 0 && from <= to && !(to > pagesCount);
        }
    }
}
