using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace Framework.UI.Admin
{
    /// <summary>
    /// The licence agreement of one kind: a dialog that asks the user to accept it. Acceptance is
    /// kept per kind for the user, so an accepted agreement is not asked for again; declining keeps
    /// nothing.
    /// </summary>
    public class EULA : Window
    {
        private const string EULA_REGISTRY_PATH = @"Software\ZennoNia\EULA";

        private readonly EulaType m_type;
        private bool m_maskEnabled = true;

        public EULA(EulaType type)
        {
            m_type = type;
            Title = "License Agreement";
            Width = 640;
            Height = 480;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            var accept = new Button { Content = "Accept", IsDefault = true, Margin = new Thickness(4), MinWidth = 80 };
            var decline = new Button { Content = "Decline", IsCancel = true, Margin = new Thickness(4), MinWidth = 80 };
            accept.Click += (s, e) => { SetAccepted(); DialogResult = true; };
            decline.Click += (s, e) => { DialogResult = false; };

            var buttons = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(accept);
            buttons.Children.Add(decline);
            DockPanel.SetDock(buttons, Dock.Bottom);

            var panel = new DockPanel { Margin = new Thickness(8) };
            panel.Children.Add(buttons);
            panel.Children.Add(new TextBox
            {
                Text = "End User License Agreement (" + type + ")",
                IsReadOnly = true,
                TextWrapping = TextWrapping.Wrap,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto
            });
            Content = panel;
        }

        /// <summary>
        /// Whether the windows behind the dialog are dimmed while it shows.
        /// </summary>
        public void SetMaskEnabled(bool enabled)
        {
            m_maskEnabled = enabled;
        }

        public bool IsEULAAccepted()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(EULA_REGISTRY_PATH))
            {
                return key != null && Convert.ToInt32(key.GetValue(m_type.ToString(), 0)) == 1;
            }
        }

        private void SetAccepted()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(EULA_REGISTRY_PATH))
            {
                key.SetValue(m_type.ToString(), 1, RegistryValueKind.DWord);
            }
        }
    }
}
