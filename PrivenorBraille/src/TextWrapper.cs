/*
 * Breaks a paragraph into lines no wider than CharactersPerLine at whitespace boundaries and pads
 * each line for left, middle or right alignment. Align builds a header with its right part flush
 * to the line end. A width of zero turns wrapping off.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;

namespace Privenor.Braille
{
    /// <summary>
    /// A line wrapping class.
    /// </summary>
    public class TextWrapper : ITextWrapper
    {
        private int _charsPerLine;

        // A regex for extracting tokens (chunks of whitespace or otherwise).
        private static Regex _tokenizer = new Regex(@"\s+|\S+");

        /// <summary>
        /// Constructor.
        /// </summary>
        public TextWrapper()
        {
            _charsPerLine = 0;
        }

        /// <inheritdoc />
        public IEnumerable<string> Wrap(string line, LineAlignments alignment)
        {
            if (String.IsNullOrEmpty(line))
            {
                // Null or empty input gives no lines at all, not even an empty one.
                return new string[0];
            }

            if (CharactersPerLine == 0)
            {
                return new string[] { line };
            }

            // Tokens alternate between whitespace runs and non-whitespace runs.
            var matches = _tokenizer.Matches(line);
            var lines = new List<string>();
            var sb = new StringBuilder();
            foreach (Match match in matches)
            {
                // With width 10 and "hello big world", "hello big " reaches exactly 10 and is
                // kept; adding "world" would make 15, so "hello big" is flushed and "world" starts
                // the next line.
                var lineIsFull = (sb.Length + match.Length > CharactersPerLine);
                
                if (lineIsFull && sb.Length > 0)
                {
                    lines.Add(AlignLine(sb.ToString().TrimEnd(), alignment));
                    sb.Remove(0, sb.Length);
                }
                // An overflowing whitespace run is dropped so no line starts with spaces; a word
                // is always appended, so a word wider than the line stands alone as an over-long
                // line.
                if (!Char.IsWhiteSpace((match.Value[0])) || !lineIsFull)
                {
                    sb.Append(match.Value);
                }
            }

            if (sb.Length > 0)
            {
                lines.Add(AlignLine(sb.ToString().TrimEnd(), alignment));
            }
            return lines;
        }

        /// <inheritdoc />
        public string Align(string left, string right)
        {
            if (left.Length + right.Length > CharactersPerLine)
            {
                return left + right;
            }
            var spaces = CharactersPerLine - left.Length;
            // With width 20, "Intro" and "3" give "Intro", 14 spaces, then "3".
            return String.Format("{0}{1," + spaces.ToString() + "}", left, right);
        }

        /// <inheritdoc />
        public int CharactersPerLine
        {
            get 
            {
                return _charsPerLine;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException();
                }
                _charsPerLine = value;
            }
        }

        #region private helper functions

        private string AlignLine(string line, LineAlignments alignment)
        {
            if (CharactersPerLine == 0)
            {
                return line;
            }
            var formatter = "{0}";
            switch (alignment)
            {
                case LineAlignments.Right:
                    formatter = "{0," + CharactersPerLine.ToString() + "}";
                    break;
                case LineAlignments.Middle:
                    // Right-aligning in this field leaves (width - length) / 2 spaces on the left,
                    // rounded down; width 10 and "abc" give 3 spaces.
                    var padding = line.Length + (CharactersPerLine - line.Length) / 2;
                    formatter = "{0," + padding.ToString() + "}";
                    break;
                case LineAlignments.Left:
                    // nothing to do
                    break;
            }
            return String.Format(formatter, line);
        }

        #endregion private helper functions
    }
}
