/*
 * Sends a string to a Windows printer as one raw spooler job through winspool.drv calls. The steps
 * run in a fixed order: open the printer, start a document, start a page, write the bytes, end the
 * page, end the document, close the handle. Each end or close call is made only when its matching
 * start succeeded. The text is encoded to bytes before any document is started.
 */
namespace Privenor.Braille
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Sends raw data to a printer through the Windows spooler, bypassing the printer's driver.
    /// </summary>
    public static class RawPrinterHelper
    {
        /// <summary>
        /// Mirrors the Win32 DOC_INFO_1 structure, field for field and in order, which is why
        /// StartDocPrinter is called with level 1; the strings are marshalled as ANSI pointers to
        /// match the "A" entry points.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class DocInfo
        {
            [MarshalAs(UnmanagedType.LPStr)]
            public string DocName;

            [MarshalAs(UnmanagedType.LPStr)]
            public string OutputFile;

            [MarshalAs(UnmanagedType.LPStr)]
            public string DataType;
        }

        /// <summary>
        /// The ANSI entry points are named explicitly so the strings are passed in the same narrow
        /// form as the DocInfo fields.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "OpenPrinterA", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern bool OpenPrinter(string printerName, out IntPtr printer, IntPtr defaults);

        [DllImport("winspool.drv", EntryPoint = "StartDocPrinterA", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern bool StartDocPrinter(IntPtr printer, int level, [In] DocInfo docInfo);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool StartPagePrinter(IntPtr printer);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool WritePrinter(IntPtr printer, byte[] bytes, int count, out int written);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool EndPagePrinter(IntPtr printer);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool EndDocPrinter(IntPtr printer);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool ClosePrinter(IntPtr printer);

        /// <summary>
        /// Sends the text, in the system's default encoding, as one raw document to the named
        /// printer. Returns whether every step succeeded and every byte was written.
        /// </summary>
        public static bool SendStringToPrinter(string printerName, string text)
        {
            IntPtr printer;
            if (!OpenPrinter(printerName, out printer, IntPtr.Zero))
            {
                return false;
            }

            // Encoding happens first so that the count handed to WritePrinter is a byte count, not
            // a character count.
            var bytes = Encoding.Default.GetBytes(text);
            var success = false;
            // The "RAW" data type makes the spooler pass the bytes on without rendering them
            // through the driver; OutputFile is left null.
            if (StartDocPrinter(printer, 1, new DocInfo { DocName = "Braille document", DataType = "RAW" }))
            {
                if (StartPagePrinter(printer))
                {
                    int written;
                    // A write that reports success but writes fewer bytes than given still counts
                    // as a failure; for example, 7 written of 10 leaves success false.
                    success = WritePrinter(printer, bytes, bytes.Length, out written) && written == bytes.Length;
                    // The page and the document are ended even after a failed write, so the job is
                    // closed in reverse order of opening; their results do not change success.
                    EndPagePrinter(printer);
                }
                EndDocPrinter(printer);
            }
            // Reached on every path after OpenPrinter succeeded, so the handle is released whether
            // or not the document steps worked.
            ClosePrinter(printer);
            return success;
        }
    }
}
