// Stand-in for ModernWpf's ToggleSwitch (the ModernWpf package is not served here): a check box
// whose IsOn is its IsChecked.
using System.Windows.Controls;

namespace ModernWpf.Controls
{
    public class ToggleSwitch : CheckBox
    {
        public bool IsOn
        {
            get => IsChecked == true;
            set => IsChecked = value;
        }
    }
}
