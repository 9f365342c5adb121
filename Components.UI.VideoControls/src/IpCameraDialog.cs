using System;
using System.Windows;
using System.Windows.Controls;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// Asks for an IP camera's name and address, to add a camera or to edit one. The callback
    /// runs when the dialog closes; PopupResult tells whether it was confirmed.
    /// </summary>
    public class IpCameraDialog
    {
        public enum DialogType
        {
            AVC,
            AVC_DAMP,
            AVC_RTSP
        }

        public string ResultName { get; set; }
        public string ResultAddress { get; set; }
        public bool PopupResult { get; private set; }

        /// <summary>
        /// The camera being edited; null when adding.
        /// </summary>
        public NetItem SelectedItem { get; private set; }

        public void ShowPopup(Action<IpCameraDialog> onComplete, NetInput netList, DialogType type)
        {
            SelectedItem = null;
            Show(type == DialogType.AVC_RTSP ? "rtsp://" : string.Empty, onComplete);
        }

        /// <summary>
        /// Shows the camera's name and address; a confirmed edit is written to the item.
        /// </summary>
        public void EditIpCamera(NetItem item, NetInput netList, Action<IpCameraDialog> onComplete)
        {
            SelectedItem = item;
            ResultName = item.Name;
            ResultAddress = item.Address;
            Show(string.Empty, result =>
            {
                if (result.PopupResult)
                {
                    item.Name = ResultName;
                    item.Address = ResultAddress;
                }
                onComplete?.Invoke(result);
            });
        }

        private void Show(string addressPrefix, Action<IpCameraDialog> onComplete)
        {
            var name = new TextBox { Text = ResultName ?? string.Empty, Margin = new Thickness(4) };
            var address = new TextBox { Text = string.IsNullOrEmpty(ResultAddress) ? addressPrefix : ResultAddress, Margin = new Thickness(4) };
            var ok = new Button { Content = "OK", IsDefault = true, Width = 80, Margin = new Thickness(4) };
            var cancel = new Button { Content = "Cancel", IsCancel = true, Width = 80, Margin = new Thickness(4) };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new TextBlock { Text = "Name" });
            panel.Children.Add(name);
            panel.Children.Add(new TextBlock { Text = "Address" });
            panel.Children.Add(address);
            panel.Children.Add(buttons);
            var window = new Window
            {
                Title = "IP Camera",
                Content = panel,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current?.MainWindow,
            };
            ok.Click += (s, e) => window.DialogResult = true;
            PopupResult = window.ShowDialog() == true;
            if (PopupResult)
            {
                ResultName = name.Text;
                ResultAddress = address.Text;
            }
            onComplete?.Invoke(this);
        }
    }
}
