/*
 * Keeps user settings as named values under one per-user registry key, with no caching. Each
 * setting is a static property that reads through Registry.GetValue with a fallback default and
 * writes through Registry.SetValue. SetValue stores a bool as its string form, such as "True",
 * which Convert.ToBoolean parses back. Check writes a default for every value that is absent, so
 * later reads find stored values.
 */
using Microsoft.Win32;
using System;

namespace OneZip.Classes
{
    public static class Preferences
    {
        /// <summary>
        /// GetValue returns null, not the given default, when this key itself does not exist;
        /// SetValue creates the key when needed.
        /// </summary>
        private const string KeyName = @"HKEY_CURRENT_USER\Software\DordaRia\OneZip";

        /// <summary>
        /// Open after
        /// </summary>
        public static bool OpenAfter
        {
            get
            {
                var value = Registry.GetValue(KeyName, "OpenAfter", true);
                // If the key is missing, value is null and Convert.ToBoolean(null) gives false
                // rather than the true fallback, until Check or a setter has created the key.
                return Convert.ToBoolean(value);
            }
            set
            {
                Registry.SetValue(KeyName, "OpenAfter", value);
            }
        }

        /// <summary>
        /// Overwrite
        /// </summary>
        public static bool Overwrite
        {
            get
            {
                var value = Registry.GetValue(KeyName, "Overwrite", false);
                return Convert.ToBoolean(value);
            }
            set
            {
                Registry.SetValue(KeyName, "Overwrite", value);
            }
        }

        /// <summary>
        /// Where unpack
        /// </summary>
        public static bool WhereUnpack
        {
            get
            {
                var value = Registry.GetValue(KeyName, "WhereUnpack", false);
                return Convert.ToBoolean(value);
            }
            set
            {
                Registry.SetValue(KeyName, "WhereUnpack", value);
            }
        }

        /// <summary>
        /// Language
        /// </summary>
        public static string Language
        {
            get
            {
                var value = Registry.GetValue(KeyName, "Language", "en");
                // Convert.ToString on a null object returns an empty string, which is the result
                // while the key does not exist yet.
                return Convert.ToString(value);
            }
            set
            {
                Registry.SetValue(KeyName, "Language", value);
            }
        }

        /// <summary>
        /// Sound
        /// </summary>
        public static bool Sounds
        {
            get
            {
                var value = Registry.GetValue(KeyName, "Sounds", false);
                return Convert.ToBoolean(value);
            }
            set
            {
                Registry.SetValue(KeyName, "Sounds", value);
            }
        }

        /// <summary>
        /// Theme
        /// </summary>
        public static string Theme
        {
            get
            {
                var value = Registry.GetValue(KeyName, "Theme", "Fluent");
                return Convert.ToString(value);
            }
            set
            {
                Registry.SetValue(KeyName, "Theme", value);
            }
        }

        /// <summary>
        /// Check the preferences key on the Windows Registry
        /// </summary>
        public static void Check()
        {
            // A null default makes an absent value detectable, and an existing value, even false,
            // is left as it is.
            if (Registry.GetValue(KeyName, "OpenAfter", null) == null)
            {
                Registry.SetValue(KeyName, "OpenAfter", true);
            }

            if (Registry.GetValue(KeyName, "Overwrite", null) == null)
            {
                Registry.SetValue(KeyName, "Overwrite", false);
            }

            if (Registry.GetValue(KeyName, "WhereUnpack", null) == null)
            {
                Registry.SetValue(KeyName, "WhereUnpack", false);
            }

            if (Registry.GetValue(KeyName, "Language", null) == null)
            {
                Registry.SetValue(KeyName, "Language", "en");
            }

            if (Registry.GetValue(KeyName, "Sounds", null) == null)
            {
                // Check writes true for Sounds, whereas the getter's fallback for an absent value
                // is false.
                Registry.SetValue(KeyName, "Sounds", true);
            }

            if (Registry.GetValue(KeyName, "Theme", null) == null)
            {
                Registry.SetValue(KeyName, "Theme", "Fluent");
            }
        }
    }
}
