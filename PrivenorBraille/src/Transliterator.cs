using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;

namespace Privenor.Braille
{
    /// <summary>
    /// A class that replaces text according to mappings table.
    /// </summary>
    public class Transliterator
    {
        private Regex _matcher;
        /// <summary>
        /// Set by Map, so the pattern is rebuilt on the next Transliterate rather than once per
        /// mapping.
        /// </summary>
        private bool _recompileRegex;
        private Dictionary<string, string> _mappings;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Transliterator()
        {
            _mappings = new Dictionary<string, string>();
        }

        /// <summary>
        /// Sets a translation mapping.
        /// </summary>
        public void Map(string key, string replacement)
        {
            if (String.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException();
            }
            _mappings[key] = replacement;
            _recompileRegex = true;
        }

        /// <summary>
        /// Transliterates text according to the current set of mappings.
        /// </summary>
        public string Transliterate(string text)
        {
            if (_recompileRegex)
            {CompileRegex(); _recompileRegex = false;}
            if (string.IsNullOrEmpty(text)) {
                return string.Empty;
            }
            if (_matcher != null)
            {
                // Every match is exactly a key, since the pattern is built from the escaped keys.
                // Matching is case-sensitive.
                return _matcher.Replace(text, match => _mappings[match.Value]);
            }
            return text;
        }

        private void CompileRegex()
        {
            if (_mappings.Count == 0) {
                // With no mappings, text is returned unchanged.
                _matcher = null;
                return;
            }
            // Put longest strings at top to avoid conflicts.
            string[] escaped = _mappings.Keys.OrderByDescending(
                k => k.Length).Select(k => Regex.Escape(k)).ToArray();
            // With keys "a" and "ab", the text "ab" is replaced as one "ab" match, because
            // alternatives are tried in order.
            string joined = string.Join("|", escaped);
            _matcher = new Regex(joined);
        }
    }
}
