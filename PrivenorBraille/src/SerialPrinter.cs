/*
 * Sends embosser jobs over a serial port. It writes the copies one after another in blocks of at
 * most 1024 characters and reports progress as a percentage of all characters sent. Every copy
 * except the last is followed by the copy separator, and the last one by the job postamble. Port
 * settings are read from the public properties at send time through CreatePort, which a subclass
 * can override.
 */
namespace Privenor.Braille
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Ports;

    public class SerialPrinter : IDevice
    {
        /// <summary>
        /// Rates offered for selection through BaudRates; the BaudRate property itself accepts any
        /// value.
        /// </summary>
        private static int[] _baudRates = new [] { 2400, 4800, 9600, 19200, 31250, 38400, 57600, 115200};

        public const int BUFFER_SIZE = 1024;

        public void SendString(string text, int copies, string copySeparator, string jobPostamble)
        {
            string copyText = text + copySeparator;

            // Total characters across all copies, used as the progress denominator. For example,
            // text of 10, a separator of 3, a postamble of 2 and 3 copies give 13 × 2 + 12 = 38.
            int len       = copyText.Length * (copies - 1) + (text + jobPostamble).Length;
            int sentCount = 0;

            SerialPort printer = CreatePort();
            char[] buffer      = new char[BUFFER_SIZE];
            int read           = 0;

            printer.ReadBufferSize = BUFFER_SIZE;

            printer.Open();

            try
            {
                for (int i = 0; i < copies; i++)
                {
                    // Only the last copy carries the postamble, in place of the separator.
                    StringReader reader = i == copies - 1 ? new StringReader(text + jobPostamble) : new StringReader(copyText);

                    // Before each block is written, the loop spins until the device raises Clear
                    // To Send, so output pauses while the printer holds that line low.
                    while ((read = reader.ReadBlock(buffer, 0, BUFFER_SIZE)) > 0)
                    {
                        while (!printer.CtsHolding) ;

                        printer.Write(buffer, 0, read);
                        sentCount += read;

                        if (UpdateProgress != null)
                        {
                            // Integer percentage of len; with len 38, it reports 34 after 13
                            // characters.
                            UpdateProgress(sentCount * 100 / len);
                        }
                    }

                    reader.Close();
                }
            }
            finally
            {
                // Closes the port even if a write throws. Open sits outside the try, so a failed
                // open leaves nothing to close.
                printer.Close();
            }
        }


        public Action<int> UpdateProgress
        {
            get;
            set;
        }

        public static IEnumerable<string> AvailablePorts { get { return SerialPort.GetPortNames(); } }

        public static IEnumerable<int> BaudRates { get { return _baudRates; } }

        protected virtual SerialPort CreatePort()
        {
            return new SerialPort(PortName, BaudRate, Parity, DataBits, StopBits)
            {
                 Handshake = this.Handshake
            };
        }

        public int BaudRate { get; set; }

        public int DataBits { get; set; }

        public StopBits StopBits { get; set; }

        public Parity Parity
        {
            get;
            set;
        }

        public Handshake Handshake { get; set; }

        public string PortName { get; set; }

    }
}
