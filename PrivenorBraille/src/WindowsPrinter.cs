/*
 * Sends embosser jobs to an installed Windows printer as raw data, one print job per copy. Copies
 * other than the last end with the copy separator, the last with the job postamble, and progress
 * is reported after each copy.
 */
namespace Privenor.Braille
{
    using System;
    using System.Collections.Generic;
    using System.Drawing.Printing;
    using System.Linq;

    public class WindowsPrinter : IDevice
    {
        public string PrinterName { get; set; }

        public void SendString(string text, int copies, string copySeparator, string jobPostamble)
        {
            string copyText = text + copySeparator;

            for (int i = 0; i < copies; i++)
            {
                RawPrinterHelper.SendStringToPrinter(PrinterName, i == copies - 1 ? text + jobPostamble : copyText);

                if (UpdateProgress != null)
                {
                    // Progress is counted per copy, not per character: four copies report 25, 50,
                    // 75 and 100.
                    UpdateProgress((i + 1) * 100 / copies);
                }

            }
        }

        public static IEnumerable<string> AvailablePrinters
        {
            get
            {
                return PrinterSettings.InstalledPrinters.Cast<string>();
            }
        }


        public Action<int> UpdateProgress
        {
            get;
            set;
        }
    }
}
