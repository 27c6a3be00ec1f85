/*
 * Holds one named set of settings for translating and embossing: the translator and embosser
 * configuration names, the output device, serial-port parameters, page geometry and header
 * options. The constructor sets 9600 baud, 8 data bits, zero margins, 20 lines per page and 39
 * cells per line. Every other member starts at its type's default.
 */
using System.IO.Ports;

namespace Privenor.BrailleApplication
{
    public class ApplicationProfile
    {
        public ApplicationProfile()
        {
            BaudRate = 9600;
            DataBits = 8;
            HeadingMargin = 0;
            BindingMargin = 0;
            LinesPerPage = 20;
            CellsPerLine = 39;
        }

        public string Name { get; set; }
        public string Translator { get; set; }
        public string Embosser { get; set; }
        public DeviceDescriptor Device { get; set; }
        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public StopBits StopBits { get; set; }
        public Parity Parity { get; set; }
        public Handshake Handshake { get; set; }
        public int LinesPerPage { get; set; }
        public int CellsPerLine { get; set; }
        public int HeadingMargin { get; set; }
        public int BindingMargin { get; set; }
        public bool FirstPageHeader { get; set; }
        public bool OddPageHeader { get; set; }
        public bool EvenPageHeader { get; set; }
        public bool HeaderPageNumber { get; set; }
        public bool HeaderSectionTitle { get; set; }
    }
}
