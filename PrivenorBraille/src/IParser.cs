using System.Text;

namespace Privenor.Braille
{
    /// <summary>
    /// Interface that unifies the behavior of input parsing systems that take a text
    /// file (or a similar input source) and produce a braille file.
    /// </summary>
    /// <remarks>
    /// All configuration values in this interface are dynamic and take effect immediately.
    /// They can be changed between calls to Parse and will have an effect.
    /// </remarks>
    public interface IParser
    {
        #region Properties

        /// <summary>
        /// Indicates whether this type of file needs an input encoding to be specified
        /// by the calling code.
        /// </summary>
        bool NeedsInputEncoding { get; }

        /// <summary>
        /// Gets or sets the input encoding that should be used when reading files which don't
        /// have hardcoded encoding identifiers.
        /// </summary>
        /// <remarks>This only has meaning if NeedsInputEncoding is true.</remarks>
        Encoding InputEncoding { get; set; }
        
        /// <summary>
        /// Indicates whether to produce output that takes into account the formatting of the source.
        /// </summary>
        bool KeepFormatting { get; set; }

        /// <summary>
        /// Indicates whether to produce output that takes into account the alignment of the source.
        /// </summary>
        bool KeepAlignment { get; set; }

        /// <summary>
        /// Retrieves the file filtering string that'll be exposed to callers as idenfitying
        /// the type of files this object handles.
        /// </summary>
        /// <remarks>
        /// E.g. for a Word document reader this would be "Microsoft Word documents|*.docx".
        /// </remarks>
        string FilesFilter { get; }
        #endregion Properties

        #region IParser methods

        /// <summary>
        /// Parses the specified input file producing a Braille version in the specified output file.
        /// </summary>
        /// <param name="inputPath">Source of the text to be wrapped in Braille cells.</param>
        /// <param name="outputPath">Destination of the Braille resulting text.</param>
        /// <param name="producer">Callback function object through which the IParser object
        /// informs of high-level document structure.</param>
        void Parse(string inputPath, string outputPath, IProducer producer);

        #endregion IParser methods
    }
}
