/*
 * Builds a resource dictionary from the XAML file under Assets\Languages that is named by the
 * Language preference. It then merges that dictionary into the application's resources or into one
 * element's resources, or reads a single key from it. Each call loads the file again, so a changed
 * Language takes effect on the next call.
 */
using System;
using System.IO;
using System.Windows;

namespace OneZip.Classes
{
    public static class Localization
    {
        public static void SwitchLanguage()
        {
            var path = Path.Combine(@"Assets\Languages", Preferences.Language + ".xaml");

            var dictionary = new ResourceDictionary
            {
                Source = new Uri(path, UriKind.RelativeOrAbsolute)
            };

            // Earlier language dictionaries stay merged; WPF searches the last added dictionary
            // first, so the newest language wins for shared keys.
            Application.Current.Resources.MergedDictionaries.Add(dictionary);
        }

        public static void SwitchLanguage(FrameworkElement element)
        {
            var path = Path.Combine(@"Assets\Languages", Preferences.Language + ".xaml");

            var dictionary = new ResourceDictionary
            {
                Source = new Uri(path, UriKind.RelativeOrAbsolute)
            };

            element.Resources.MergedDictionaries.Add(dictionary);
        }

        public static object GetObject(string key)
        {
            var path = Path.Combine(@"Assets\Languages", Preferences.Language + ".xaml");

            var dictionary = new ResourceDictionary
            {
                Source = new Uri(path, UriKind.RelativeOrAbsolute)
            };

            // The indexer returns null when the file has no such key.
            return dictionary[key];
        }
    }
}
