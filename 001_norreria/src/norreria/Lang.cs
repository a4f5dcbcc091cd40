/*
 * Switches the WPF interface language at run time by swapping the language resource dictionary in
 * the application's merged dictionaries. ChangeLanguage normalises the requested code, calls
 * setLanguage, then asks the main window, on the UI dispatcher, to refresh its title. setLanguage
 * sets the current thread's UI culture, loads the dictionary for that language and raises
 * LanguageChanged.
 */
using belmelio.settings;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;

namespace norreria
{
    public class Lang
    {
        public static event EventHandler LanguageChanged;

        /// <summary>
        /// Смена языка интерфейса приложения
        /// </summary>
        /// <param name="lang">Двухбуквенный код языка</param>
        public static void ChangeLanguage(string lang)
        {
            // The LanguageSystem value means following the operating system, so it is replaced by
            // the current culture's two-letter code. Any code missing from SupportedLanguages then
            // falls back to DEFAULT_LANGUAGE, whether it came from the caller or from the system.
            if(lang == Properties.Instance.LanguageSystem)
            {
                lang = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            }
            if (!Properties.Instance.SupportedLanguages.Contains(lang))
            {
                lang = Properties.DEFAULT_LANGUAGE;
            }

            setLanguage(new CultureInfo(lang));

            Application.Current.Dispatcher.Invoke(() =>
            {
                MainWindow mw = Application.Current.MainWindow as MainWindow;
                if (mw != null)
                {
                    mw.SetStatusInTitle();

                }
            });
        }

        private static void setLanguage(CultureInfo cultureInfo)
        {
            if (cultureInfo == Thread.CurrentThread.CurrentUICulture) return;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;

            string lang = cultureInfo.TwoLetterISOLanguageName;

            ResourceDictionary dict = new ResourceDictionary();
            
            // A listed code builds its path by formatting LANGUAGE_XAML_PATH with that code, so de
            // gives String.Format(LANGUAGE_XAML_PATH, "de"); any code not listed uses
            // LANGUAGE_PATH_XAML_EN.
            switch (lang)
            {
                case Properties.LANGUAGE_CODE_DE:
                case Properties.LANGUAGE_CODE_ES:
                case Properties.LANGUAGE_CODE_FR:
                case Properties.LANGUAGE_CODE_NL:
                case Properties.LANGUAGE_CODE_PL:
                case Properties.LANGUAGE_CODE_PT:
                case Properties.LANGUAGE_CODE_RU:
                case Properties.LANGUAGE_CODE_SK:
                case Properties.LANGUAGE_CODE_UK:
                    dict.Source = new Uri(String.Format(Properties.LANGUAGE_XAML_PATH, lang), UriKind.Relative);
                    break;
                default:
                    dict.Source = new Uri(Properties.LANGUAGE_PATH_XAML_EN, UriKind.Relative);
                    break;
            }
            // The previous language dictionary is found by its source prefix and replaced at the
            // same index, keeping its place in merge order, because WPF resolves a key from later
            // merged dictionaries first. When there is no previous one, the new dictionary is
            // appended.
            ResourceDictionary old = Application.Current.Resources.MergedDictionaries.Where(d => d.Source != null && d.Source.OriginalString.StartsWith(Properties.LANGUAGE_XAML_FOR_DICTIONARIES)).FirstOrDefault();
            if (old != null)
            {
                int index = Application.Current.Resources.MergedDictionaries.IndexOf(old);
                if (index > -1)
                {
                    Application.Current.Resources.MergedDictionaries.Remove(old);
                    Application.Current.Resources.MergedDictionaries.Insert(index, dict);
                }
                else
                {
                    Application.Current.Resources.MergedDictionaries.Add(dict);
                }
            }
            else
            {
                Application.Current.Resources.MergedDictionaries.Add(dict);
            }

            // Subscribers receive Application.Current as the sender and an empty EventArgs.
            if(LanguageChanged!=null)
                LanguageChanged(Application.Current, new EventArgs());
        }
    }
}
