/*
 * Handles the file browser's clicks, mouse events and confirmation dialogs. A context-menu prompt
 * either deletes a subfolder shown as an expander or drops a whole source folder from the browser.
 * Both paths update shared state: the per-expander file sets and icon collections, the folder
 * mappings, the visited-directory pairs, ListMediaLocations, and TheMotherList with the two
 * lookups that LookUpMama rebuilds from it. OK and Cancel both raise FileBrowserClosing and stop
 * the background queues before they set DialogResult. Double-clicks are turned into a filename
 * that is handed to a deferred close. Multi-select is driven by holding or releasing a simulated
 * right Control key.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

using Components.UI.Controls;
using Components.UI.Services;
using Components.UI.Styles;
using Components.UI.Config;
using Components.UI.WindowedControls;

using Framework.UI;
using Framework.UI.UnifiedDisplayManager;
using Framework.UI.Localization;
using Framework.UI.Video;

using ConcurrentCollections;

using Forms = System.Windows.Forms;
using Directory = System.IO.Directory;
using File = System.IO.File;
using Image = System.Windows.Controls.Image;
using Path = System.IO.Path;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Rectangle = System.Windows.Shapes.Rectangle;
using Window = System.Windows.Window;
using TextBlock = System.Windows.Controls.TextBlock;
using System.Xml.Linq;

using WindowsInput.Native;
using WindowsInput;

namespace Components.UI.FileBrowsers
{
	/// <summary>
	/// Interaction logic for FileBrowser.xaml
	/// </summary>
	public partial class FileBrowser : ModalWindow
	{
		#region Class Members/Methods

		/// <summary>
		/// Deletes the folder named by an expander's header inside the selected tree item's source
		/// folder. This only happens after the user confirms in a modal prompt.
		/// </summary>
		private void RemoveFolder(object sender, RoutedEventArgs e)
		{

			// Set before the prompt opens so that the Return key which confirms the dialog is not
			// also taken by OK_Click as a confirm of the browser; it stays set after the prompt
			// only while that Return is still down, and OK_Click clears it again.
			_ignoreEnter = true;
			CustomizableDialog dialog = new CustomizableDialog()
			{
				Focusable = true
			};
			dialog.Alert_Stack.Visibility = Visibility.Visible;
			dialog.Dialog_Alert1.Text = LocalizedString.GetStringResource("YouCannotUndoThisOperationPeriod");
			dialog.Dialog_Alert2.Text = LocalizedString.GetStringResource("AreYouSureYouWantToDeleteFolderQmark");
			dialog.Dialog_Title.Content = LocalizedString.GetStringResource("DeleteFolder");

			StringBuilder sb = new StringBuilder(200);
			// The sender must be a MenuItem whose parent is a ContextMenu; otherwise the casts
			// throw. If the menu was not opened on an Expander, Exp is null and the Header access
			// on the next line throws.
			Expander Exp = (((ContextMenu)((MenuItem)sender).Parent).PlacementTarget as Expander);
			TreeViewItem tvi = (TreeViewItem)treeView1.SelectedItem;
			sb.Append(System.IO.Path.Combine(tvi.Tag as String, Exp.Header as String));

			dialog.Dialog_Message.TextWrapping = TextWrapping.NoWrap;
			dialog.Dialog_Message.TextTrimming = TextTrimming.CharacterEllipsis;
			dialog.Dialog_Message.Text = sb.ToString();
			dialog.Button_1.Content = LocalizedString.GetStringResource("Cancel");
			dialog.Button_2.Content = LocalizedString.GetStringResource("Delete");
			dialog.Button_2.IsDefault = true;
			dialog.Button_1.IsCancel = true;
			dialog.Width = 325;
			dialog.Height = 150;
			dialog.Width = 325;
			dialog.Height = 150;
			dialog.Owner = this;

			dialog.WindowStartupLocation = WindowStartupLocation.Manual;
			// Centres the prompt on the primary display. For a display at Left 0 and Width 1920,
			// Left becomes 0 + 960 - 162.5 = 797.5.
			DisplayMode _targetDisplayMode = Framework.UI.UnifiedDisplayManager.DisplayManager.PrimaryDisplay.CurrentDisplayMode;
			dialog.Left = _targetDisplayMode.Left + _targetDisplayMode.Width / 2 - dialog.Width / 2;
			dialog.Top = _targetDisplayMode.Top + _targetDisplayMode.Height / 2 - dialog.Height / 2;

			// Runs only when Delete is clicked, and chooses between two cases. In the first, the
			// combined path exists, is not read-only and has an entry in the lookups, so it is
			// removed from disk and from the expander. In the second, that path is absent but the
			// source folder itself exists and is writable, so the source is removed from the
			// browser's structures only, not from disk. If neither case applies, nothing changes
			// but the prompt still closes.
			dialog.Button_2.Click += (zender, ee) =>
			{
				string SourceKey = (treeView1.SelectedItem as TreeViewItem).Tag as String;
				String TmpFolder = Path.Combine((treeView1.SelectedItem as TreeViewItem).Tag as String, Exp.Header as String);
				DirectoryInfo dir = new DirectoryInfo(TmpFolder);

				//Check that it is not readonly
				if (Directory.Exists(TmpFolder) && ((dir.Attributes & FileAttributes.ReadOnly) == 0)
					&& (LookUpMotherListByTreeViewItemName != null) && LookUpMotherListByTreeViewItemName.Contains(SourceKey))
				{
					var tmpList = LookUpMotherListByTreeViewItemName[SourceKey];

					// Each source folder can have one entry per category; only the entry for
					// CurrentCategory is used here.
					CatTVINameFilesPerExpander YourClass =
						tmpList.FirstOrDefault((CCC) => CCC.TheCat == CurrentCategory);

					if ((YourClass != null) && (YourClass.TheFilesPerExpander != null))
					{
						//Check that all the are ReadWrite (Nothing is ReadOnly)
						List<string> theFilePathsList = YourClass.TheFilesPerExpander[TmpFolder].ToList();
						// TrueForAll returns true for an empty list, so a folder with no listed
						// files always passes this check.
						bool CanDeleteFolder = theFilePathsList.TrueForAll(filePath => 
							((new FileInfo(filePath).Attributes & FileAttributes.ReadOnly) == 0));

						//Safe to request to delete..
						if (CanDeleteFolder)
						{
							// The delete is recursive, so subfolders and any files not in
							// theFilePathsList are removed too; only the listed files were checked
							// for the read-only flag.
							Directory.Delete(TmpFolder, true);
							HashSet<String> TmpHash;
							YourClass.TheFilesPerExpander.TryRemove(TmpFolder, out TmpHash);

							ThreadSafeObservableCollection<FileIconSource> tmpWBUSCollection;
							YourClass.TheWBUSListPerExpander.TryRemove(TmpFolder, out tmpWBUSCollection);

							// Rebuilds both lookups so they match the per-expander dictionaries
							// that were just changed.
							LookUpMama();

							//Dispose of WriteableBisMaps
							((ListBox)Exp.Content).ItemsSource.Cast<FileIconSource>().ToList().ForEach(wbus =>
							{
								// Clearing the filename and image source drops each item's
								// reference to its bitmap before the list is detached from the
								// ListBox.
								wbus.Filename = string.Empty;
								wbus.IconImageSource = null;
								wbus = null;
							});

							((ListBox)Exp.Content).ItemsSource = null;
							// The expander is emptied and collapsed rather than removed from the
							// visual tree.
							Exp.Header = string.Empty;
							Exp.Visibility = Visibility.Collapsed;
						}
					}
				}
				else if (!Directory.Exists(TmpFolder) && Directory.Exists(SourceKey) && ((new DirectoryInfo(SourceKey).Attributes & FileAttributes.ReadOnly) == 0))
				{

					//Remove A Source Folder
					var tmpTVI = treeView1.Items.Cast<TreeViewItem>().First(item => ((TextBlock)item.Header).Text.Equals(_dictCategoryHeaders[CurrentCategory]));
					// Removes the selected source node from the root item whose header text
					// matches the current category. The First call on the line above throws if no
					// root has that header.
					tmpTVI.Items.Remove(treeView1.SelectedItem);

					//Remove the Folder from the directory mappings
					if (!DictCategoryMappedToDirectory[DirectoryProperties.ShortcutType.FolderLocation].Remove(SourceKey))
					{
						// Source paths may be stored with or without a trailing backslash, so a
						// failed removal is retried with the other form. For example, "C:\Media\"
						// is retried as "C:\Media", and "C:\Media" as "C:\Media\".
						DictCategoryMappedToDirectory[DirectoryProperties.ShortcutType.FolderLocation]
							.Remove(SourceKey.EndsWith("\\") ? SourceKey.TrimEnd('\\') : SourceKey + "\\");
					}

					//Remove the Folder from the directories Queued (Long operation stuffs)
					var TmpPairs = _directoriesVisited.FirstOrDefault((paer) =>
					paer.First.Equals(DirectoryProperties.ShortcutType.FolderLocation) && paer.Second.Equals(SourceKey));
					// Pairs are matched on First (the shortcut type) and Second (the path). The
					// same trailing-backslash retry is applied when the first match cannot be
					// removed.
					if (TmpPairs != null)
					{
						if (!_directoriesVisited.Remove(TmpPairs))
						{
							TmpPairs = _directoriesVisited.FirstOrDefault((paer) =>
							paer.First.Equals(DirectoryProperties.ShortcutType.FolderLocation)
							&& paer.Second.Equals(SourceKey.EndsWith("\\") ? SourceKey.TrimEnd('\\') : SourceKey + "\\"));
							if (TmpPairs != null)
							{
								_directoriesVisited.Remove(TmpPairs);
							}
						}
					}

					//Remove the Folder from the list of directories to look for
					if (!ListMediaLocations.Remove(SourceKey))
					{
						ListMediaLocations.Remove(SourceKey.EndsWith("\\") ? SourceKey.TrimEnd('\\') : SourceKey + "\\");
					}

					//Remove the Folder from the structures that are keeping tabs on the images
					if ((LookUpMotherListByTreeViewItemName != null)
						&& LookUpMotherListByTreeViewItemName.Contains(SourceKey))
					{
						var tmpList = LookUpMotherListByTreeViewItemName[SourceKey];

						CatTVINameFilesPerExpander CurrentCatRemovable =
							tmpList.FirstOrDefault((CCC) => CCC.TheCat == CurrentCategory);

						if (CurrentCatRemovable != null)
						{
							// Only this category's entry for the source is dropped; entries that
							// other categories hold for the same path remain.
							TheMotherList.TryRemove(CurrentCatRemovable);
						}
					}
					// If TheMotherList is now empty, LookUpMama returns false and leaves the
					// previous lookups in place.
					LookUpMama();

					// The removed node may have been the selection, so a default item is selected
					// again.
					SetDefaultTreeViewItem();

					_removeAddMediaFolder = false;

				}
				// Closes the prompt from its own Delete button whichever branch ran. Any exception
				// from the DialogResult setter is swallowed.
				ControlsHelper.FindSpecificParentOrTemplatedParentAndDoAction<Window>((FrameworkElement)zender, (window) =>
				{
					if (window.DialogResult == null || !(bool)window.DialogResult)
					{
						try { window.DialogResult = true; } catch { }
					}
				});
				ee.Handled = true;
			};

			dialog.ShowDialog();
			_ignoreEnter = Keyboard.IsKeyDown(Key.Return);
		}

		private void TreeViewItemPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
		}

		#region Background Update Process
		/// <summary>
		/// Rebinds the rubber-band selection behaviour after background loading, but only when the
		/// browser is in Multiple selection mode.
		/// </summary>
		private void BakGrndRunWorkerCompleted()
		{

			try
			{
				//We can now browse and select the lovely video thumbnails here
				// set the filebrowser back into multi-select

				if ((_selectMode == SelectionMode.Multiple) && (stackPanel1 != null))
				{
					// need to reset the slist box behaviors
					stackPanel1.SetValue(FileBrowserRubberBanding.MultiSelectProperty, false);
					// Setting the attached properties to false first makes the following true
					// values real changes, so their change callbacks run again; assigning true
					// over true would raise no change.
					stackPanel1.SetValue(FileBrowserRubberBanding.PreviewDragProperty, false);

					stackPanel1.SetValue(FileBrowserRubberBanding.MultiSelectProperty, true);
					stackPanel1.SetValue(FileBrowserRubberBanding.PreviewDragProperty, true);

				}
			}
			catch (ObjectDisposedException)
			{
				//Process being canceled..
			}
		}
		#endregion Background Update Process


		/// <summary>
		/// Rebuilds the two lookups, keyed by tree item name and by category, from TheMotherList.
		/// It returns false without touching the existing lookups when the list is null or empty.
		/// </summary>
		private bool LookUpMama()
		{
			if ((TheMotherList != null) && (TheMotherList.Count != 0))
			{
				LookUpMotherListByTreeViewItemName = TheMotherList.ToLookup((ks) => ks.TreeViewItemName);
				LookUpMotherListByCategory = TheMotherList.ToLookup((ks) => ks.TheCat);
				if ((LookUpMotherListByTreeViewItemName != null) && (LookUpMotherListByCategory != null))
				{
					return true;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// On a right-click over an image in a multi-select list, the clicked item becomes part of
		/// the selection. If it was not already selected, the other selections are cleared first,
		/// so the click selects it alone. Marking the event handled stops the default right-button
		/// handling.
		/// </summary>
		private void ListBoxMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{

			ListBox tmpListBox = (sender as ListBox);

			if (tmpListBox != null)
			{
				if ((tmpListBox.SelectionMode != SelectionMode.Single)
					&& (e.MouseDevice.DirectlyOver is Image))
				{
					FileIconSource WBUS = null;

					// WBUS is assigned the Image's DataContext inside the predicate. That value is
					// the same for every element, so once Any has run over a non-empty list WBUS
					// holds the item under the mouse.
					if (tmpListBox.Items.Cast<FileIconSource>().Any((fis) =>
					fis == (WBUS = (e.MouseDevice.DirectlyOver as Image).DataContext as FileIconSource)))
					{
						if (!tmpListBox.SelectedItems
							.Cast<FileIconSource>().Any((fis) => fis == ((e.MouseDevice.DirectlyOver as Image).DataContext as FileIconSource)))
						{
							tmpListBox.SelectedItems.Clear();
						}
						tmpListBox.SelectedItems.Add(WBUS);

						e.Handled = true;
					}
				}
			}
		}

		/// <summary>
		/// Picks the tree item to show first. When the parent framework is "Titles" and the library
		/// node has children, its first child is selected and both CurrentCategory and _category
		/// are set. Otherwise the first root node that has children gets its first child selected,
		/// and only CurrentCategory is set.
		/// </summary>
		private void SetDefaultTreeViewItem()
		{
			//////Initialize Left Panel when foldering file browsing comes in
			TreeViewItem DefaultExpanded = null;
			TreeViewItem tmpTreeViewItem = treeView1.Items
				.Cast<TreeViewItem>().FirstOrDefault((item) => string.Equals(((TextBlock)item.Header).Text,
				_dictCategoryHeaders[DirectoryProperties.ShortcutType.LibraryLocation], StringComparison.OrdinalIgnoreCase));
			//If foldering and Titles, then show the Library folders
			//only if they exist...
			if (_parentFrameWorkName.Equals("Titles") && tmpTreeViewItem != null && tmpTreeViewItem.Items != null && tmpTreeViewItem.Items.Count > 0)
			{
				DefaultExpanded = treeView1.Items
				.Cast<TreeViewItem>().FirstOrDefault((item) => string.Equals(((TextBlock)item.Header).Text,
				_dictCategoryHeaders[DirectoryProperties.ShortcutType.LibraryLocation], StringComparison.OrdinalIgnoreCase));

				if (DefaultExpanded != null)
				{
					TreeViewHelper.SelectItem(treeView1, DefaultExpanded.Items[0]);
					CurrentCategory = GetCategoryFromTreeViewItem<TreeViewWithRoot>(DefaultExpanded);
					_category = CurrentCategory.ToString();
				}
			}
			//Otherwise default to system media folders
			else if (treeView1.Items.Count > 0)
			{
				DefaultExpanded =
					treeView1.Items.Cast<TreeViewItem>().FirstOrDefault((treeviewitem) => treeviewitem.Items.Count > 0);
				if (DefaultExpanded != null)
				{
					TreeViewHelper.SelectItem(treeView1, DefaultExpanded.Items[0]);
					CurrentCategory = GetCategoryFromTreeViewItem<TreeViewWithRoot>(DefaultExpanded);
				}
			}
			// The scroll viewer is reset to the top in every case, even when nothing was selected.
			scrollViewer1.ScrollToTop();
		}

		private void OK_Click(object sender, RoutedEventArgs e)
		{
			// Keyboard.IsKeyUp and IsKeyDown together cover both states of Return. So while the
			// filter box has keyboard focus, this returns early and _ignoreEnter is left
			// unchanged.
			if (txtFilter.IsKeyboardFocused)
			{
				if (Keyboard.IsKeyUp(Key.Return) || Keyboard.IsKeyDown(Key.Return))
				{
					return;
				}
			}
			// A click that arrives while _ignoreEnter is set is swallowed once, and the flag is
			// then cleared below.
			if (!_ignoreEnter)
			{
				FileBrowserClosing?.Invoke(null, EventArgs.Empty);

				CancelAllBlockingCollections();
				// DialogResult is only set when it is not already true. Any exception from the
				// setter is swallowed.
				if (DialogResult == null || !(bool)DialogResult)
				{
					try { DialogResult = true; } catch { }
				}
			}
			_ignoreEnter = false;
		}

		private void Cancel_Click(object sender, RoutedEventArgs e)
		{
			// Closing is announced and the background work is stopped before DialogResult is set,
			// the same order OK_Click uses.
			FileBrowserClosing?.Invoke(null, EventArgs.Empty);

			UserCancelled = true;
			CancelAllBlockingCollections();
			
			if (DialogResult == null || (bool)DialogResult)
			{
				try { DialogResult = false; } catch { }
			}
		}

		/// <summary>
		/// Stops the two background pipelines. CompleteAdding marks each collection so that no more
		/// items can be added, and then both cancellation sources are cancelled; each step is
		/// skipped when its field is null.
		/// </summary>
		private void CancelAllBlockingCollections()
		{
			if ((_processFolders != null) && !_processFolders.IsAddingCompleted)
			{
				_processFolders.CompleteAdding();
			}
			if ((_processWriteableBitmaps != null) && !_processWriteableBitmaps.IsAddingCompleted)
			{
				_processWriteableBitmaps.CompleteAdding();
			}
			if (_cancellationWBToken != null)
			{
				_cancellationWBToken.Cancel();
			}
			if (_cancellationPFToken != null)
			{
				_cancellationPFToken.Cancel();
			}
		}

		/// <summary>
		/// Dependency property callback: a MultiSelect value of true presses the simulated right
		/// Control key and false releases it. The FileBrowser cast assumes d is a FileBrowser.
		/// </summary>
		private static void MyValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.Property.Name.Equals("MultiSelect"))
			{
				if ((bool)e.NewValue)
				{
					(d as FileBrowser).TurnOnRCntrl(d as FileBrowser, (bool)e.NewValue);
				}
				else
				{
					(d as FileBrowser).LetGoOfRCntrl(d as FileBrowser, true);
				}
			}
		}

		internal void LetGoOfRCntrl(FileBrowser fb, bool IsMultiSelect)
		{
			// A key-up is sent only while right Control is physically or virtually down, so no
			// unmatched release is produced.
			if (IsMultiSelect && Keyboard.IsKeyDown(Key.RightCtrl))
			{
				if (fb != null)
				{
					fb.TheInputSimulator.Keyboard.KeyUp(VirtualKeyCode.RCONTROL);
				}
			}
		}
		internal void TurnOnRCntrl(FileBrowser fb, bool IsMultiSelect)
		{
			// A key-down is sent only when right Control is not already down, so repeated true
			// values do not stack presses.
			if (IsMultiSelect && !Keyboard.IsKeyDown(Key.RightCtrl))
			{
				if (fb != null)
				{
					fb.TheInputSimulator.Keyboard.KeyDown(VirtualKeyCode.RCONTROL);
				}
			}
		}

		private void OnListViewItemPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Marking the event handled stops it from routing further, so the list item's own
			// right-button handling does not run.
			e.Handled = true;
		}

		/// <summary>
		/// Finds the double-clicked file by the element under the mouse. An Image or a "Bd" border
		/// yields a FileIconSource's filename. A TextBlock yields its Tag. A "b2" border yields the
		/// Tags of TextBlocks in the parent "NotSoTop" grid. A "Background1", "Background1_onstate"
		/// or unnamed border yields the Tag of the "t2" TextBlock in the parent StackPanel.
		/// </summary>
		private void ListBoxPreviewMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{

			if (_fileBrowserUnLoading)
			{
				return;
			}
			if (e.MouseDevice.DirectlyOver is System.Windows.Controls.Image)
			{
				// A double-click that reaches a hidden window is ignored before any close is
				// requested.
				if (!IsVisible) { return; }
				Image tmpImg = e.MouseDevice.DirectlyOver as System.Windows.Controls.Image;
				if (tmpImg != null)
				{
					if (tmpImg.DataContext == null) { return; }
					e.Handled = true;
					FileIconSource pi = tmpImg.DataContext as FileIconSource;
					if (pi is FileIconSource)
					{
						CloseFileBrowserWhenDblClicked(e, pi.Filename);
					}
				}
			}
			else if ((e.MouseDevice.DirectlyOver is Border) && ((e.MouseDevice.DirectlyOver as Border).Name.Equals("Bd")))
			{
				if (!IsVisible) { return; }
				Border b = e.MouseDevice.DirectlyOver as Border;
				if (b != null)
				{
					var theparent = b.TemplatedParent as ListBoxItem;
					if ((theparent != null) && theparent.DataContext != null)
					{
						e.Handled = true;
						FileIconSource pi = theparent.DataContext as FileIconSource;
						if (pi is FileIconSource)
						{
							CloseFileBrowserWhenDblClicked(e, pi.Filename);
						}
					}
				}
			}
			else if (e.MouseDevice.DirectlyOver is TextBlock)
			{
				if (!IsVisible) { return; }
				var filenameStr = (e.MouseDevice.DirectlyOver as TextBlock).Tag as string;
				if (filenameStr != null)
				{
					if (string.IsNullOrEmpty(filenameStr))
					{
						return;
					}
					e.Handled = true;
					CloseFileBrowserWhenDblClicked(e, filenameStr);
				}
			}
			else if ((e.MouseDevice.DirectlyOver is Border) && ((e.MouseDevice.DirectlyOver as Border).Name.Equals("b2")))
			{
				ControlsHelper.FindSpecificParentByNameAndDoAction<Grid>(e.MouseDevice.DirectlyOver as Border, "NotSoTop", grid =>
				{
					ControlsHelper.FindAllCntrlsOfTypeTAndDoAction<TextBlock>(grid, tb =>
					{
						if (string.IsNullOrEmpty(tb.Tag as string))
						{
							return;
						}
						e.Handled = true;
						// Runs once for each TextBlock in the grid that has a non-empty Tag, so
						// one double-click can pass several filenames on.
						CloseFileBrowserWhenDblClicked(e, tb.Tag as string);
					});
				});
			}
			else if ((e.MouseDevice.DirectlyOver is Border) && ((e.MouseDevice.DirectlyOver as Border).Name.Equals("Background1_onstate")
				|| ((e.MouseDevice.DirectlyOver as Border).Name.Equals("Background1"))))
			{
				ControlsHelper.FindSpecificParentAndDoAction<StackPanel>(e.MouseDevice.DirectlyOver as Border, stack =>
				{
					TextBlock tb = ControlsHelper.FindChild<TextBlock>(stack, "t2");
					if ((tb != null) && !string.IsNullOrEmpty(tb.Tag as string))
					{
						e.Handled = true;
						CloseFileBrowserWhenDblClicked(e, tb.Tag as string);
					}
				});

			}
			else if ((e.MouseDevice.DirectlyOver is Border) && (string.IsNullOrEmpty((e.MouseDevice.DirectlyOver as Border).Name)))
			{
				ControlsHelper.FindSpecificParentAndDoAction<StackPanel>(e.MouseDevice.DirectlyOver as Border, stack =>
				{
					TextBlock tb = ControlsHelper.FindChild<TextBlock>(stack, "t2");
					if ((tb != null) && !string.IsNullOrEmpty(tb.Tag as string))
					{
						e.Handled = true;
						CloseFileBrowserWhenDblClicked(e, tb.Tag as string);
					}
				});
			}
			else if ((e.MouseDevice.DirectlyOver == null) && _fileBrowserUnLoading)
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Both branches pass on the item's filename. The first applies when an Image is under the
		/// mouse, the second to any other double-click on a ListBoxItem. The DataContext is
		/// expected to be a FileIconSource.
		/// </summary>
		private void ListBoxItemDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (e.MouseDevice.DirectlyOver is Image)
			{
				if (!IsVisible) { return; }
				if ((sender as ListBoxItem).DataContext == null) { return; }
				e.Handled = true;
				CloseFileBrowserWhenDblClicked(e, ((sender as ListBoxItem).DataContext as FileIconSource).Filename);

			}
			else if (sender is ListBoxItem)
			{
				if (!IsVisible) { return; }
				if ((sender as ListBoxItem).DataContext == null) { return; }
				e.Handled = true;
				CloseFileBrowserWhenDblClicked(e, ((sender as ListBoxItem).DataContext as FileIconSource).Filename);
			}
		}

		private void CloseFileBrowserWhenDblClicked(MouseButtonEventArgs e, String filename)
		{
			// Passes the filename with a delay of 55.5 milliseconds to deferMediaBrowserClose; the
			// mouse event arguments are not used.
			deferMediaBrowserClose.Defer(TimeSpan.FromMilliseconds(55.5), filename);
		}



		#endregion Class Members/Methods
	}
}
