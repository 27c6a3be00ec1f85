namespace Privenor.Braille
{
    /// <summary>
    /// Represents the alignment options for each line of text.
    /// </summary>
    public enum LineAlignments
    {
        Left,
        /// <summary>
        /// TextWrapper centres Middle lines and puts the smaller half of the spare width on the
        /// left.
        /// </summary>
        Middle,
        Right,
    }
}
