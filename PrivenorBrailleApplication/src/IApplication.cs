/*
 * Contract between a front end and the braille back end: storing and selecting profiles, the lists
 * used to fill choices, and the translate, emboss and page-count operations.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Privenor.BrailleApplication
{
    public interface IApplication
    {
        IEnumerable<ApplicationProfile> GetProfiles();
        void SaveProfiles(IEnumerable<ApplicationProfile> profiles);
        /// <summary>
        /// Translate and Emboss work from the profile set here.
        /// </summary>
        void SetCurrentProfile(ApplicationProfile profile);

        IEnumerable<string> BrailleTranslators { get; }
        IEnumerable<string> Embossers { get; }
        IEnumerable<DeviceDescriptor> Devices { get; }
        string ParsableDocumentsFilter { get; }
        IEnumerable<int> BaudRates { get; }

        /// <summary>
        /// updater receives progress as an int; PrivenorApplication reports 100 once translation
        /// finishes and accepts null.
        /// </summary>
        void Translate(string inputPath, string outputPath, Encoding encoding,
                       bool keepAlignments, bool keepFormatting, bool keepEmptyLines, Action<int> updater);
        void Emboss(string inputPath, int copies, int from, int to, Action<int> updater);

        int CountPages(string filePath);
        ApplicationProfile CreateNewProfile(string name);
    }
}
