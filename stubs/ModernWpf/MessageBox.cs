// Stand-in for ModernWpf's MessageBox (the ModernWpf package is not served here): hands on to
// WPF's own message box.
using System.Windows;

namespace ModernWpf
{
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return System.Windows.MessageBox.Show(messageBoxText, caption, button, icon);
        }
    }
}
