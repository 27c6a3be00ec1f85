using System;

namespace Privenor.Braille
{
    /// <summary>
    /// Holds information about braille cells, allows conversion between serial representation,
    /// meaningful dot structure, and Unicode braille block character list.
    /// </summary>
    public class BrailleCells
    {
        /// <summary>
        /// Unicode braille characters, one per cell.
        /// </summary>
        private string _cells;

        private BrailleCells(string cells)
        {
            _cells = cells;
        }

        /// <summary>
        /// String, braille cell serial representation
        /// </summary>
        public string Specification { get { return ToSpecification(); } }

        /// <summary>
        /// Creates a BrailleCells object from a Unicode braille block string specification.
        /// </summary>
        public static BrailleCells FromUnicodeCharacters(string chars)
        {
            if (String.IsNullOrEmpty(chars))
            {
                // Empty input throws the same exception as null.
                throw new ArgumentNullException("chars");
            }
            foreach (var ch in chars)
            {
                // Offsets 0 to 255 from U+2800 pass, the blank cell and eight-dot cells included.
                var code = ch - 0x2800;
                if (code < 0 || code > 255)
                {
                    throw new ArgumentException("Characters must belong to the Unicode Braille block.");
                }
            }
            return new BrailleCells(chars);
        }

        /// <summary>
        /// Creates a BrailleCells object from a serial representation.
        /// </summary>
        public static BrailleCells FromSpecification(string specification)
        {
            if (String.IsNullOrEmpty(specification))
            {
                throw new ArgumentNullException("specification");
            }
            // Cells are dash-separated dot numbers, so "125-3" gives U+2813 and U+2804. An empty
            // cell, as in "1--2", becomes the blank U+2800. A repeated digit sets the same bit
            // once.
            var cells = specification.Split('-');
            var chars = new char[cells.Length];
            for (int i = 0; i < cells.Length; i++)
            {
                var cell = cells[i];
                var bitField = 0x2800;
                for (int j = 0; j < cell.Length; j++)
                {
                    int pos = 0;
                    switch (cell[j])
                    {
                        case '1':
                            pos = 0;
                            break;
                        case '2':
                            pos = 1;
                            break;
                        case '3':
                            pos = 2;
                            break;
                        case '4':
                            pos = 3;
                            break;
                        case '5':
                            pos = 4;
                            break;
                        case '6':
                            pos = 5;
                            break;
                        case '7':
                            pos = 6;
                            break;
                        case '8':
                            pos = 7;
                            break;
                        default:
                            throw new ArgumentException(
                                "A single Braille cell must only contain numbers from 1 to 8.");
                    }
                    // Dot n sets bit n-1 of the offset from U+2800.
                    bitField |= 1 << pos;
                }
                chars[i] = (char)bitField;
            }
            return new BrailleCells(new String(chars));
        }

        /// <summary>
        /// Gets the serial representation of the cells.
        /// </summary>
        public string ToSpecification()
        {
            var chars = new string[_cells.Length];
            for (int i = 0; i < chars.Length; i++)
            {
                // Digits come out in ascending order, so "521" reads back as "125". A blank cell
                // gives an empty segment between dashes.
                var cell = _cells[i] - 0x2800;
                chars[i] = "";
                for (int j = 0; j < 8; j++)
                {
                    var bit = (cell >> j) & 1;
                    if (bit == 1)
                    {
                        chars[i] += (j + 1).ToString();
                    }
                }
            }
            return String.Join("-", chars);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return _cells;
        }

        /// <summary>
        /// Gets the number of cells in current object.
        /// </summary>
        public int Length { get { return _cells.Length; } }
    }
}
