/*
 * Keeps named ConfigurationObject<T> instances read from XML and builds T objects from them on
 * request. The serializer is created once and given every loaded subclass of
 * ConfigurationObject<T> as a known type, so the root element of a file picks the subclass that is
 * deserialized. AddFromPath passes each *.xml file in a folder through AddConfiguration, keyed by
 * the Name stored inside the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Privenor.Braille;

namespace Privenor.BrailleApplication
{
    public class XmlRegistry<T> : IConfigurationRegistry<T>
    {
        public XmlRegistry()
        {
            _objects = new Dictionary<string, ConfigurationObject<T>>();
            _serializer = CreateSerializer();
        }

        public void AddConfiguration(TextReader reader)
        {
            var obj = (ConfigurationObject<T>) _serializer.Deserialize(reader);
            // A later file with the same Name replaces an earlier one, and a null Name makes the
            // indexer throw.
            _objects[obj.Name] = obj;
        }

        public void AddFromPath(string path)
        {
            foreach (var stream in GetFiles(path))
                AddConfiguration(stream);
        }

        public IEnumerable<string> Configurations
        {
            // Names are exposed live from the dictionary, so configurations added later also
            // appear.
            get { return _objects.Keys; }
        }

        public T CreateInstance(string configurationName)
        {
            // An unknown name returns default(T), which is null for the interface types used here.
            if (!_objects.ContainsKey(configurationName))
                return default(T);
            return _objects[configurationName].CreateInstance();
        }

        /// <summary>
        /// Each reader is closed when the caller moves on to the next item or stops iterating, so
        /// the reader must be used up before iteration resumes.
        /// </summary>
        protected virtual IEnumerable<TextReader> GetFiles(string path)
        {
            foreach (var file in Directory.GetFiles(path, "*.xml"))
            {
                var stream = new StreamReader(file);
                try
                {
                    yield return stream;
                }
                finally
                {
                    stream.Close();
                }
            }
        }

        protected virtual XmlSerializer CreateSerializer()
        {
            // Subclasses must already be loaded when the registry is constructed, or their XML
            // elements are not recognised.
            var types = GetTypes();
            return new XmlSerializer(typeof(ConfigurationObject<T>), types);
        }

        private Type[] GetTypes()
        {
            return TypeLoader.ImplementersOf(typeof (ConfigurationObject<T>)).ToArray();
        }

        Dictionary<string, ConfigurationObject<T>> _objects;

        XmlSerializer _serializer;
    }
}
