/*
 * Keeps one lazily created shared instance holding a set of supported language strings and a
 * separate system language string; Instance builds it on its first call and returns that same
 * object afterwards.
 */
using System.Collections.Generic;

namespace V
{
    class Languages
    {
        public HashSet<string> SupportedLanguages { get { return _supportedLanguages; } }
        private HashSet<string> _supportedLanguages;

        private static Languages instance;

        public readonly string LanguageSystem = ci.bgs();

        private Languages()
        {
            // Ten Add calls fill the set; duplicate values collapse, so it holds at most ten
            // entries.
            _supportedLanguages = new HashSet<string>();
            _supportedLanguages.Add(ci.bgv());
            _supportedLanguages.Add(ci.bey());
            _supportedLanguages.Add(ci.bex());
            _supportedLanguages.Add(ci.bez());
            _supportedLanguages.Add(ci.bfa());
            _supportedLanguages.Add(ci.bfb());
            _supportedLanguages.Add(ci.ι());
            _supportedLanguages.Add(ci.bfc());
            _supportedLanguages.Add(ci.bfd());
            _supportedLanguages.Add(ci.bgw());
        }

        public static Languages Instance()
        {
            if (instance == null) { instance = new Languages(); }
            return instance;
        }
    }
}
