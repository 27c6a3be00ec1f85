namespace Privenor.Braille
{
    /// <summary>
    /// Represents the type of of emphatic styling applied on text.
    /// </summary>
    /// <remarks>A single run of text can be styled more than one way.</remarks>
    [System.Flags]
    public enum TextStyles
    {
        /// <summary>
        /// Powers of two, so one run can carry several styles; None adds no sign.
        /// </summary>
        None = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
    }
}
