/*
 * Implements IApplication over a base directory. Initialize loads translator and embosser
 * configurations from its translators and embossers subfolders, lists Windows printers and serial
 * ports as devices, and instantiates every IParser type found in the loaded assemblies. Profiles
 * are stored in profiles.xml in the same directory. SetCurrentProfile must be called before
 * Translate or Emboss, and each of those calls builds its producer, translation service, embosser
 * and device afresh from that profile. The protected virtual factory methods let a subclass
 * replace each of these pieces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using Privenor.Braille;

namespace Privenor.BrailleApplication
{
    public class PrivenorApplication : IApplication
    {
        public PrivenorApplication(string basePath)
        {
            // _basePath is assigned before Initialize runs, so overridden factory methods can
            // already use it.
            _basePath = basePath;
            Initialize();
        }

        /// <summary>
        /// Public, so calling it again rebuilds the registries, device list, parsers and filter,
        /// picking up new configuration files or devices.
        /// </summary>
        public void Initialize()
        {
            _translatorsRegistry = CreateRegistry<ITranslationService>(Path.Combine(_basePath, "translators"));
            _embossersRegistry = CreateRegistry<IEmbosser>(Path.Combine(_basePath, "embossers"));
            _devices = GetDevices();
            _parsers = CreateParsers();
            // Parser filters are joined into one dialog filter string with a catch-all pair at the
            // end; parsers with "Text|*.txt" and "Word|*.doc" give "Text|*.txt|Word|*.doc|All
            // files|*.*".
            _parsableDocumentsFilter = string.Join("|",
                                                   _parsers.Select(p => p.FilesFilter).ToArray()) + "|All files|*.*";
            _serializer = CreateProfilesSerializer();
        }

        public IEnumerable<ApplicationProfile> GetProfiles()
        {
            // OpenOrCreate creates an empty profiles.xml on first use, and a zero-length file
            // yields an empty array instead of a deserialization error.
            var stream = File.Open(Path.Combine(_basePath, "profiles.xml"), FileMode.OpenOrCreate);
            if (stream.Length == 0)
            {
                stream.Close();
                return new ApplicationProfile[0];
            }
            ApplicationProfile[] result;
            try
            {
                result = (ApplicationProfile[]) _serializer.Deserialize(stream);
            }
            finally
            {
                // The stream is closed even when malformed XML makes Deserialize throw.
                stream.Close();
            }

            return result;
        }

        public void SaveProfiles(IEnumerable<ApplicationProfile> profiles)
        {
            // Serializing to a side file first leaves profiles.xml untouched if serialization
            // fails.
            var stream = new StreamWriter(Path.Combine(_basePath, "profiles.new.xml"));
            try
            {
                _serializer.Serialize(stream, profiles.ToArray());
            }
            finally
            {
                stream.Close();
            }
            // File.Replace swaps the new file in and keeps the previous one as profiles.old.xml.
            // It throws if profiles.xml is missing, and GetProfiles creates that file when it
            // opens it.
            File.Replace(Path.Combine(_basePath, "profiles.new.xml"), Path.Combine(_basePath, "profiles.xml"), Path.Combine(_basePath, "profiles.old.xml"));
        }

        public void SetCurrentProfile(ApplicationProfile profile)
        {
            _currentProfile = profile;
        }

        public IEnumerable<string> BrailleTranslators
        {
            get { return _translatorsRegistry.Configurations; }
        }

        public IEnumerable<string> Embossers
        {
            get { return _embossersRegistry.Configurations; }
        }

        public IEnumerable<DeviceDescriptor> Devices
        {
            get { return _devices; }
        }

        public string ParsableDocumentsFilter
        {
            get { return _parsableDocumentsFilter; }
        }

        public IEnumerable<int> BaudRates
        {
            get { return SerialPrinter.BaudRates; }
        }

        public int CountPages(string inputPath)
        {
            // Pages are separated by form feeds: "a\fb" counts 2, "a\fb\f" counts 3, and an empty
            // file counts 1.
            return File.ReadAllText(inputPath).Split('\f').Length;
        }

        public void Translate(string inputPath, string outputPath, Encoding encoding, bool keepAlignments, bool keepFormatting, bool keepEmptyLines, Action<int> updater)
        {
            if (_currentProfile == null)
                throw new Exception("No profile.");
            // The producer, and with it the translation service, is built from the profile's
            // current values on every call.
            var producer = CreateProducer(_currentProfile, keepEmptyLines);
            var extension = Path.GetExtension(inputPath);
            IParser parser = null;
            // The first parser whose filter contains "*" plus the extension wins, in the order
            // CreateParsers returned them.
            foreach (var p in _parsers)
                if (CanParse(extension, p.FilesFilter))
                {
                    parser = p;
                    break;
                }
            // Default to text parser
            if (parser == null)
            {
                // The fallback requires the exact TextParser type; a subclass of it does not
                // qualify.
                parser =
                    _parsers.Where(p => p.GetType() == typeof (TextParser)).FirstOrDefault();
                if (parser == null)
                    throw new Exception("No TextParser found!");
            }
            parser.InputEncoding = encoding;
            parser.KeepAlignment = keepAlignments;
            parser.KeepFormatting = keepFormatting;
            // The parser writes straight to outputPath. That file is then read back and rewritten
            // in place through the US braille codepage.
            parser.Parse(inputPath, outputPath, producer);
            string text = File.ReadAllText(outputPath);
            string result = BrailleCodepage.US.Convert(text);
            File.WriteAllText(outputPath, result);
            if (updater != null)
                updater(100);
        }

        public void Emboss(string inputPath, int copies, int from, int to, Action<int> updater)
        {
            if (_currentProfile == null)
                throw new Exception("No profile.");
            // The embosser and device are created per call, and progress reporting is handed to
            // the device through UpdateProgress.
            var embosser = CreateEmbosser(_currentProfile);
            embosser.Device.UpdateProgress = updater;
            embosser.Emboss(inputPath, copies, from, to);
        }

        public ApplicationProfile CreateNewProfile(string name)
        {
            // Device becomes null when no printers or ports exist, while First throws if no
            // embosser or translator configuration was loaded.
            return new ApplicationProfile
                       {
                           Name = name,
                           Device = _devices.FirstOrDefault(),
                           Embosser = Embossers.First(),
                           Translator = BrailleTranslators.First()
                       };
        }

        protected virtual IConfigurationRegistry<T> CreateRegistry<T>(string path)
        {
            // AddFromPath reads every *.xml file in the folder; the folder must exist, or
            // Directory.GetFiles throws.
            var registry = new XmlRegistry<T>();
            registry.AddFromPath(path);
            return registry;
        }

        protected virtual IEnumerable<DeviceDescriptor> GetDevices()
        {
            var devices = new List<DeviceDescriptor>();
            // Printers are listed before serial ports, each flagged so CreateDevice can choose the
            // matching device class.
            foreach (var name in WindowsPrinter.AvailablePrinters)
                devices.Add(new DeviceDescriptor(name, false));
            foreach (var name in SerialPrinter.AvailablePorts)
                devices.Add(new DeviceDescriptor(name, true));
            return devices;
        }

        protected virtual IEnumerable<IParser> CreateParsers()
        {
            var types = TypeLoader.ImplementersOf(typeof (IParser));
            var parsers = new List<IParser>();
            foreach (var type in types)
            {
                // Each type is created through its parameterless constructor, so every IParser
                // implementer needs one.
                var parser = (IParser) type.Assembly.CreateInstance(type.FullName);
                parsers.Add(parser);
            }
            return parsers;
        }

        protected virtual XmlSerializer CreateProfilesSerializer()
        {
            // Profiles are stored as one XML array, which GetProfiles and SaveProfiles both rely
            // on.
            return new XmlSerializer(typeof (ApplicationProfile[]));
        }

        protected virtual IProducer CreateProducer(ApplicationProfile profile, bool keepEmptyLines)
        {
            // Page layout and header flags come straight from the profile; list items are rendered
            // as their marker followed by one space.
            var producerParams = new TextProducerParameters
                                     {
                                         LinesPerPage = profile.LinesPerPage,
                                         CharactersPerLine =
                                             profile.CellsPerLine,
                                         HeadingMargin =
                                             profile.HeadingMargin,
                                         BindingMargin =
                                             profile.BindingMargin,
                                         OddPageHeader =
                                             profile.OddPageHeader,
                                         EvenPageHeader =
                                             profile.EvenPageHeader,
                                         FirstPageHeader =
                                             profile.FirstPageHeader,
                                         HeaderPageNumber =
                                             profile.HeaderPageNumber,
                                         HeaderSectionTitle =
                                             profile.HeaderSectionTitle,
                                         ListItemFormat = "{0} ",
                                         KeepEmptyLines = keepEmptyLines
                                     };
            // An unknown Translator name returns null from the registry, so the sign reads below
            // then throw.
            var transService = _translatorsRegistry.CreateInstance(profile.Translator);
            producerParams.BoldSign = transService.BoldSign;
            producerParams.ItalicSign = transService.ItalicSign;
            producerParams.UnderlineSign = transService.UnderlineSign;
            producerParams.BulletSign = transService.BulletSign;
            // Numbers, Latin letters and Arabic letters are translated by delegating to the
            // translation service per item.
            var producer = new TextProducer(producerParams)
                               {
                                   NumberGetter =
                                       transService.GetTranslationOfNumber,
                                   AlphabetGetter =
                                       transService.
                                       GetTranslationOfLatinLetter,
                                   ArabicAlphabetGetter =
                                       transService.
                                       GetTranslationOfArabicLetter
                               };
            // The producer is wrapped together with the same service instance whose signs and
            // getters it uses.
            return new TransactionalTextProducer(producer, transService);
        }

        protected virtual IEmbosser CreateEmbosser(ApplicationProfile profile)
        {
            // An unknown Embosser name yields null, and assigning Device then throws.
            var embosser = _embossersRegistry.CreateInstance(profile.Embosser);
            embosser.Device = CreateDevice(profile);
            return embosser;
        }

        protected virtual IDevice CreateDevice(ApplicationProfile profile)
        {
            // Non-serial devices are Windows printers addressed by name, and the profile's serial
            // settings apply only on the serial branch. profile.Device must not be null.
            if (!profile.Device.IsSerial)
                return new WindowsPrinter
                           {
                               PrinterName = profile.Device.Name
                           };
            return new SerialPrinter
                       {
                           BaudRate = profile.BaudRate,
                           DataBits = profile.DataBits,
                           StopBits = profile.StopBits,
                           PortName = profile.Device.Name,
                           Handshake = profile.Handshake,
                           Parity = profile.Parity
                       };
        }

        /// <summary>
        /// The match is an ordinal, case-sensitive substring test, so ".doc" also matches "*.docx"
        /// and ".TXT" does not match "*.txt".
        /// </summary>
        private bool CanParse(string extension, string filter)
        {
            // A file with no extension matches no filter, so it falls back to the text parser.
            return extension != string.Empty && filter.Contains("*" + extension);
        }

        string _basePath;

        IConfigurationRegistry<ITranslationService> _translatorsRegistry;

        IConfigurationRegistry<IEmbosser> _embossersRegistry;

        IEnumerable<DeviceDescriptor> _devices;

        /// <summary>
        /// Their order decides which parser Translate picks when several filters match.
        /// </summary>
        IEnumerable<IParser> _parsers;

        string _parsableDocumentsFilter;

        /// <summary>
        /// Built once in Initialize and shared by GetProfiles and SaveProfiles.
        /// </summary>
        XmlSerializer _serializer;

        /// <summary>
        /// Null until SetCurrentProfile is called; Translate and Emboss throw while it is null.
        /// </summary>
        ApplicationProfile _currentProfile;
    }
}
