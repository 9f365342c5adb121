/*
 * Builds the folder browser's panes and their context menus and handles renaming a folder in
 * place. Each call to AddListBoxAndExpander appends one collapsed expander holding a list box to
 * stackPanel1 and _listOfExpanders. CreateLeftPaneFolder adds a folder node under a category root
 * in treeView1, taking its path from the shared _stringBuilder. The context-menu-opening handlers
 * suppress or trim menus for read-only, recording or rename-protected files. RenameFolder opens a
 * text popup whose close moves the directory on disk, then replaces its TheMotherList record and
 * updates the listed file names.
 */
using ConcurrentCollections;

using Framework.UI;
using Framework.UI.Localization;

using Components.UI.Config;
using Components.UI.WindowedControls;

using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Components.UI.Controls;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using Components.UI.Services;

namespace Components.UI.FileBrowsers
{
	/// <summary>
	/// Interaction logic for FileBrowser.xaml
	/// </summary>
	public partial class FileBrowser : ModalWindow
	{
		/// <summary>
		/// Names come from the expander count before the add, so the first call yields "lb0" and
		/// "exp0", pairing each list box with its expander by suffix.
		/// </summary>
		private void AddListBoxAndExpander()
		{
			ListBox lstbx = new ListBox
			{
				Name = "lb" + _listOfExpanders.Count.ToString(),
				SelectedItem = null,
			};
			lstbx.PreviewMouseRightButtonDown += ListBoxMouseRightButtonDown;
			lstbx.ItemContainerStyle = (Style)TheFileBrowser.Resources["ContainerStyle"];
			lstbx.Focusable = true;
			lstbx.IsSynchronizedWithCurrentItem = true;
			lstbx.SelectionMode = _selectMode;
			lstbx.IsSynchronizedWithCurrentItem = true;
			lstbx.PreviewMouseLeftButtonDown += ListBoxPreviewMouseLeftButtonDown;
			lstbx.PreviewMouseDoubleClick += ListBoxPreviewMouseDoubleClick;
			// bIsUsingShift stays true from a shift key press until its release, as long as the
			// key events reach this list box.
			lstbx.PreviewKeyDown += (zender, i) =>
			{
				if (i.Key == Key.LeftShift || i.Key == Key.RightShift)
					bIsUsingShift = true;
			};
			lstbx.PreviewKeyUp += (zender, i) =>
			{
				if (i.Key == Key.LeftShift || i.Key == Key.RightShift)
					bIsUsingShift = false;
			};

			// The ScrollViewer only exists once the template is applied, so it is configured in
			// Loaded; its touch moves are routed to lstbx_TouchMove.
			lstbx.Loaded += (ss, ee) =>
			{
				var scrollViewer = ((ListBox)ss).GetDescendantByType<ScrollViewer>();
				if (scrollViewer != null)
				{
					scrollViewer.CanContentScroll = true;
					scrollViewer.PanningMode = PanningMode.VerticalOnly;
					scrollViewer.TouchMove += lstbx_TouchMove;
					scrollViewer.IsManipulationEnabled = false;
				}
			};

			KeyboardNavigation.SetDirectionalNavigation(lstbx, KeyboardNavigationMode.Continue);

			// IsExpanded is true but the pane starts collapsed, so its list shows as soon as the
			// expander is made visible.
			Expander exp = new Expander
			{
				Name = "exp" + _listOfExpanders.Count.ToString(),
				Content = lstbx,
				Style = (Style)TheFileBrowser.Resources["ExpanderStyle"],
				FontSize = 13,
				IsExpanded = true,
				Visibility = Visibility.Collapsed,
			};
			// The menu items are addressed by index, so the order matters: index 0 renames the
			// folder and index 1 deletes it.
			exp.ContextMenu = new ContextMenu();
			exp.ContextMenu.Items.Add(new MenuItem());
			exp.ContextMenuOpening += RenameFolder_ContextMenuOpening;
			exp.GotKeyboardFocus += ExpanderGotKeyboardFocus;
			KeyboardNavigation.SetDirectionalNavigation(exp, KeyboardNavigationMode.Continue);
			((MenuItem)exp.ContextMenu.Items.GetItemAt(0)).Header = LocalizedString.GetStringResource("RenameFolder");
			((MenuItem)exp.ContextMenu.Items.GetItemAt(0)).IsCheckable = false;
			((MenuItem)exp.ContextMenu.Items.GetItemAt(0)).Click += RenameFolder;
			exp.ContextMenu.Items.Add(new MenuItem());
			((MenuItem)exp.ContextMenu.Items.GetItemAt(1)).Header = LocalizedString.GetStringResource("DeleteFolder");
			((MenuItem)exp.ContextMenu.Items.GetItemAt(1)).IsCheckable = false;
			((MenuItem)exp.ContextMenu.Items.GetItemAt(1)).Click += RemoveFolder;
			// _listOfExpanders and stackPanel1 gain the same expander together, keeping the list
			// in display order.
			_listOfExpanders.Add(exp);
			stackPanel1.Children.Add(exp);
		}

		/// <summary>
		/// Scrolls scrollViewer1, not the list box's own viewer, by the vertical distance since the
		/// last touch point kept in diff; the first move, when diff is 0, only records a position.
		/// For example, a previous Y of 200 and a current Y of 190 give a change of 10, which
		/// raises the offset by 10. A step of 35.5 or more either way is skipped.
		/// </summary>
		private void lstbx_TouchMove(object sender, System.Windows.Input.TouchEventArgs e)
		{
			var scrlViewer = scrollViewer1;
			if (scrlViewer == null)
				return;

			var touchPoint = e.GetTouchPoint(scrlViewer);

			if (diff != 0)
			{
				double change = (diff - touchPoint.Position.Y);
				if (change != 0 && change > -35.5 && change < 35.5)
				{
					scrlViewer.ScrollToVerticalOffset(scrlViewer.VerticalOffset + change);
				}
			}
			diff = touchPoint.Position.Y;
		}

		/// <summary>
		/// With a null tvi, a new root is built from the category header and tagged with cat; it is
		/// added to treeView1 only if no top-level node already shows the same header text.
		/// </summary>
		private void CreateLeftPaneFolder(TreeViewItem tvi, DirectoryProperties.ShortcutType cat, CatTVINameFilesPerExpander cf)
		{
			bool bIsRootItemNull = false;
			bool bAddContextMenuToLeftPane = cat == DirectoryProperties.ShortcutType.Backups;
			TreeViewItem rootItem = tvi;

			if (bIsRootItemNull = (rootItem == null))
			{
				rootItem = new TreeViewItem
				{
					Header = new TextBlock
					{
						Width = 155,
						Tag = 155d,
						Height = 25,
						TextAlignment = TextAlignment.Center,
						Text = _dictCategoryHeaders[cat],
					},
					Padding = new Thickness(0, 0, 0, 2),
					Tag = cat,
					Focusable = false,
				};
			}

			// The node path is whatever _stringBuilder holds after this append, so its earlier
			// content becomes part of the path.
			if(!string.IsNullOrEmpty(cf.TreeViewItemName))
			{
				_stringBuilder.Append(cf.TreeViewItemName);
			}
			else
			{
				_stringBuilder.Append(string.Empty);
			}
				

			TreeViewItem p = new TreeViewItem();
			p.PreviewMouseLeftButtonDown += TreeViewItemPreviewMouseLeftButtonDown;
			if (cat == DirectoryProperties.ShortcutType.Backups)
			{
				p.ContextMenu = _cm;
			}

			// Header choice: a drive root such as "C:\" equals its own GetPathRoot and shows in
			// full; "Recent" under either recent category shows as "Recent"; otherwise the last
			// segment shows, so "D:\data\logs\" becomes "logs".
			if (_stringBuilder.ToString().Equals(Path.GetPathRoot(_stringBuilder.ToString())))
			{
				p.Header = new TextBlock
				{
					Text = _stringBuilder.ToString(),
				};
			}
			else if (_stringBuilder.ToString().FastEquals("Recent") && cat == DirectoryProperties.ShortcutType.LastRecOnSessionName)
			{
				p.Header = new TextBlock
				{
					Text = "Recent",
					HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
				};
			}
			else if (_stringBuilder.ToString().FastEquals("Recent") && cat == DirectoryProperties.ShortcutType.LastRecOnFilesLoadAndSaveUNC)
			{
				p.Header = new TextBlock
				{
					Text = "Recent",
					HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
				};
			}
			else
			{
				p.Header = new TextBlock
				{
					Text = _stringBuilder.ToString().Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).Last()
				};
				// A recent folder ending in SessionName plus the category name shows the session
				// name. With SessionName "S1", "...\S1\LastRecOnSessionName\" trims to a path
				// ending in "S1\LastRecOnSessionName", so the header becomes "S1".
				if (cat == DirectoryProperties.ShortcutType.LastRecOnSessionName || cat == DirectoryProperties.ShortcutType.LastRecOnFilesLoadAndSaveUNC)
				{
					bool bRecLocFolder_REC0_Folder = cf.TheCat == DirectoryProperties.ShortcutType.LastRecOnSessionName ?
						cf.TreeViewItemName.TrimEnd(new char[] { '\\' }).EndsWith(SessionName + "\\" + DirectoryProperties.ShortcutType.LastRecOnSessionName.ToString()) : false;
					bool bRecLocFolder_REC1_Folder = cf.TheCat == DirectoryProperties.ShortcutType.LastRecOnFilesLoadAndSaveUNC ? 
						cf.TreeViewItemName.TrimEnd(new char[] { '\\' }).EndsWith(SessionName + "\\" + DirectoryProperties.ShortcutType.LastRecOnFilesLoadAndSaveUNC.ToString()) : false;
					if (bRecLocFolder_REC0_Folder || bRecLocFolder_REC1_Folder)
					{
						p.Header = new TextBlock
						{
							Text = SessionName,
						};
					}
				}
			}
			TextBlockUtils.SetAutoTooltip((DependencyObject)p.Header, true);

			p.Foreground = Brushes.LightGray;
			p.Tag = _stringBuilder.ToString();
			rootItem.Items.Add(p);

			// Roots are matched by header text, so two categories with the same header text share
			// one top-level slot.
			bool bIsRootItemAlreadyExist = treeView1.Items.Cast<TreeViewItem>().Any(TVI => ((TextBlock)TVI.Header).Text.Equals(((TextBlock)rootItem.Header).Text));
			if (bIsRootItemNull && !bIsRootItemAlreadyExist)
			{
				// A new Backups root goes just before the current last top-level node whenever any
				// Recent root exists, and at the end otherwise.
				if (bAddContextMenuToLeftPane)
				{
					string RecentFolderHeader = _dictCategoryHeaders[DirectoryProperties.ShortcutType.Recent];
					bool bAnyRecentHeaderText = treeView1.Items.Cast<TreeViewItem>().Any(TVI => ((TextBlock)TVI.Header).Text.Equals(RecentFolderHeader));
					if (bAnyRecentHeaderText)
					{
						treeView1.Items.Insert(treeView1.Items.Count - 1, rootItem);
					}
					else
					{
						treeView1.Items.Add(rootItem);
					}
				}
				else
				{
					treeView1.Items.Add(rootItem);
				}
			}

			// The new node is selected only when it is the current folder, with or without a
			// trailing backslash, and cat is the current category; BakGrndRunWorkerCompleted then
			// runs.
			if (FolderName.Equals(_stringBuilder.ToString()) || _stringBuilder.ToString().Equals(FolderName + "\\"))
			{
				if (cat == CurrentCategory)
				{
					treeView1.SelectItem(p);
					BakGrndRunWorkerCompleted();
				}
			}
		}
		/// <summary>
		/// Finds the "Rename..." item in the context menu of the item template's "topgrid" panel
		/// and may collapse it. Extensions are lower-cased before they are compared with each
		/// suffix. For example, "Run1.DAT" gives ".dat"; a FileType with that suffix, pngicon and
		/// dontAllowRename hides the item when "Run1.png" exists. For a ".png", the first FileType
		/// with pngicon decides by checking for a same-named file with its suffix. The loop stops
		/// at the first FileType that matches either case.
		/// </summary>
		private void ListBoxItemContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			ListBoxItem li = sender as ListBoxItem;
			if (li == null || !(li.Content is FileIconSource))
				return;
			string filepath = ((FileIconSource)li.Content).Filename;
			if (string.IsNullOrEmpty(filepath))
			{
				e.Handled = true;
				return;
			}
			string ext = Path.GetExtension(filepath.ToLower());
			MenuItem mi = null;
			DataTemplate dt = li.ContentTemplate;
			if (VisualTreeHelper.GetChild(li, 0) is Border)
			{
				Border b = VisualTreeHelper.GetChild(li, 0) as Border;
				if (b.Child is ContentPresenter)
				{
					ContentPresenter cp = b.Child as ContentPresenter;
					if (dt.FindName("topgrid", cp) is StackPanel)
					{
						StackPanel f = dt.FindName("topgrid", cp) as StackPanel;
						ContextMenu c = f.ContextMenu;
						if (c != null && c.Items.OfType<MenuItem>().Count() != 0)
						{
							if (c.Items.Cast<MenuItem>().Any(mii => (mii.Header is string) && ((string)mii.Header).Equals("Rename...")))
							{
								mi = c.Items.OfType<MenuItem>().Where(mii => (mii.Header is string) && ((string)mii.Header).Equals("Rename...")).FirstOrDefault();
							}
						}
					}
				}
			}
			if (mi != null && ListFileType != null && ListFileType.Count > 0)
			{
				if (ext.Equals(".png") || ListFileType.Any(ft => ft.suffix.Equals(ext)))
				{
					foreach (FileType ft in ListFileType)
					{
						if (ft != null)
						{
							if (ft.suffix == ext)
							{
								if (ft.pngicon && File.Exists(Path.ChangeExtension(filepath, ".png")) && ft.dontAllowRename)
								{
									mi.Visibility = Visibility.Collapsed;
								}
								break;
							}
							else if (ext.Equals(".png") && ft.pngicon)
							{
								if (File.Exists(Path.ChangeExtension(filepath, ft.suffix)) && ft.dontAllowRename)
								{
									mi.Visibility = Visibility.Collapsed;
								}
								break;
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Clicking the panel clears the selection of every list box, but only when some item is
		/// selected.
		/// </summary>
		private void StackPanelMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (_listOfSelectedItems.Count() != 0)
				_listOfExpanders.ForEach(le =>
				{
					((ListBox)le.Content).SelectedItem = null;
				});
		}

		/// <summary>
		/// For an expander, the menu is refused when it has no content or any listed file is
		/// read-only, and otherwise allowed. Other sources take the path from an Image Tag and are
		/// refused for an empty or read-only path.
		/// </summary>
		private void RenameFolder_ContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			if (e.Source is Expander)
			{
				if (((Expander)sender).Content == null)
				{
					e.Handled = true;
					return;
				}

				ListBox lstbx = (ListBox)((Expander)sender).Content;

				List<FileIconSource> list = lstbx.Items.Cast<FileIconSource>().ToList();
				if (list.Any(wbus => (new FileInfo(wbus.Filename).Attributes & FileAttributes.ReadOnly) != 0))
				{
					e.Handled = true;
					return;
				}

				// Expander sources return here, so only file items reach the recording check
				// below.
				e.Handled = false;
				return;

			}
			else
			{
				string FilePath = string.Empty;
				if (e.OriginalSource is TextBlock)
				{
					((DependencyObject)e.OriginalSource).FindSpecificParentByNameAndDoAction<StackPanel>("topgrid", stackpanel =>
					{
						// If several images are visited, the last Tag assigned becomes the path.
						stackpanel.FindAllCntrlsOfTypeTAndDoAction<Image>(img =>
						{
							FilePath = ((string)img.Tag);
						});
					});
				}
				else if (e.OriginalSource is Image)
				{
					FilePath = (string)((Image)e.OriginalSource).Tag;
				}
				else
				{
					e.Handled = true;
					return;
				}

				if (string.IsNullOrEmpty(FilePath))
				{
					e.Handled = true;
					return;
				}

				FileInfo fi = new FileInfo(FilePath);
				if (fi.IsReadOnly)
				{
					e.Handled = true;
					return;
				}
			}
			// Items still recording get no menu.
			if (e.OriginalSource is FrameworkElement && ((FrameworkElement)e.OriginalSource).DataContext is FileIconSource && ((FileIconSource)((FrameworkElement)e.OriginalSource).DataContext).IsRecording == Visibility.Visible)
			{
				e.Handled = true;
				return;
			}
		}

		/// <summary>
		/// Valid names exclude the platform's invalid path characters plus '/', with '\0' taken out
		/// of the set. The popup closes when it loses focus. One Closed handler reactivates the
		/// main window; the other does the rename, unless Escape is held at close time or the text
		/// is empty.
		/// </summary>
		private void RenameFolder(object sender, RoutedEventArgs e)
		{
			Expander exp = ((ContextMenu)((MenuItem)sender).Parent).PlacementTarget as Expander;
			TextBoxPopup tbpp = new TextBoxPopup();

			List<char> invchrs = Path.GetInvalidPathChars().ToList();
			invchrs.Remove('\0');
			invchrs.Add('/');

			Framework.UI.NetUtilities.InvokeIfNecessary(() =>
			{
				tbpp.txtbx.InvalidChars = new string(invchrs.ToArray());
			});

			tbpp.txtbx.Text = (exp.Header) as string;
			Popup popup = new Popup();
			((TextBoxPopup)tbpp).Tag = popup;
			popup.PlacementTarget = exp;
			popup.Child = tbpp;
			popup.Placement = PlacementMode.Top;
			popup.AllowsTransparency = true;
			popup.PopupAnimation = PopupAnimation.Scroll;
			popup.StaysOpen = false;
			popup.IsOpen = true;
			popup.Closed += (ss, ee) =>
			{
				Application.Current.Dispatcher.Invoke(() =>
				{
					Application.Current.MainWindow.Activate();
				});
			};

			((UIElement)tbpp.txtbx).Focus();
			popup.Closed += (zender, ee) =>
			{
				if (Keyboard.IsKeyDown(Key.Escape)) return; // User cancels
				if (string.IsNullOrEmpty(((TextBoxPopup)((Popup)zender).Child).txtbx.Text))
				{
					return;
				}
				// The parent directory is the Tag of the selected tree node, and the old folder is
				// that directory joined with the expander's current header.
				var item = treeView1.SelectedItem as TreeViewItem;
				var dir = (item).Tag as string;
				var fullpath = Path.Combine(dir, exp.Header as string);
				var dirinfo = new DirectoryInfo(fullpath);
				if (Directory.Exists(fullpath) && ((dirinfo).Attributes & FileAttributes.ReadOnly) == 0)
				{//does the source exist
					string newPath = Path.Combine(dir, ((TextBoxPopup)((Popup)zender).Child).txtbx.Text);
					// The rename goes ahead only when dir has a record for the current category,
					// the new path differs, and every file tracked for the old folder is writable.
					if (LookUpMotherListByTreeViewItemName != null && LookUpMotherListByTreeViewItemName.Contains(dir))
					{
						var ccc = LookUpMotherListByTreeViewItemName[dir].Where(CCC => CCC.TheCat == CurrentCategory).FirstOrDefault();
						if (ccc != null && ccc.TheFilesPerExpander != null && !fullpath.Equals(newPath))
						{
							var bNotLocked = ccc.TheFilesPerExpander[fullpath].ToList().TrueForAll(filePath =>
							{
								return (new FileInfo(filePath).Attributes & FileAttributes.ReadOnly) == 0;
							});
							if (bNotLocked)
							{
								DirectoryProperties.ShortcutType dctype = ccc.TheCat;
								string tvin = ccc.TreeViewItemName;
								HashSet<string> files = ccc.TheFilesPerExpander[fullpath];

								// An IOException ends the rename before the header or any record
								// changes, so the display stays consistent with the disk.
								try
								{
									Directory.Move(fullpath, newPath);
								}
								catch (IOException)
								{
									return;
								}
								exp.Header = ((TextBoxPopup)((Popup)zender).Child).txtbx.Text;
								// The old record is dropped and rebuilt around newPath, with the
								// same category and tree item name.
								TheMotherList.TryRemove(ccc);

								Dictionary<string, string> NewFileLocation = new Dictionary<string, string>();
								StringBuilder strB = new StringBuilder();
								// Each file now in the folder is matched to a tracked old path by
								// file name, ignoring case. When Any stops on a match, strB still
								// holds that old path, which becomes the key. For example,
								// "D:\x\A\run.dat" maps to "D:\x\B\run.dat".
								Directory.GetFiles(newPath).ForEach(newFile =>
								{
									if (files.Any(file =>
									{
										strB.Length = 0;
										return string.Equals(Path.GetFileName(strB.Append(file).ToString()), Path.GetFileName(newFile), StringComparison.OrdinalIgnoreCase);
									}))
									{
										NewFileLocation.Add(strB.ToString(), newFile);
									}
								});
								// The new record holds a single entry, keyed by newPath,
								// containing only the matched new file paths.
								ConcurrentDictionary<string, HashSet<string>> cdict = new ConcurrentDictionary<string, HashSet<string>>();
								cdict.AddOrUpdate(newPath, new HashSet<string>(NewFileLocation.Values));
								TheMotherList.Add(new CatTVINameFilesPerExpander { TheCat = dctype, TreeViewItemName = tvin, TheFilesPerExpander = cdict });

								StringBuilder sb = new StringBuilder(250);
								// Each list entry still showing an old path is given its new
								// location, so the pane shows the moved files without being
								// reloaded.
								NewFileLocation.ForEach(filePath =>
								{
									sb.Append(filePath.Value);
									var theitem = ((ListBox)exp.Content).Items.SourceCollection.Cast<FileIconSource>().FirstOrDefault(wbus => wbus.Filename.Equals(filePath.Key));
									if (theitem != null)
									{
										theitem.Filename = sb.ToString() as string;
									}
									sb.Length = 0;
								});
								LookUpMama();
							}
						}
					}
				}
			};
		}
	}
}
