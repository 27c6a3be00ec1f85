namespace Privenor.Braille
{
    /// <summary>
    /// Enumerates the languages supported by the parsing library.
    /// </summary>
    public enum Languages
    {
        /// <summary>
        /// Values are fixed explicitly; LegacyTranslationService uses Language only when GradeLevel
        /// is zero.
        /// </summary>
        Arabic = 0,
        English = 1,
        French = 2,
    }
}
