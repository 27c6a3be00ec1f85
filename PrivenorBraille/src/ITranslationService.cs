using System.Collections.Generic;

namespace Privenor.Braille
{
    /// <summary>
    /// Interface for objects that translate text from one form to another. These are meant
    /// as an indirection layer over remote translation services, so that they can queue
    /// text to be translated and retrieve it as needed, regardless of how they are implemented
    /// internally.
    /// </summary>
    /// <seealso cref="TransactionalTextProducer"/>
    public interface ITranslationService
    {
        /// <summary>
        /// Queues a string to be translated.
        /// </summary>
        void RequestTranslationOf(string str);

        /// <summary>
        /// Gets the Braille translation of the specified number, according to the grade
        /// level and language of the translator.
        /// </summary>
        /// <param name="number"></param>
        string GetTranslationOfNumber(int number);

        /// <summary>
        /// Gets the Braille translation for the specified latin alphabet letter.
        /// </summary>
        string GetTranslationOfLatinLetter(int letterId);

        /// <summary>
        /// Gets the Braille translation for the specified arabic alphabet letter.
        /// </summary>
        string GetTranslationOfArabicLetter(int letterId);

        /// <summary>
        /// Returns an enumerable collection of strings, which are the translation
        /// results of all the strings queued using RequestTranslationOf() prior to
        /// calling this method.
        /// </summary>
        IEnumerable<string> GetTranslatedStrings();

        /// <summary>
        /// Specifies the sign that should be inserted into text before boldfacing runs.
        /// </summary>
        string BoldSign { get; }

        /// <summary>
        /// Specifies the sign that should be inserted into text before putting italic
        /// or slanted text.
        /// </summary>
        string ItalicSign { get; }

        /// <summary>
        /// Specifies the sign that should be inserted into text before underlining
        /// any text.
        /// </summary>
        string UnderlineSign { get; }

        /// <summary>
        /// Specifies the sign that should be inserted into text before any item
        /// in a bulleted list.
        /// </summary>
        string BulletSign { get; }
    }
}
