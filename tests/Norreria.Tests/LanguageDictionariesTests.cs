using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using belmelio.logic.Model.Enums;
using belmelio.logic.ServerAPIClient;
using V;
using Xunit;

namespace Norreria.Tests
{
    public class LanguageDictionariesTests
    {
        private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

        /// <summary>The keys the client looks up through V.ci and ResourceStrings.</summary>
        private static IEnumerable<string> KeysLookedUp()
        {
            var keys = new List<string>
            {
                ci.blw(), ci.blx(), ci.bly(), ci.blz(), ci.blc(),
                ci.bkq(), ci.bkr(), ci.bkp(), ci.bkh(),
                ci.agu(), ci.agv(), ci.agw(), ci.agx(), ci.agy(), ci.aha()
            };
            keys.AddRange(new[] { 500, 400, 402, 403, 404, 406, 416, 200 }.Select(ServerApiResponseCodes.getResourceKey));

            // the views ask for the DEFINITIONS filter (20) under id 1
            var filters = Enum.GetValues(typeof(FilterId)).Cast<int>().Select(id => id == (int)FilterId.DEFINITIONS ? 1 : id);
            foreach (var id in filters)
            {
                keys.Add(ci.bdr() + id);
                keys.Add(ci.bdj() + id);
            }
            foreach (var threat in new[] { FilterId.SB_WINDOWS_MALWARE, FilterId.SB_WINDOWS_SOCENGINEERING, FilterId.SB_WINDOWS_UNWANTEDSOFTWARE })
                keys.Add(ci.bdp() + (int)threat);
            foreach (int category in Enum.GetValues(typeof(AppCategoryId)))
                keys.Add(ci.bdh() + category);
            foreach (var status in new[] { -1, 0, 1 })
                keys.Add(ci.bdg() + status);
            return keys;
        }

        [Fact]
        public void EveryDictionaryHoldsEveryKeyLookedUpAndTheSameKeys()
        {
            var dictionaries = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Lang"), "lang.*.xaml")
                .ToDictionary(Path.GetFileName, file => XDocument.Load(file).Root.Elements()
                    .Select(e => (string)e.Attribute(Xaml + "Key")).ToList());

            var languages = Languages.Instance().SupportedLanguages.Select(lang => "lang." + lang + ".xaml");
            Assert.Equal(languages.OrderBy(n => n), dictionaries.Keys.OrderBy(n => n));

            var english = dictionaries["lang.en.xaml"];
            Assert.Equal(english.Count, english.Distinct().Count());
            Assert.Empty(KeysLookedUp().Except(english));
            foreach (var dictionary in dictionaries)
                Assert.Equal(english.OrderBy(k => k), dictionary.Value.OrderBy(k => k));
        }
    }
}
