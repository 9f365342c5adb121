/*
 * A WPF UserControl that acts as an IShortcutProvider by storing its parent provider and shortcut
 * prefix as ShortcutsManager attached properties on itself; derived classes can override these
 * members and Commands.
 */
using System.Windows;
using System.Windows.Controls;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;

namespace Components.UI.Services.Views
{
	public class UserControl : System.Windows.Controls.UserControl, IShortcutProvider
	{
		public IShortcutsService ShortcutsService { get; set; }

		public virtual IShortcutProvider ParentShortcutsProvider
		{
			get { return ShortcutsManager.GetParent(this); }
			set { ShortcutsManager.SetParent(this, value); }
		}

		public virtual string ShortcutPrefix
		{
			get { return ShortcutsManager.GetPrefix(this); }
			set { ShortcutsManager.SetPrefix(this, value); }
		}

		public virtual IShortcutProvider[] ShortcutProviderChildren
		{
			get
			{
				// Children are listed only when ListChildrenAutomatically is on (its default is
				// true) and Content is a Panel; any other content yields an empty array.
				if (ShortcutsManager.GetListChildrenAutomatically(this) && this.Content is System.Windows.Controls.Panel)
				{
					return ShortcutsManager.GetShortcutProviderChildren(this.Content as System.Windows.Controls.Panel);
				}
				return new IShortcutProvider[] { };
			}
		}

		public virtual ICommand[] Commands
		{
			get { return new ICommand[] {}; }
		}

		public void ShortcutsRegisterBegin()
		{

		}

		public void ShortcutsRegisterEnd()
		{

		}
	}
}
