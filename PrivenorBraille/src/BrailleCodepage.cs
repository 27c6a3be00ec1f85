/*
 * Turns a string of Unicode braille characters into printable characters through a 63-entry table
 * indexed by dot pattern. Map fills one entry, US builds a table with each id from 1 to 63 set,
 * and Convert maps the input one character at a time, so the output is always as long as the
 * input.
 */
using System;

namespace Privenor.Braille
{
    public class BrailleCodepage
    {
        /// <summary>
        /// Entry cellId - 1 holds the replacement for dot pattern cellId; entries never passed to
        /// Map stay '\0'.
        /// </summary>
        private char[] _symbols;
        private const int NUM_SYMBOLS = 63;
        /// <summary>
        /// A character's id is its offset from this code point, with bit 0 for dot 1 up to bit 5
        /// for dot 6, so 0x2803 (dots 1 and 2) has id 3.
        /// </summary>
        private const int BASE = 0x2800;

        public BrailleCodepage()
        {
            _symbols = new char[NUM_SYMBOLS];
        }

         public static BrailleCodepage US
         {
             get
             {
                 // Each get builds a new instance, so Map calls on one result do not reach later
                 // ones.
                 var symbols = new BrailleCodepage();
                 // Every id from 1 to 63 is mapped exactly once below; id 1 (dot 1) gives 'a' and
                 // id 3 (dots 1 and 2) gives 'b'.
                 symbols.Map(NUM_SYMBOLS, '=');
                 symbols.Map(39, 'v');
                 symbols.Map(34, '5');
                 symbols.Map(44, '+');
                 symbols.Map(45, 'x');
                 symbols.Map(2, '1');
                 symbols.Map(62, ')');
                 symbols.Map(1, 'a');
                 symbols.Map(37, 'u');
                 symbols.Map(43, '$');
                 symbols.Map(29, 'n');
                 symbols.Map(19, 'h');
                 symbols.Map(33, '*');
                 symbols.Map(23, 'r');
                 symbols.Map(18, '3');
                 symbols.Map(42, '[');
                 symbols.Map(13, 'm');
                 symbols.Map(49, ':');
                 symbols.Map(54, '7');
                 symbols.Map(38, '8');
                 symbols.Map(21, 'o');
                 symbols.Map(9, 'c');
                 symbols.Map(28, '>');
                 symbols.Map(30, 't');
                 symbols.Map(58, 'w');
                 symbols.Map(25, 'd');
                 symbols.Map(31, 'q');
                 symbols.Map(10, 'i');
                 symbols.Map(57, '?');
                 symbols.Map(55, '(');
                 symbols.Map(20, '9');
                 symbols.Map(11, 'f');
                 symbols.Map(51, '\\');
                 symbols.Map(14, 's');
                 symbols.Map(53, 'z');
                 symbols.Map(26, 'j');
                 symbols.Map(60, '#');
                 symbols.Map(61, 'y');
                 symbols.Map(59, ']');
                 symbols.Map(40, '.');
                 symbols.Map(5, 'k');
                 symbols.Map(6, '2');
                 symbols.Map(22, '6');
                 symbols.Map(35, '<');
                 symbols.Map(7, 'l');
                 symbols.Map(32, ',');
                 symbols.Map(4, '\'');
                 symbols.Map(46, '!');
                 symbols.Map(36, '-');
                 symbols.Map(41, '%');
                 symbols.Map(3, 'b');  
                 symbols.Map(17, 'e');
                 symbols.Map(56, '_');
                 symbols.Map(52, '0');
                 symbols.Map(8, '@');
                 symbols.Map(12, '/');
                 symbols.Map(27, 'g');
                 symbols.Map(48, ';');
                 symbols.Map(50, '4');
                 symbols.Map(24, '^');
                 symbols.Map(47, '&');
                 symbols.Map(15, 'p');
                 symbols.Map(16, '"');
                 return symbols;
             }
         }

        public void Map(int cellId, char replacement)
        {
            // Id 0 (the blank cell) and ids above 63 (cells using dot 7 or 8) are rejected.
            if (!IsValidId(cellId))
            {
                throw new ArgumentOutOfRangeException("cellId");
            }
            _symbols[cellId - 1] = replacement;
        }

        public string Convert(string input)
        {
            if (String.IsNullOrEmpty(input))
            {
                return String.Empty;
            }
            
            var output = new char[input.Length];
            for (int i = 0; i < input.Length; i++)
            {
                var id = input[i] - BASE;
                // Whitespace is tested before the id, so a newline, whose id is negative, is
                // copied as is rather than turned into a space.
                if (Char.IsWhiteSpace(input[i]))
                {
                    output[i] = input[i];
                }
                else if (!IsValidId(id))
                {
                    // Anything else outside ids 1 to 63, such as the blank cell U+2800, an
                    // eight-dot cell or a plain letter, becomes a space.
                    output[i] = ' ';
                }
                else
                {
                    output[i] = _symbols[id - 1];
                }
            }
            return new string(output);
        }

        private bool IsValidId(int id)
        {
            return (id > 0 && id < 64);
        }
    }
}
