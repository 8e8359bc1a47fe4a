/*
 * Lets the user edit Preferences. The controls are filled from Preferences when the window loads
 * and are written back when it unloads, unless Cancel was pressed. After saving, the culture is
 * set again and the file association is rewritten if .zip already points to OneZip.zip. The UI
 * language is then switched, and a theme change calls ProcessHelper.StartMe.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using Microsoft.Win32;
using OneZip.Classes;
using Localization = OneZip.Classes.Localization;

namespace OneZip
{
    public partial class SettingsWindow
    {
        /// <summary>
        /// Set by the Cancel button, so closing the window keeps the stored preferences.
        /// </summary>
        private bool _cancelled;

        public SettingsWindow()
        {
            InitializeComponent();
            Icon = ThemeHelper.LogoIcon;
            ArchiveSvg.Source = ThemeHelper.LogoSvg;
            GeographySvg.Source = ThemeHelper.GeographySvg;
            ThemeSvg.Source = ThemeHelper.ThemeSvg;
            SoundSvg.Source = ThemeHelper.SoundSvg;
        }

        private void SettingsWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                WhereUnpackCheckBox.IsOn = Preferences.WhereUnpack;
                OpenAfterCheckBox.IsOn = Preferences.OpenAfter;
                OverwriteCheckBox.IsOn = Preferences.Overwrite;
                // Indexes 0, 1 and 2 map to en, ru and kk, matching the switch in
                // SettingsWindow_OnUnloaded. Any other language leaves the combo box selection as
                // it is.
                switch (Preferences.Language)
                {
                    case "en":
                        LanguageComboBox.SelectedIndex = 0;
                        break;
                    case "ru":
                        LanguageComboBox.SelectedIndex = 1;
                        break;
                    case "kk":
                        LanguageComboBox.SelectedIndex = 2;
                        break;
                }
                ThemeComboBox.Text = Preferences.Theme;
                SoundsCheckBox.IsOn = Preferences.Sounds;
            }
            catch (Exception exception)
            {
                // A failure is only logged, and the controls not yet set keep their XAML values.
                Console.WriteLine(exception);
            }
        }

        private void ButtonCancel_OnClick(object sender, RoutedEventArgs e)
        {
            _cancelled = true;
            Close();
        }

        /// <summary>
        /// Only closes the window. Saving happens in SettingsWindow_OnUnloaded, so closing by the
        /// title bar saves as well.
        /// </summary>
        private void ButtonOk_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void SettingsWindow_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Cancel changes nothing, so there is nothing to save, refresh or restart for.
            if (_cancelled) return;
            var themeChanged = false;
            try
            {
                // Compared before Preferences.Theme is overwritten below, after which the two
                // would always match.
                if (ThemeComboBox.Text != Preferences.Theme)
                {
                    themeChanged = true;
                }
                Preferences.WhereUnpack = WhereUnpackCheckBox.IsOn;
                Preferences.OpenAfter = OpenAfterCheckBox.IsOn;
                Preferences.Overwrite = OverwriteCheckBox.IsOn;
                // An index outside 0 to 2 leaves Preferences.Language unchanged.
                switch (LanguageComboBox.SelectedIndex)
                {
                    case 0:
                        Preferences.Language = "en";
                        break;
                    case 1:
                        Preferences.Language = "ru";
                        break;
                    case 2:
                        Preferences.Language = "kk";
                        break;
                }
                Preferences.Theme = ThemeComboBox.Text;
                Preferences.Sounds = SoundsCheckBox.IsOn;
            }
            catch (Exception exception)
            {
                // An exception stops the saving part-way, so the settings before the failing one
                // are already stored.
                Console.WriteLine(exception);
            }
            // Runs even after a save failure, using whichever language is stored by then.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(Preferences.Language);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(Preferences.Language);
            // Refreshes only an association that already points to OneZip, so saving settings
            // never makes OneZip the .zip handler on its own.
            if ((string)Registry.GetValue("HKEY_CURRENT_USER\\SOFTWARE\\Classes\\.zip", null!, null) == "OneZip.zip")
            {
                Extension.SetAsDefault();
            }
            Localization.SwitchLanguage();
            if (themeChanged)
            {
                ProcessHelper.StartMe();
            }
        }
    }
}
