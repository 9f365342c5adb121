/*
 * Builds menu items whose checked state is restored from, and saved back to, per-user attributes
 * named after each item's option. Items register themselves by having their MenuController
 * property set. The controller then loads the stored value, hooks the item's Checked and Unchecked
 * events and raises TcMenuOptionChanged once. Later toggles, including ones made through
 * SetOption, pass through OnOptionChanged, which saves the new value and raises the event again.
 * The lock-mouse option is neither restored nor saved while its feature setting is off.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Components.UI.Config;
using FrameWork.Versions.CLR;

namespace Modules.UI
{
    public class TcMenuOptionChangedArgs : EventArgs
    {
        public TcMenuOptionChangedArgs(TcMenuItem item)
        {
            Item = item;
        }

        public TcMenuItem Item { get; set; }
    }

    public class TcMenuController : DependencyObject
    {
        /// <summary>
        /// The comparison is exact and case-sensitive, so only the string "true" turns the feature
        /// on.
        /// </summary>
        public bool EnableLockMouseToPrimary { get; private set; } = Access.Setting("/features/lock_mouse_primary_monitor").Equals("true");

        public event EventHandler<TcMenuOptionChangedArgs> TcMenuOptionChanged;
        
        private List<TcMenuItem> _menuItems = new List<TcMenuItem>();
        private UserHandler _userHandler = UserHandler.GetUserHandler();

        public void AddItem(TcMenuItem item)
        {
            // Items that are already registered are skipped, so setting MenuController again does
            // no harm.
            if (!_menuItems.Contains(item))
            {
                var val = _userHandler.GetAttribute(item.Option.ToString());
                var boolVal = false;
                if (!string.IsNullOrEmpty(val))
                {
                    // A stored value for the lock-mouse option returns early when the feature is
                    // off, so that item is never tracked. With no stored value, the item is still
                    // added.
                    if (item.Option == MenuOption.LockMouseToPrimaryMonitor && !EnableLockMouseToPrimary) return;
                    // The check state is restored before the handlers are attached, so restoring
                    // it does not save the value again or raise a second event.
                    if (Boolean.TryParse(val, out boolVal))
                        item.IsChecked = boolVal;
                }

                // Removing the handlers first keeps a handler from being attached twice.
                item.Checked -= OnOptionChanged;
                item.Unchecked -= OnOptionChanged;

                item.Checked += OnOptionChanged;
                item.Unchecked += OnOptionChanged;

                _menuItems.Add(item);


                // Listeners get the initial, restored state of each newly added item.
                if (TcMenuOptionChanged != null)
                {
                    TcMenuOptionChanged(this, new TcMenuOptionChangedArgs(item));
                }
            }
        }

        public void AddItems(IEnumerable<TcMenuItem> items)
        {
            foreach (var item in items)
            {
                AddItem(item);
            }
        }

        public bool GetOption(MenuOption option)
        {
            // Only the first item with a matching option is read; false means unchecked or not
            // registered.
            foreach (var item in _menuItems)
            {
                if (item.Option == option)
                {
                    return item.IsChecked;
                }
            }

            return false;
        }

        public void SetOption(MenuOption option, bool isChecked)
        {
            foreach (var item in _menuItems)
            {
                if (item.Option == option)
                {
                    // Changing IsChecked fires Checked or Unchecked, which saves the value and
                    // notifies listeners through OnOptionChanged.
                    item.IsChecked = isChecked;
                }
            }
        }

        public bool GetIsOptionAvailable(MenuOption option)
        {
            foreach (var item in _menuItems)
            {
                if (item.Option == option)
                {
                    // Hidden counts as unavailable; only Visible counts as available.
                    return item.Visibility == Visibility.Visible;
                }
            }

            return false;
        }

        public void SetIsOptionAvailable(MenuOption option, bool isAvailable)
        {
            foreach (var item in _menuItems)
            {
                if (item.Option == option)
                {
                    item.Visibility = isAvailable ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        private void OnOptionChanged(object sender, RoutedEventArgs e)
        {
            var item = sender as TcMenuItem;
            if (item != null)
            {
                if (item.Option == MenuOption.LockMouseToPrimaryMonitor && !EnableLockMouseToPrimary) return;
                // The value is saved as "True" or "False", which Boolean.TryParse in AddItem reads
                // back.
                _userHandler.SetAttribute( item.Option.ToString(), item.IsChecked.ToString(), false);

                if (TcMenuOptionChanged != null)
                {
                    TcMenuOptionChanged(this, new TcMenuOptionChangedArgs(item));
                }
            }
        }
    }

    public class TcMenuItem : MenuItem
    {
        private TcMenuController _menuController = null;

        public MenuOption Option { get; set; }
        public TcMenuController MenuController
        {
            get { return _menuController; }
            set
            {
                // Assigning the controller also registers this item with it.
                _menuController = value;
                _menuController.AddItem(this);
            }
        }
    }
}
