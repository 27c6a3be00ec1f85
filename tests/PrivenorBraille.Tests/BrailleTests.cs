/*
 * Checks braille cell parsing and Unicode output, the US codepage mapping, the longest-key rule of
 * Transliterator, and TextWrapper's wrapping, alignment and width check.
 */
using System;
using Privenor.Braille;
using Xunit;

namespace Privenor.Tests
{
    public class BrailleCellsTests
    {
        [Fact]
        public void SpecificationGivesCellsAndReadsBackInDigitOrder()
        {
            // Dashes separate cells and digits name dots. "521" is dots 1, 2 and 5, so U+2800 plus
            // 1+2+16 gives U+2813; the empty cell gives U+2800, and dot 3 alone gives U+2804. The
            // specification reads back with digits sorted, as "125".
            var cells = BrailleCells.FromSpecification("521--3");

            Assert.Equal("\u2813\u2800\u2804", cells.ToString());
            Assert.Equal("125--3", cells.Specification);
        }

        [Fact]
        public void BadInputIsRefused()
        {
            // The digit 9 is not a dot and gives an ArgumentException, an empty string gives an
            // ArgumentNullException, and a non-braille character gives an ArgumentException.
            Assert.Throws<ArgumentException>(() => BrailleCells.FromSpecification("19"));
            Assert.Throws<ArgumentNullException>(() => BrailleCells.FromSpecification(""));
            Assert.Throws<ArgumentException>(() => BrailleCells.FromUnicodeCharacters("\u2801a"));
        }
    }

    public class BrailleCodepageTests
    {
        [Fact]
        public void UsMapsCellsKeepsWhitespaceAndBlanksTheRest()
        {
            // U+2801 and U+2803 become "a" and "b", and U+283F (all six dots) becomes "=". Space,
            // newline and form feed stay as they are, while the blank cell U+2800 and the
            // non-braille "x" both become spaces.
            Assert.Equal("ab \n=\f  ", BrailleCodepage.US.Convert("\u2801\u2803 \n\u283f\f\u2800x"));
        }
    }

    public class TransliteratorTests
    {
        [Fact]
        public void TheLongestKeyWins()
        {
            var transliterator = new Transliterator();
            transliterator.Map("a", "1");
            transliterator.Map("ab", "2");

            // At the start "ab" beats "a" because it is longer, "c" has no mapping and stays, and
            // the lone "a" maps to "1".
            Assert.Equal("2c 1", transliterator.Transliterate("abc a"));
        }

        [Fact]
        public void WithoutMappingsTextStaysAsItIs()
        {
            Assert.Equal("abc", new Transliterator().Transliterate("abc"));
        }
    }

    public class TextWrapperTests
    {
        private readonly TextWrapper _wrapper = new TextWrapper { CharactersPerLine = 10 };

        [Fact]
        public void WrapsAtTheWidthAndKeepsALongWordWhole()
        {
            // With a width of 10, "one two three" would need 13 characters, so the line breaks
            // before "three". The 12-letter word is longer than the width, yet it is kept whole on
            // its own line.
            Assert.Equal(new[] { "one two", "three four", "abcdefghijkl", "x" },
                         _wrapper.Wrap("one two three four abcdefghijkl x", LineAlignments.Left));
        }

        [Fact]
        public void AlignsRightAndMiddle()
        {
            // Right alignment pads to the full width, 6 spaces plus 4 letters. Middle alignment
            // adds (10−4)/2 = 3 leading spaces and no trailing ones.
            Assert.Equal(new[] { "      abcd" }, _wrapper.Wrap("abcd", LineAlignments.Right));
            Assert.Equal(new[] { "   abcd" }, _wrapper.Wrap("abcd", LineAlignments.Middle));
        }

        [Fact]
        public void AlignPutsTheRightPartAtTheEndOrJoinsWhatDoesNotFit()
        {
            // "Ab" plus 7 spaces plus "3" fills exactly 10 characters. In the second case 8+3 = 11
            // is too wide, so the two parts are joined with no space.
            Assert.Equal("Ab       3", _wrapper.Align("Ab", "3"));
            Assert.Equal("abcdefgh123", _wrapper.Align("abcdefgh", "123"));
        }

        [Fact]
        public void ANegativeWidthIsRefused()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => _wrapper.CharactersPerLine = -1);
        }
    }
}
