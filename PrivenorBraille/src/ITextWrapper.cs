using System.Collections.Generic;

namespace Privenor.Braille
{
    /// <summary>
    /// Interface that defines the operations of text wrapping objects.
    /// </summary>
    public interface ITextWrapper
    {
        /// <summary>
        /// Wraps a line from the original input over multiple lines according to the current
        /// settings.
        /// </summary>
        /// <param name="text">The string to wrap.</param>
        /// <param name="alignment">How should each wrapped line be aligned before being returned.</param>
        IEnumerable<string> Wrap(string text, LineAlignments alignment);

        /// <summary>
        /// Generates a string suitable for a page header.
        /// </summary>
        /// <param name="left">The left part of the string to generate.</param>
        /// <param name="right">The right part of the string, right aligned.</param>
        /// <returns>The resulting text string. This can be larger than one line, in which case
        /// the wrapping object decides to display <paramref name="right"/> on a second line.</returns>
        string Align(string left, string right);

        /// <summary>
        /// Gets or sets the maximum number of characters a line can cary.
        /// </summary>
        /// <remarks>Zero means putting the whole string on one line regardless of length</remarks>
        int CharactersPerLine { get; set; }

    }
}
