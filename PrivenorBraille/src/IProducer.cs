namespace Privenor.Braille
{
    /// <summary>
    /// Represents a callback interface through which the IParser object communicates
    /// to the producer what output it should generate.
    /// </summary>
    /// <remarks>
    /// Since the way the parser interprets the input and what the producer should output
    /// are mostly orthogonal, IParser objects can take any valid implementation of IProducer
    /// and work with it. For example, the same docx parser can be used to produce braille text
    /// or tactile graphics (but the same type of producer is obviously needed).
    /// </remarks>
    public interface IProducer
    {
        /// <summary>
        /// Resets the state of the system, preparing it for producing a new output from
        /// scratch.
        /// </summary>
        void Reset();

        /// <summary>
        /// Indicates to the producer that we have encountered a page break in the input document.
        /// Since pages mean different things in different outputs, the exact definition is
        /// left to the producer.
        /// </summary>
        void InsertNewPage();

        /// <summary>
        /// Indicates that we have encountered a list item in the current paragraph, with
        /// the specified list type and number for numbered lists.
        /// </summary>
        void InsertListItemParagraph(int level, int itemNumber, ListTypes listType);

        /// <summary>
        /// Begins a new paragraph with the specified alignment.
        /// </summary>
        void InsertParagraph(LineAlignments alignment);

        /// <summary>
        /// Places a chunk of text into the output stream.
        /// </summary>
        /// <param name="text">New text that has been parsed out of the input</param>
        /// <param name="style">The style of the text (ignored if the Producer doesn't deal
        /// with formatting).</param>
        void InsertText(string text, TextStyles style);

        /// <summary>
        /// Associates a title with the current section of the document, i.e. the section
        /// that is about to start after the current paragraph. This value is useful for
        /// producing headers and banners in formatted output and may safely be ignored by
        /// producers that don't.
        /// </summary>
        void SetNextSectionTitle(string title);
    }
}
