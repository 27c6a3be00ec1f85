/*
 * Configuration that builds a StandardEmbosser whose job preamble, job postamble, line break and
 * page break are written in the XML as space-separated decimal code points, such as "13 10" for
 * two characters.
 */
using System;
using Privenor.Braille;

namespace Privenor.BrailleApplication
{
    public class CoStandardEmbosser : ConfigurationObject<IEmbosser>
    {
        public override IEmbosser CreateInstance()
        {
            return new StandardEmbosser
                       {
                           JobPreamble = ParseString(JobPreamble),
                           JobPostamble = ParseString(JobPostamble),
                           LineBreak = ParseString(LineBreak),
                           PageBreak = ParseString(PageBreak)
                       };
        }

        public string JobPreamble { get; set; }
        public string JobPostamble { get; set; }
        public string PageBreak { get; set; }
        public string LineBreak { get; set; }
        public bool BreakOnLastPage { get; set; }

        /// <summary>
        /// Each space-separated token becomes one character, so "13 10" yields a two-character
        /// string.
        /// </summary>
        private string ParseString(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            var entries = text.Split(' ');
            var chars = new char[entries.Length];
            for (int i = 0; i < entries.Length; i++)
            {
                var c = 0;
                // One token that fails to parse empties the whole result, so "13 x" or a doubled
                // space gives an empty string rather than a partial one.
                if (!int.TryParse(entries[i], out c))
                    return string.Empty;
                // Only the first UTF-16 unit of the converted code point is kept; a value outside
                // the Unicode range makes ConvertFromUtf32 throw.
                chars[i] = char.ConvertFromUtf32(c)[0];
            }
            return new string(chars);
        }
    }
}
