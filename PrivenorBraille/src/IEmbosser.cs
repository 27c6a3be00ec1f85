namespace Privenor.Braille
{
    /// <summary>
    /// Interface for objects that can produce raised braille text on a device.
    /// </summary>
    public interface IEmbosser
    {
        /// <summary>
        /// Embosses a string representation of braille cells stored in a file.
        /// </summary>
        /// <param name="inputPath">Path to the file containing serialized braille cells.</param>
        /// <param name="copies">How many copies to print.</param>
        /// <param name="from">Which page to start printing from (1-based index).</param>
        /// <param name="to">Which page to end printing at (1-based index).</param>
        void Emboss(string inputPath, int copies, int from, int to);
        
        /// <summary>
        /// Gets or sets the Device object that will be used for printing.
        /// </summary>
        IDevice Device { get; set; }
        
        /// <summary>
        /// Gets or sets the codepage to be used for printing.
        /// </summary>
        BrailleCodepage Codepage { get; set; }
    }
}
