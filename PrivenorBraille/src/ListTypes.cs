namespace Privenor.Braille
{
    /// <summary>
    /// Represents the types of lists possible
    /// </summary>
    public enum ListTypes
    {
        /// <summary>
        /// Bulleted ignores itemNumber; the others pass it to a getter in TextProducer.
        /// </summary>
        Bulleted,
        Numeric,
        AlphabeticalLatin,
        AlphabeticalArabic,
    }
}
