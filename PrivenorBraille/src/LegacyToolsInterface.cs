/*
 * Converts text to Unicode braille by running external command-line translators through files in a
 * tools folder, and looks up single letters and numbers in built-in tables. A translation writes
 * transliterated text to input.txt and runs the tools in sequence, each passing its result on
 * through an intermediate file. It then reads output.txt and maps its ASCII braille characters to
 * Unicode braille cells. The constructor's Initialize call must finish before any translation,
 * since it fills the transliteration rules and the ASCII-to-cell table used on every result. Every
 * call reuses the same two files, so calls that share a tools folder must run one at a time.
 */
namespace Privenor.Braille
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Text;

    public class LegacyToolsInterface
    {
        /// <summary>
        /// Maps each lower-case or symbol ASCII braille character to its Unicode braille cell;
        /// filled once in Initialize and read by ToUnicodeBraille.
        /// </summary>
        private Dictionary<char, char> _backwardsDict;
        /// <summary>
        /// Folder holding the tool executables and the input, intermediate and output files; it is
        /// also the working directory the tools run in.
        /// </summary>
        private string _toolsPath;
        /// <summary>
        /// Replaces characters in the text before it is written for the tools, using the pairs
        /// loaded from _normalize.
        /// </summary>
        private Transliterator _normalizer;

        public LegacyToolsInterface(string toolsPath)
        {
            _toolsPath = toolsPath;
            _normalizer = new Transliterator();

            Initialize();
        }

        /// <summary>
        /// Each language runs a translator, then a second tool that reads the translator's
        /// intermediate file and writes output.txt. English and French share a translator and
        /// differ only in one argument letter. The steps must run in this order, because each one
        /// reads the file the previous one wrote.
        /// </summary>
        public string Translate(string text, Languages language)
        {
            WriteToFile(_normalizer.Transliterate(text));

            switch (language)
            {
                case Languages.Arabic:
                    ExecuteCommand("wbtrans.exe", "input.txt w n");
                    ExecuteCommand("wconver.exe", "wbtrans_output output.txt j u");
                    break;

                case Languages.English:
                    ExecuteCommand("wbtranse.exe", "input.txt w n");
                    ExecuteCommand("wconver.exe", "wbtranse_output output.txt j u");
                    break;
                
                case Languages.French:
                    ExecuteCommand("wbtranse.exe", "input.txt f n");
                    ExecuteCommand("wconver.exe", "wbtranse_output output.txt f u");
                    break;
            }

           return ToUnicodeBraille(ReadFromFile());          
        }  

        /// <summary>
        /// Runs the same pipeline as the Arabic branch of Translate, with a grading step between
        /// the two tools, so the converter reads the grader's file instead of the translator's. For
        /// example, level 2 runs the grader with "wbtrans_output 2".
        /// </summary>
        public string TranslateAndGradeArabic(string text, int level)
        {
            WriteToFile(_normalizer.Transliterate(text));
            ExecuteCommand("wbtrans.exe", "input.txt w n");
            ExecuteCommand("wgrade.exe", string.Format("wbtrans_output {0}", level));
            ExecuteCommand("wconver.exe", "wgrade_output output.txt j u");

            return ToUnicodeBraille(ReadFromFile());        
        }

        /// <summary>
        /// Indices follow the order of _arabicAlphabet, from 0 to 27; any other index yields an
        /// empty string instead of throwing.
        /// </summary>
        public string GetArabicLetter(int letterId)
        {
            if (letterId < 0 || letterId >= _arabicAlphabet.Length)
            {
                return string.Empty;
            }

            return _arabicAlphabet[letterId];
        }

        /// <summary>
        /// Indices run from 0 to 25 in a-to-z order; any other index yields an empty string instead
        /// of throwing.
        /// </summary>
        public string GetLatinLetter(int letterId)
        {
            if (letterId < 0 || letterId >= _latinAlphabet.Length)
            {
                return string.Empty;
            }

            return _latinAlphabet[letterId];
        }

        /// <summary>
        /// Builds ASCII braille directly, a number sign followed by one letter per digit, and
        /// converts it with the same table used for tool output. Digits 1 to 9 add 0x30 to their
        /// character code, so '1' (49) becomes 97, 'a', and '9' becomes 'i'; '0' is set to 106,
        /// 'j'. For example, 205 gives "#bje", which maps to ⠼⠃⠚⠑.
        /// </summary>
        public string GetTranslatedNumber(int number)
        {
            string value = number.ToString();
            StringBuilder builder = new StringBuilder();
            
            builder.Append(NumberSign);
            
            for (int i = 0; i < value.Length; i++)
            {
                ushort digit = (value[i] == '0')
                    ? (ushort)106
                    : (ushort)(value[i] + 0x30);

                builder.Append((char)digit);
            }

            return ToUnicodeBraille(builder.ToString());
        }

        /// <summary>
        /// Runs one tool to completion. The working directory is the tools folder, so the bare file
        /// names in the arguments resolve there. WaitForExit blocks until the tool ends, so the
        /// next step sees its finished output file.
        /// </summary>
        private void ExecuteCommand(string command, string arguments)
        {
            Process process = new Process();
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.WorkingDirectory = Path.GetFullPath(_toolsPath);
            process.StartInfo.FileName = Path.Combine(_toolsPath, command);
            process.StartInfo.Arguments = arguments;
            process.Start();
            process.WaitForExit();
            process.Close();
        }

        /// <summary>
        /// Each character is lower-cased before lookup, so upper- and lower-case letters give the
        /// same cell. Whitespace, line breaks included, is copied unchanged, and any other
        /// character without a table entry is dropped. Null or empty input gives an empty string.
        /// </summary>
        private string ToUnicodeBraille(string asciiBraille)
        {
            if (string.IsNullOrEmpty(asciiBraille))
            {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder(asciiBraille.Length);
            
            for (int i = 0; i < asciiBraille.Length; i++)
            {
                char c = char.ToLower(asciiBraille[i]);

                if (_backwardsDict.ContainsKey(c))
                {
                    builder.Append(_backwardsDict[c]);
                }
                else if (char.IsWhiteSpace(c))
                {
                    builder.Append(c);
                }
            }

            return builder.ToString();
        }

        private void WriteToFile(string text)
        {
            // Overwrites input.txt on each call instead of appending, and encodes it with code
            // page 1256.
            StreamWriter writer = new StreamWriter(Path.Combine(_toolsPath, "input.txt"), false, Encoding.GetEncoding(1256));
            writer.Write(text);
            writer.Close();
        }

        public string ReadFromFile()
        {
            // Reads output.txt with the reader's default encoding detection.
            StreamReader reader = new StreamReader(Path.Combine(_toolsPath, "output.txt"));
            string output = reader.ReadToEnd();
            reader.Close();

            // Removes every occurrence of a fixed character followed by CRLF, so those line breaks
            // are not copied through by ToUnicodeBraille's whitespace rule.
            return output.Replace("�\r\n", "");
        }

        private void Initialize()
        {
            // _normalize holds each source next to its replacement, so it is walked two entries at
            // a time and must have an even length.
            for (int i = 0; i < _normalize.Length; i+=2)
            {
                var source = _normalize[i];
                var replacement = _normalize[i + 1];

                _normalizer.Map(source, replacement);
            }

            // Keys are lower-case letters, digits or symbols only, which matches the lower-casing
            // in ToUnicodeBraille.
            _backwardsDict = new Dictionary<char, char>();

            _backwardsDict['/'] = '⠌';
            _backwardsDict['a'] = '⠁';
            _backwardsDict['='] = '⠿';
            _backwardsDict['7'] = '⠶';
            _backwardsDict[','] = '⠠';
            _backwardsDict['d'] = '⠙';
            _backwardsDict['2'] = '⠆';
            _backwardsDict['j'] = '⠚';
            _backwardsDict['y'] = '⠽';
            _backwardsDict['"'] = '⠐';
            _backwardsDict['u'] = '⠥';
            _backwardsDict['1'] = '⠂';
            _backwardsDict['k'] = '⠅';
            _backwardsDict['g'] = '⠛';
            _backwardsDict['<'] = '⠣';
            _backwardsDict['t'] = '⠞';
            _backwardsDict['e'] = '⠑';
            _backwardsDict['>'] = '⠜';
            _backwardsDict['v'] = '⠧';
            _backwardsDict['s'] = '⠎';
            _backwardsDict['?'] = '⠹';
            _backwardsDict['c'] = '⠉';
            _backwardsDict['^'] = '⠘';
            _backwardsDict['&'] = '⠯';
            _backwardsDict['b'] = '⠃';
            _backwardsDict['q'] = '⠟';
            _backwardsDict['z'] = '⠵';
            _backwardsDict['('] = '⠷';
            _backwardsDict['$'] = '⠫';
            _backwardsDict['w'] = '⠺';
            _backwardsDict['\\'] = '⠳';
            _backwardsDict['r'] = '⠗';
            _backwardsDict[':'] = '⠱';
            _backwardsDict['x'] = '⠭';
            _backwardsDict['*'] = '⠡';
            _backwardsDict['-'] = '⠤';
            _backwardsDict['h'] = '⠓';
            _backwardsDict['0'] = '⠴';
            _backwardsDict['.'] = '⠨';
            _backwardsDict['@'] = '⠈';
            _backwardsDict['['] = '⠪';
            _backwardsDict[';'] = '⠰';
            _backwardsDict['f'] = '⠋';
            _backwardsDict['!'] = '⠮';
            _backwardsDict['i'] = '⠊';
            _backwardsDict['6'] = '⠖';
            _backwardsDict['n'] = '⠝';
            _backwardsDict[']'] = '⠻';
            _backwardsDict['3'] = '⠒';
            _backwardsDict['%'] = '⠩';
            _backwardsDict['#'] = '⠼';
            _backwardsDict['m'] = '⠍';
            _backwardsDict['9'] = '⠔';
            _backwardsDict['_'] = '⠸';
            _backwardsDict['+'] = '⠬';
            _backwardsDict['l'] = '⠇';
            _backwardsDict['8'] = '⠦';
            _backwardsDict['p'] = '⠏';
            _backwardsDict['4'] = '⠲';
            _backwardsDict[')'] = '⠾';
            _backwardsDict['\''] = '⠄';
            _backwardsDict['5'] = '⠢';
            _backwardsDict['o'] = '⠕';

            // The number sign needs an entry in _backwardsDict, here ⠼, or GetTranslatedNumber
            // would drop it during conversion.
            this.NumberSign = '#';
        }

        private char NumberSign { get; set; }

        /// <summary>
        /// Single braille cells indexed by letter position and read only by GetArabicLetter; the
        /// trailing comments give the letter for each index.
        /// </summary>
        private static string[] _arabicAlphabet = new string[]{
            "⠁", /* ا */
            "⠃", /* ب */
            "⠞", /* ت */
            "⠹", /* ث */
            "⠚", /* ج */
            "⠱", /* ح */
            "⠭", /* خ */
            "⠙", /* د */
            "⠮", /* ذ */
            "⠗", /* ر */
            "⠵", /* ز */
            "⠎", /* س */
            "⠩", /* ش */
            "⠯", /* ص */
            "⠫", /* ض */
            "⠾", /* ط*/
            "⠿", /* ظ*/
            "⠷", /* ع */
            "⠣", /* غ */
            "⠋", /* ف */
            "⠟", /* ق */
            "⠅", /* ك */
            "⠇", /* ل */
            "⠍", /* م */
            "⠝", /* ن */
            "⠓", /* ه */
            "⠺", /* و */
            "⠊"  /* ي */
        };

        private static string[] _latinAlphabet = new string[]{
            "⠁", /* a */
            "⠃", /* b */
            "⠉", /* c */
            "⠙", /* d */
            "⠑", /* e */
            "⠋", /* f */
            "⠛", /* g */
            "⠓", /* h */
            "⠊", /* i */
            "⠚", /* j */
            "⠅", /* k */
            "⠇", /* l */
            "⠍", /* m */
            "⠝", /* n */
            "⠕", /* o */
            "⠏", /* p */
            "⠟", /* q */
            "⠗", /* r */
            "⠎", /* s */
            "⠞", /* t */
            "⠥", /* u */
            "⠧", /* v */
            "⠺", /* w */
            "⠭", /* x */
            "⠽", /* y */
            "⠵"  /* z */
        };

        /// <summary>
        /// Pairs of a source string followed by its replacement: curly double quotes become
        /// straight ones before the text reaches the tools.
        /// </summary>
        private static string[] _normalize = new string[]
        {
            "“", "\"",
            "”", "\""
        };
    }
}
