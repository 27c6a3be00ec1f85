using System;

namespace Privenor.Braille
{
    /// <summary>
    /// Interface for devices that can output strings.
    /// </summary>
    public interface IDevice
    {
        /// <summary>
        /// Output the specified string a number of times.
        /// </summary>
        /// <param name="text">String to be printed.</param>
        /// <param name="copies">Number of times to print it.</param>
        /// <param name="copySeparator">String to output after each copy is printed.</param>
        /// <param name="jobPostamble">String to output after all copies are printed.</param>
        void SendString(string text, int copies, string copySeparator, string jobPostamble);
        
        /// <summary>
        /// Gets or sets a callback that will receive progress updates (as a percentage)
        /// of the output of the specified text.
        /// </summary>
        Action<int> UpdateProgress { get; set; }
    }
}
