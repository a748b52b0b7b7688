using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;

namespace Patch
{
    public class Localization
    {
        private static string DefaultLanguage = "en_US";
        private static List<string> LOCALS = new List<string>
                { "en_US", "zh_CN", "zh_HK", "zh_TW", "ja_JP", "fr_FR", "de_DE" };

        //Get the current language based on the argument -locale
        //Argument locale is blank or not in LOCALS, use current operating system language
        //Operating system language is not in LOCALS, default language en_US
        //Can not support language like zh_Sg or en_UK

        private static ResourceDictionary resourceDict;

        public static string GetOSLanguage()
        {
            // Culture names use a hyphen while the language files use an underscore, e.g. "ja-JP"
            // becomes "ja_JP".
            return CultureInfo.CurrentCulture.Name.Replace('-', '_');
        }

        public static ResourceDictionary GetResourceDict()
        {
            return GetResourceDict(CommandValue.Language);
        }

        /// <summary>
        /// The dictionary is built once and cached, so a later call with another locale still
        /// returns the first language.
        /// </summary>
        public static ResourceDictionary GetResourceDict(string localize)
        {
            if (resourceDict == null)
            {
                string lang = GetLanguage(localize);
                string source = string.Format("/Resources/languages/{0}.xaml", lang);

                resourceDict = new ResourceDictionary();
                resourceDict.Source = new Uri(source, UriKind.Relative);
            }
            return resourceDict;
        }

        public static string GetLanguage(string language)
        {
            //argument language
            string osLang = GetOSLanguage();

            // The argument must match a listed name exactly, including case, or the OS language is
            // tried next.
            if (LOCALS.Contains(language))
            {
                return language;
            }
            else if (LOCALS.Contains(osLang))
            {
                return osLang;
            }
            else
            {
                return DefaultLanguage;
            }
        }



        public static void InitAppLanguage(Window window)
        {
            //language dictionary based on user language or arguments -local
            ResourceDictionary dictionary = GetResourceDict();

            // Window root also should setup language dictionary
            window.Resources.MergedDictionaries.Clear();
            window.Resources.MergedDictionaries.Add(dictionary);

        }



    }
}
