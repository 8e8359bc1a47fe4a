/*
 * Asks for an archive password. OK stores it in Shared.Password and makes ShowDialog return true,
 * while Cancel makes it return false.
 */
using System.Windows;
using OneZip.Classes;

namespace OneZip
{
    public partial class PasswordWindow
    {
        public PasswordWindow()
        {
            InitializeComponent();
            Icon = ThemeHelper.LogoIcon;
            PasswordSvg.Source = ThemeHelper.PasswordSvg;
            PasswordText.Focusable = true;
        }

        private void ButtonCancel_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void ButtonOk_OnClick(object sender, RoutedEventArgs e)
        {
            // ExtractArchive reads this value when it builds the ZipFile after the dialog closes.
            Shared.Password = PasswordText.Password;
            DialogResult = true;
            Close();
        }
    }
}
