/*
 * Code-behind for a control that summarizes which accounts of the QueueItem in its DataContext are
 * selected, and opens a popup listing those accounts. Clicking an account in the popup toggles its
 * selection or clears its error. Closing the popup saves through PublishingServices if any account
 * was clicked. The control follows changes to the Accounts collection so that the summary text in
 * SelectionValue stays current.
 */
using Framework.Publishing;
using Framework.Publishing.Descriptors;
using System;
using System.Linq;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Components.UI.Publishing
{
	public partial class QueueItemPresetControl : UserControl
	{
		/// <summary>
		/// Any account click sets this flag and closing the popup clears it, so each close of the
		/// popup saves at most once.
		/// </summary>
		bool _ShouldSave = false;
		Framework.Publishing.Descriptors.QueueItem QueueItem = null;

		protected static readonly DependencyProperty SelectionValueProperty = DependencyProperty.Register
		(
			"SelectionValue",
			typeof(string),
			typeof(QueueItemPresetControl),
			new PropertyMetadata("No Selections")
		);

		public event EventHandler SelectionChanged;

		public string SelectionValue
		{
			get { return (string)GetValue(SelectionValueProperty); }
			set
			{
				// Off the UI thread, the value is set through a synchronous Dispatcher.Invoke;
				// SelectionChanged then fires on the caller's thread on every set, even when the
				// text is unchanged.
				if (Dispatcher.CheckAccess())
				{
					SetValue(SelectionValueProperty, value);
				}
				else
				{
					Dispatcher.Invoke(new Action(() => SetValue(SelectionValueProperty, value)), DispatcherPriority.DataBind);
				}

				this.SelectionChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public bool IsOpen
		{
			get { return (AccountInfoHost_pu is not null && AccountInfoHost_pu.IsOpen); }
		}

		public QueueItemPresetControl()
		{
			InitializeComponent();
		}

		protected override void OnInitialized(EventArgs e)
		{
			// In the designer, no handlers are attached and the summary is not computed.
			if ( !DesignerProperties.GetIsInDesignMode(this) )
			{
				AccountInfoHost_pu.StaysOpen = false;
				AccountInfoHost_pu.Closed += OnAccountInfoHostClosed;
				DataContextChanged += OnDataContextChanged;
				PreviewMouseLeftButtonDown += OnOpenMenuList;
				MouseEnter += OnMouseEnter;
				MouseLeave += OnMouseLeave;

				if ( QueueItem is not null )
				{
					// Removing the handler before adding it keeps it attached only once, even if
					// this code runs again.
					QueueItem.Accounts.CollectionChanged -= OnAccountItemCollectionChanged;
					QueueItem.Accounts.CollectionChanged += OnAccountItemCollectionChanged;
				}

				this.UpdateSelectionValue();
			}

			base.OnInitialized(e);
		}

		#region Mouse Events
		private void OnMouseEnter(Object sender, MouseEventArgs e)
		{
			this.rectangle.Opacity = 1.0;
		}

		private void OnMouseLeave(Object sender, MouseEventArgs e)
		{
			this.rectangle.Opacity = 0.0;
		}

		private void OnOpenMenuList(Object sender, MouseButtonEventArgs e)
		{
			if ( !AccountInfoHost_pu.IsOpen && e.ButtonState == MouseButtonState.Pressed )
			{
				AccountInfoHost_pu.IsOpen = true;
				AccountInfoHost_pu.Closed -= ActivateMainWindowOnPopupClosed;
				AccountInfoHost_pu.Closed += ActivateMainWindowOnPopupClosed;
			}
		}

		private void ActivateMainWindowOnPopupClosed(Object sender, EventArgs e)
		{
			Application.Current.MainWindow.Activate();
		}
		#endregion

		#region Events
		private void OnAccountInfoHostClosed(Object sender, EventArgs e)
		{
			if ( this._ShouldSave )
			{
				PublishingServices.Save();
			}
			this._ShouldSave = false;
		}

		private void OnDataContextChanged(Object sender, DependencyPropertyChangedEventArgs e)
		{
			if ( this.QueueItem is not null )
			{
				// The old item's collection is detached first, so it no longer updates this
				// control's summary.
				this.QueueItem.Accounts.CollectionChanged -= OnAccountItemCollectionChanged;
			}

			// A DataContext that is not a QueueItem leaves the field null, and the summary becomes
			// None.
			if ( DataContext is not null && DataContext is Framework.Publishing.Descriptors.QueueItem && DataContext != QueueItem )
			{
				this.QueueItem = DataContext as Framework.Publishing.Descriptors.QueueItem;
			}
			else
			{
				this.QueueItem = null;
			}

			if ( this.QueueItem is not null )
			{
				this.QueueItem.Accounts.CollectionChanged += OnAccountItemCollectionChanged;
			}

			this.UpdateSelectionValue();
		}

		private void OnAccountItemCollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
		{
			this.UpdateSelectionValue();
		}

		private void OnItemClicked(Object sender, MouseEventArgs args)
		{
			FrameworkElement senderElement = sender as FrameworkElement;
			if ( senderElement is not null )
			{
				AccountInfo info = senderElement.DataContext as AccountInfo;
				if ( info is not null )
				{
					this._ShouldSave = true;

					// The collection handler is detached while the account changes, so the summary
					// is rebuilt once after it is reattached instead of on each change.
					this.QueueItem.Accounts.CollectionChanged -= OnAccountItemCollectionChanged;

					// Read-only accounts are left as they are, though the click still marks the
					// popup for saving.
					if ( !info.IsReadOnly )
					{
						// A click on an account in error clears the error and resets both states
						// to Loaded, rather than toggling the selection.
						if ( info.HasError )
						{
							info.HasError = false;
							this.QueueItem.HasAccountError = false;
							info.State = ProcessingState.Loaded;
							this.QueueItem.State = ProcessingState.Loaded;
							this.QueueItem.CheckForAccountErrors();
						}
						else
						{
							info.IsSelected = !info.IsSelected;
						}
					}

					this.QueueItem.Accounts.CollectionChanged += OnAccountItemCollectionChanged;
					this.UpdateSelectionValue();
				}
			}
		}
		#endregion

		public void UpdateSelectionValue()
		{
			if ( QueueItem is not null )
			{
				// ToList never returns null, so only the count decides the text: 0 gives None, 1
				// gives that account's PresetName, and 2 or more give Multiple Selections.
				var selectedAccounts = QueueItem.Accounts.Where(item => item.IsSelected).ToList();

				if ( selectedAccounts is null || selectedAccounts.Count == 0 )
				{
					this.SelectionValue = "None";
				}
				else if ( selectedAccounts.Count == 1 )
				{
					AccountInfo accountInfo = selectedAccounts[0];

					string presetName = accountInfo.PresetName;
					var site = SiteManager.Find(accountInfo.SiteID);

					this.SelectionValue = String.Format( "{0}", presetName );
				}
				else
				{
					this.SelectionValue = "Multiple Selections";
				}
			}
			else
			{
				this.SelectionValue = "None";
			}
		}
	}
}
