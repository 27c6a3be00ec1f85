/*
 * Turns a plain text file into producer output. Pages are split at form feeds, every line becomes
 * a left-aligned paragraph of unstyled text, and a new page follows each page. The file's first
 * line becomes the section title. The producer is reset first, and its final text is written to
 * the output path.
 */
namespace Privenor.Braille
{
    using System.IO;
    using System.Text;

    public class TextParser : IParser
    {
        public string FilesFilter
        {
            get { return "Text Files|*.txt"; }
        }

        public bool NeedsInputEncoding
        {
            get { return true; }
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

        public void Parse(string inputPath, string outputPath, IProducer producer)
        {
            producer.Reset();
            string line = string.Empty;
            // Set on the first line read, even a blank one, so only one title is ever taken from
            // the file.
            bool titleReached = false;

            // An empty file still yields one empty page, so it produces no title and a single new
            // page.
            foreach (var page in File.ReadAllText(inputPath, InputEncoding).Split('\f'))
            {
                StringReader content = new StringReader(page);

                while ((line = content.ReadLine()) != null)
                {
                    // Without KeepAlignment, leading and trailing whitespace is removed; with it,
                    // the whitespace is kept.
                    if (!KeepAlignment)
                    {
                        line = line.Trim();
                    }

                    if(!titleReached){
                        titleReached = true;
                        producer.SetNextSectionTitle(line);
                    }

                    producer.InsertParagraph(LineAlignments.Left);

                    producer.InsertText(line, TextStyles.None);
                }

                content.Close();
                // Runs after the last page too, so the output always ends with a new page.
                producer.InsertNewPage();
            }

            TextWriter writer = GetWriter(outputPath);
            writer.Write(producer.ToString());
            writer.Close();
        }

        protected virtual TextReader GetReader(string inputPath)
        {
            return new StreamReader(inputPath, InputEncoding);
        }

        public virtual TextWriter GetWriter(string outputPath)
        {
            // Overwrites any existing output file and writes with the writer's default UTF-8
            // encoding.
            return new StreamWriter(outputPath, false);
        }
    }
}
