namespace Privenor.Braille
{
    /// <summary>
    /// An enumeration of the types of signs available natively.
    /// </summary>
    public enum Signs
    {
        /// <summary>
        /// One member per sign that TextProducerParameters and ITranslationService expose as
        /// strings.
        /// </summary>
        Bullet,
        Bold,
        Italic,
        Underline,
    }
}
