/*
 * Handles clip editing in a DDR list: shortcut handlers that switch the selected clip to another
 * angle, shuttle playback, and set durations and audio levels; clipboard cut, copy and paste; and
 * adding files, clip data objects or transitions to the current preset. Cut records the clips in
 * _cachedItems, _itemsToCut, _ddrToCut and _presetToUpdate, and a later paste removes them from
 * the DDR they came from; ClearCutItems resets this state. The add paths share one sequence.
 * First, CurrentPreset.Loading is set so a second add returns early, and the wrap panel's HoldOn
 * is set. Next, clips are inserted inside a ChangeBlock loop that repeats until ChangedAndSync
 * accepts it. Last, MultipleClipsAddDone reselects the clips, releases HoldOn, relayouts and
 * reports the selection.
 */
using Framework.UI;
using Framework.UI.Video;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.VideoControls;
using Components.UI.DDR.Interfaces;
using Components.UI.DDR.Models;
using Components.UI.Macros;
using Components.UI.Shortcuts;
using Components.UI.VideoControls.PresetDock;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;


namespace Components.UI.DDR
{
	using Shortcuts = Components.UI.Shortcuts.Shortcuts;
	using RootViewModel = Components.UI.DDR.Models.RootViewModel;
	public partial class DDR: IHasDeck
	{
		/// <summary>
		/// Steps the selected clip to a neighbouring angle. It finds the clip among its angles by
		/// case-insensitive path, then adds the shortcut value. With three angles and the clip at
		/// index 1, a value of -1 gives 0, while +5 gives 6 and does nothing. A clip whose path
		/// isn't among its angles goes to the first angle.
		/// </summary>
		private void SelectAngleIndexDeltaHandler( object sender, ShortcutEventArgs e )
		{
			if ( Model == null || Model.CurrentPreset == null || Model.CurrentPreset.SelectedClip == null )
				return;

			var selectedClip = Model.CurrentPreset.SelectedClip;

			var angles = GetAngles( selectedClip );

			int? currentIndex = null;
			for ( int i = 0; i < angles.Count; i++ )
			{
				if ( string.Compare( selectedClip.Path, angles[i].Path, true ) == 0 )
				{
					currentIndex = i;
					break;
				}
			}

			int selectedIndex = -1;

			if ( currentIndex.HasValue )
			{
				selectedIndex = currentIndex.Value + Convert.ToInt32( e.Value );
			}
			else
			{
				selectedIndex = 0;
			}

			// A step before the first angle stops at angle 0, but a step past the last angle
			// returns without wrapping.
			if ( selectedIndex < 0 )
				selectedIndex = 0;
			
			if ( selectedIndex < 0 || selectedIndex >= angles.Count || angles[selectedIndex] == null || string.IsNullOrEmpty( angles[selectedIndex].Path ) || !File.Exists( angles[selectedIndex].Path ) )
				return;

			// The thumbnail is cleared on the clip's panel before SelectAngle switches the clip's
			// path.
			var panel = GetRootPanelFromItem( selectedClip );
			if ( panel != null )
				panel.HasThumbnail = false;
         
			SelectAngle( selectedClip, angles[ selectedIndex ].Path );
		}

		/// <summary>
		/// Selects the angle whose Title matches the shortcut's string value, ignoring case; the
		/// first match wins. The target file must exist on disk, or nothing changes.
		/// </summary>
		private void SelectAngleHandler( object sender, ShortcutEventArgs e )
		{
			if ( Model == null || Model.CurrentPreset == null || Model.CurrentPreset.SelectedClip == null || !( e.Value is string ) )
				return;

			var scene = e.Value as string;

			if ( string.IsNullOrEmpty( scene ) )
				return;
			
			var selectedClip = Model.CurrentPreset.SelectedClip;

			var angles = GetAngles( selectedClip );

			int? index = null;

			for ( int i = 0; i < angles.Count; i++ )
			{
				if ( string.Compare( scene, angles[i].Title, true ) == 0 )
				{
					index = i;
					break;
				}
			}

			if( !index.HasValue )
            	return;

			int selectedIndex = index.Value;
			if ( selectedIndex < 0 || selectedIndex >= angles.Count || angles[selectedIndex] == null || string.IsNullOrEmpty( angles[selectedIndex].Path ) || !File.Exists( angles[selectedIndex].Path ) )
				return;

			var panel = GetRootPanelFromItem(selectedClip);
			
			if ( panel != null )
				panel.HasThumbnail = false;

			SelectAngle( selectedClip, angles[selectedIndex].Path );
		}
		
		/// <summary>
		/// Removes the clips recorded at cut time and forgets them; PasteItems calls this on the
		/// DDR the clips were cut from.
		/// </summary>
		internal void RemoveCurrentlyCachedClips()
		{
			if ( _cachedItems == null || _cachedItems.Length < 1 )
				return;
			
			RemoveItems( _cachedItems, true );
			_cachedItems = null;
		}

		private void Shuttle( object sender, ShortcutEventArgs e )
		{
			// Only boxed int or double values are accepted, so a string value such as "1.5" is
			// ignored.
			if ( Model == null || e == null || e.Value == null || ( e.Value.GetType() != typeof( int ) && e.Value.GetType() != typeof( double ) ) )
				return;
			
			Model.Shuttle(  Convert.ToDouble( e.Value ) );
		}

		private void DDR_PreviewExport( object sender, EventArgs e )
		{
			if( Model == null )
				return;
			
			var preset = sender as Preset;
			
			// The sender is cast to Preset with "as", so a sender of another type reaches
			// SerializePreset as null.
			SerializePreset( preset );
		}

		private void DDR_Import( object sender, EventArgs e )
		{
			if( Model == null )
				return;
			
			var preset = sender as Preset;
			
			DeserializePreset( preset );
		}

		/// <summary>
		/// Empties the deleted preset by removing its first clip until none remain, then disables
		/// it. The preset stays in Model.Presets at the index Preset_Dock reports, so that index
		/// must line up with Model.Presets.
		/// </summary>
		private void DDR_PresetDeleted( object sender, EventArgs e )
		{
			if( Model == null )
				return;
			
			var preset = sender as Preset;

			var index = Preset_Dock.GetPresetIndex( preset );
			
			if ( index < 0 )
				return;
						
			while ( Model.Presets[ index ].Clips.Count > 0 )
			{
				Model.Presets[ index ].RemoveClip( 0 );
			}

			Model.Presets[ index ].Enabled = false;
		}
		
		private void Share_Click( object sender, RoutedEventArgs e )
		{
			Shortcuts.GetShortcuts().TriggerShortcut( ShortcutsPrefix + "_publish_selected_clips" );
		}

		/// <summary>
		/// The menu item's Tag holds a zero-based buffer number, which is sent one-based. A Tag of
		/// 0 sends buffer_number 1. playlist_index is the selected clip's position in the preset's
		/// Clips collection.
		/// </summary>
		private void OnDDRMenuSendToOverlay( object sender, RoutedEventArgs e )
		{
			if ( Model == null || Model.CurrentPreset == null || Model.CurrentPreset.SelectedClip == null ) 
				return;
			
			var item = sender as MenuItem;

			if ( item != null && item.Tag != null && item.Tag.GetType() == typeof(int) )
			{
				var pos = Model.CurrentPreset.Clips.IndexOf( Model.CurrentPreset.SelectedClip );
				var buf = (int)item.Tag;

				var s = new ShortcutEventArgs();
				s.SetValue( "playlist_index", pos );
				s.SetValue( "buffer_number", buf + 1 );
				
				Shortcuts.GetShortcuts().TriggerShortcut( ShortcutsPrefix + "_send_to_framebuffer", s );
			}
		}

		/// <summary>
		/// Find most recent root panel. Needed for the case where the supplied sender is within a 
		/// data template ...
		/// </summary>
		/// <param name="sender"> DependencyObject  within the vanilla data template. </param>
		/// <returns> The root panel corresponding to @sender (see above). </returns>
		internal static ClipPanel FindRootPanel(object sender)
		{
			// A ClipPanel named LayoutRoot is taken as is; any other element is searched upward
			// for one. The panel is returned only when its templated parent is a ContentPresenter
			// showing a ClipModel, so panels outside a clip item template give null.
			if ( !(sender is DependencyObject ))
				return null;

			var panel = ( sender is ClipPanel && ( sender as ClipPanel ).Name == "LayoutRoot" ) ? 
				sender as ClipPanel :
				ControlsHelper.FindSpecificParent<ClipPanel>( sender as DependencyObject, p => p.Name == "LayoutRoot" );

			if ( panel == null )
				return null;
			
			if (panel.TemplatedParent is ContentPresenter && (panel.TemplatedParent as ContentPresenter).Content is ClipModel)
				return panel;
			
			return null;
		}

		/// <summary>
		/// Within a DDR item template reference to panel resides in LayoutRoot property. 
		/// </summary>
		/// <param name="sender"> DependencyObject  within the vanilla data template. </param>
		/// <returns> The Clip Model corresponding to a sender (see above). </returns>
		internal static ClipModel FindItemFromVisual(object sender)
		{
			var panel = FindRootPanel(sender);
			
			if( panel == null )
				return null;
			
			var contentPresenter = panel.TemplatedParent as ContentPresenter;
			
			if ( contentPresenter == null )
				return null;

			var clip = contentPresenter.Content as ClipModel;
			
			return clip;
		}

		private ClipPanel GetRootPanelFromItem( ClipModel clip )
		{
			return GetRootPanelFromItem( MyListBox, clip );
		}

		/// <summary>
		/// ContainerFromItem gives null for a clip that has no generated container, so this lookup
		/// can fail for clips not currently realized in the list.
		/// </summary>
		internal static ClipPanel GetRootPanelFromItem( ListView listview, ClipModel clip )
		{
			if ( clip == null )
				return null;

			return ControlsHelper.FindChild<ClipPanel>( listview.ItemContainerGenerator.ContainerFromItem( clip ), "LayoutRoot" );
		}

		/// <summary>
		/// Orders the selected clips by DisplayIndex, adding 0.1 for bound transitions. A clip and
		/// its bound transition that share DisplayIndex 3 sort as 3 and 3.1, so the transition
		/// follows its clip.
		/// </summary>
		private DataObject CreateObjectData( bool automation = false )
		{
			return CreateObjectData(
				MyListBox.SelectedItems.Cast<ClipModel>()
					.OrderBy(x => x.DisplayIndex + ( x.IsBoundTransition ? 0.1 : 0 )),
				automation
			);
		}
		
		/// <summary>
		/// Packs three formats. The custom clip format holds an array of ClipDataObject, which
		/// PasteItems prefers. A standard file drop list holds the non-empty paths and is left out
		/// when no clip has a path. DDRIndex identifies the source DDR for a later cut-paste.
		/// </summary>
		private DataObject CreateObjectData( IEnumerable<ClipModel> clips, bool automation = false )
		{
			var data = new DataObject();
			
			data.SetData( "ZennoNia.TriCaster.Clip", clips.Select( clip => new ClipDataObject( clip, automation ) ).ToArray() );

			var files = clips.Where(clip => !string.IsNullOrEmpty( clip.Path )).Select(clip => clip.Path).ToArray();
			
			if ( files.Length > 0 )
			{
				var fileList = new StringCollection();
				fileList.AddRange( files );
				data.SetFileDropList( fileList );
			}
			
			data.SetData( "DDRIndex", DDRIndex );

			return data;
		}

		private DataObject CreatePresetObjectData( PresetModel preset )
		{
			var data = new DataObject();
			
			data.SetData( "ZennoNia.TriCaster.Preset", new PresetDataObject(preset) );
			data.SetData( "DDRIndex", DDRIndex );

			return data;
		}
		
		/// <summary>
		/// Ends any pending cut. Panels marked as dragging by OnDDRMenuCut are restored, and all
		/// cut fields are nulled. _cachedItems is cleared even when no cut items are recorded.
		/// </summary>
		private void ClearCutItems()
		{
			_cachedItems = null;
			
			if ( _itemsToCut == null )
				return;
			
			foreach ( var clip in _itemsToCut )
			{
				var uiClip = GetRootPanelFromItem( clip );
				
				if( uiClip != null )
					uiClip.IsDragging = false;   
			}

			_itemsToCut = null;
			_ddrToCut = null;
			_presetToUpdate = null;
		}
		
		/// <summary>
		/// Returns null without a model or current preset; otherwise inserts into the current
		/// preset.
		/// </summary>
		public ClipModel AddFile( string path, int? index, bool convertPath )
		{
			if ( Model == null || Model.CurrentPreset == null )
				return null;

			return AddFile( Model.CurrentPreset, path, index, convertPath );
		}

		public ClipModel AddFile( PresetModel preset, string path, int? index, bool convertPath )
		{
			if ( Model == null )
				return null;

			// The three trailing flags are always passed as false from this overload.
			return Model.AddFile( preset, path, index, convertPath, false, false, false );
		}
		
		/// <summary>
		/// Final step shared by every add path. The last clip becomes SelectedItem, and then the
		/// whole set is selected. Only clips with a generated container get NotifyAllProperties.
		/// Display indices are renumbered, the HoldOn set by the caller is released, and the list
		/// is relaid out, scrolled and reported to macros. It relies on Model.CurrentPreset being
		/// non-null.
		/// </summary>
		private void MultipleClipsAddDone( IEnumerable<ClipModel> clips, bool autoClipForTransitions )
		{
			MyListBox.SelectedItem = clips.LastOrDefault();

			foreach ( var clip in clips )
			{
				if ( MyListBox.ItemContainerGenerator.ContainerFromItem( clip ) == null )
					continue;

				clip.NotifyAllProperties();
			}

			MyListBox.SelectItems( clips );

			Model.CurrentPreset.UpdateDisplayIndices();

			var panel = GetWrapPanel();
			if ( panel != null )
				panel.HoldOn = false;

			UpdateItemsLayout(true);
			ScrollToSelectedItem();
			SendSelectionToMacro();
		}

		/// <summary>
		/// Synchronous add used by paste. It returns an empty array when there is no model, preset
		/// or clip list, or when a load is already running. The insert index advances only after a
		/// successful add, so pasting three clips at index 4 places them at 4, 5 and 6. With
		/// fromMove, each clip keeps the Id it carried.
		/// </summary>
		public ClipModel[] AddFiles( int? index, bool spoofShortcut, bool fromMove, params ClipDataObject[] clips )
		{
			if ( Model == null || Model.CurrentPreset == null || clips == null )
				return new ClipModel[] { };

			if ( Model.CurrentPreset.Loading )
				return new ClipModel[] { };

			Model.CurrentPreset.Loading = true;

			var panel = GetWrapPanel();
			if ( panel != null )
				panel.HoldOn = true;

			var newClips = new List<ClipModel>();

			// The whole body, including playlist update and selection, repeats until
			// ChangedAndSync accepts the block.
			using ( var block = new RootViewModel.ChangeBlock( Model.AllDDRs ) )
			{
				do
				{
					foreach ( var file in clips )
					{
						var clip = AddFile( file.Path, index, true );
					
						if ( clip != null )
						{
							if( fromMove && file.Id != null )
								clip.Id = file.Id.Value;
							
							file.SetToClip( clip );

							newClips.Add( clip );

							if ( index.HasValue )
								index = index + 1;
						}
					}

					if ( spoofShortcut )
						SendAddClipsToMacro( clips.Select( x => x.Path ).ToArray() );

					// Set just before MultipleClipsAddDone, which ends by calling
					// SendSelectionToMacro.
					_sendSelectionToMacroDisabled = true;
					Model.CurrentPreset.Loading = false;
					Model.UpdatePlaylist( Model.CurrentPreset );

					MultipleClipsAddDone( newClips, false );
					
				} while ( !Model.AllDDRs.Owner.ChangedAndSync( block ) );
			}

			return newClips.ToArray();
		}

		public void AddFiles( int? index, bool spoofShortcut, bool autoClipForTransitions, StringCollection collection, Action loaded = null )
		{
			// Copies the collection into an array so it can go to the string[] overload.
			var files = new string[collection.Count];
			collection.CopyTo( files, 0 );
			AddFiles( index, spoofShortcut, autoClipForTransitions, files, loaded );
		}

		/// <summary>
		/// Loading is set on the calling thread before the background task starts, so a second call
		/// during path conversion returns at once. Loading stays set until a completion path resets
		/// it, as AddFilesInternal does in its LoadClipsInfo callback.
		/// </summary>
		public void AddFiles( int? index, bool spoofShortcut, bool autoClipForTransitions, string[] files, Action loaded = null )
		{
			if ( Model == null || Model.CurrentPreset == null || files == null || files.Length < 1 )
				return;

			if ( Model.CurrentPreset.Loading )
				return;

			Model.CurrentPreset.Loading = true;

			Task.Run( () =>
			{
				// Each path is converted on a thread-pool thread. autoClipForTransitions is passed
				// by ref, so a conversion can change the value seen by later files and by
				// ClipsConverted.
				var list = new DDRModel.ConvertStruct[files.Length];

				for ( int i = 0; i < files.Length; i ++ )
				{
					list[i] = DDRModel.ConvertPath( files[i], ContentTypes, ref autoClipForTransitions );
				}

				ClipsConverted( list, index, spoofShortcut, autoClipForTransitions, true, loaded );
			} );
		}

		/// <summary>
		/// Adds converted files at the given index, copies a non-empty Comment onto each clip and
		/// marks it JustAdded. The index advances only after a successful add. It always returns
		/// true, and leaves Loading set until the LoadClipsInfo callback has run
		/// MultipleClipsAddDone.
		/// </summary>
		private bool AddFilesInternal( int? index, bool autoClipForTransitions, DDRModel.ConvertStruct[] files, bool convertPath, Action loaded = null )
		{
			var panel = GetWrapPanel();
			if ( panel != null )
				panel.HoldOn = true;

			var newClips = new List<ClipModel>();

			using ( var block = new RootViewModel.ChangeBlock( Model.AllDDRs ) )
			{
				do
				{
					foreach ( var file in files )
					{
						var clip = AddFile( file.Path, index, convertPath );

						if ( clip != null )
						{
							if ( !string.IsNullOrEmpty( file.Comment ) )
								clip.Comment = file.Comment;

							newClips.Add( clip );

							clip.JustAdded = true;

							if ( index.HasValue )
								index = index + 1;
						}
					}
				} while ( !Model.AllDDRs.Owner.ChangedAndSync( block ) );
			}

			// HoldOn is lifted only long enough to arrange the new items at their renumbered
			// positions, then set again. MultipleClipsAddDone releases it for good.
			if ( panel != null )
			{
				Model.CurrentPreset.UpdateDisplayIndices( true );
				panel.HoldOn = false;
				panel.Arrange();
				panel.HoldOn = true;
			}

			_sendSelectionToMacroDisabled = true;

			Model.CurrentPreset.LoadClipsInfo( newClips, clips =>
			{
				MultipleClipsAddDone( clips, autoClipForTransitions );
			
				Model.CurrentPreset.Loading = false;
				// The clips' info came in while loading held the list back, so the list goes out now (as AddFiles sends it).
				Model.UpdatePlaylist( Model.CurrentPreset );

				if ( loaded != null )
					loaded();
			} );

			// Transition clips get a duration of 100. This runs after LoadClipsInfo has been
			// started, not inside its callback.
			foreach ( var clip in newClips )
			{
				if ( clip.Type == DirectoryProperties.ShortcutType.Transition )
					clip.Duration = 100;
			}

			return true;
		}
		
		/// <summary>
		/// Adds count transitions and cycles through files. With two files and count 5, the clips
		/// use files 0, 1, 0, 1, 0. A DDR whose ContentTypes is "audio" gets none.
		/// </summary>
		public void AddTransitions( Func<int, int?> getIndex, int? clipsCount, bool spoofShortcut, params string[] files )
		{
			if ( Model == null || Model.CurrentPreset == null || files == null || string.Compare( ContentTypes, "audio", true ) == 0 )
				return;

			int count = clipsCount.HasValue ? clipsCount.Value : files.Length;

			// With a count of 0, the files are added as ordinary clips. AddFiles then leaves
			// Loading set, so the Loading check below returns.
			if ( count == 0 )
			{
				if ( files != null && files.Length > 0 )
					AddFiles( null, spoofShortcut, false, files );
			}

			if ( Model.CurrentPreset.Loading )
				return;

			Model.CurrentPreset.Loading = true;

			var panel = GetWrapPanel();
			if ( panel != null )
				panel.HoldOn = true;

			var newClips = new List<ClipModel>();

			int fileIndex = 0;
			using ( var block = new RootViewModel.ChangeBlock( Model.AllDDRs ) )
			{
				do
				{
					for ( int i = 0; i < count; i++ )
					{
						var index = getIndex != null ? getIndex.Invoke( i ) : null;

						// A bound transition already at the target index is removed first, so the
						// new transition takes its place instead of sitting beside it.
						if ( index.HasValue && index.Value < Model.CurrentPreset.Clips.Count )
						{
							if ( Model.CurrentPreset.Clips[ index.Value ].IsBoundTransition )
								Model.CurrentPreset.RemoveClip( index.Value );
						}

						var clip = AddFile( files[ fileIndex ], index, false );

						if ( clip != null )
						{
							// The file cursor moves only after a successful add, so a failed add
							// retries the same file at the next index.
							fileIndex++;

							if ( fileIndex >= files.Length )
								fileIndex = 0;

							// Transitions are marked invalid with their info already loaded and
							// get a fixed duration of 100.
							clip.Type = DirectoryProperties.ShortcutType.Transition;
							clip.IsValid = false;
							clip.InfoLoaded = true;
							clip.Duration = 100;

							newClips.Add( clip );
						}
					}

				} while ( !Model.AllDDRs.Owner.ChangedAndSync( block ) );
			}

			_sendSelectionToMacroDisabled = true;

			Model.CurrentPreset.LoadClipsInfo( newClips, clips =>
			{
				MultipleClipsAddDone( clips, false );

				Model.CurrentPreset.Loading = false;
			} );

			if ( spoofShortcut )
				SendAddClipsToMacro( files );
		}

		/// <summary>
		/// With all set, the whole items panel is arranged; otherwise only its children are.
		/// </summary>
		private void UpdateItemsLayout( bool all = false )
		{
			var presenter = GetVisualChild<ItemsPresenter>( MyListBox );

			if ( presenter != null )
			{
				var itemPanel = GetVisualChild<DDRItemsPanel>( presenter );
				if ( itemPanel != null )
				{
					if ( all )
						itemPanel.Arrange();
					else
						itemPanel.ArrangeChildren();
				}
			}
		}
		
		private void AdjustAudioOnSelected( double level )
		{
			foreach ( var item in MyListBox.SelectedItems )
			{
				( (ClipModel)item ).AudioLevel = level;
			}
		}

		/// <summary>
		/// The Tag is passed on as the level unchanged, unlike the slider, which converts decibels
		/// to a ratio. A Tag that doesn't convert to double is ignored.
		/// </summary>
		private void OnSetAudioLevel( object sender, RoutedEventArgs e )
		{
			if( !(sender is MenuItem) || (sender as MenuItem).Tag == null )
				return;

			try
			{
				var level = Convert.ToDouble((sender as MenuItem).Tag);
				AdjustAudioOnSelected(level);
			}
			catch
			{

			}
		}

		private void AudioLevelSliderFinished( object sender, EventArgs e )
		{
			RangeAnimator slider = sender as RangeAnimator;

			if ( slider == null )
				return;

			double ratio = AudioUtilities.DBToRatio(slider.Value);

			AdjustAudioOnSelected( ratio );
		}

		/// <summary>
		/// Accepts a double or int, or a string parsed with the invariant culture, so "2.5" always
		/// means 2.5. Only selected still and movie clips change, and each gets both Duration and
		/// ClipOut. The playing preset's playlist is refreshed only if some clip changed, but the
		/// macro is always sent.
		/// </summary>
		private void SetDurationHandler( ShortcutEventArgs e )
		{
			bool duration = false;
			double? newTime = null;
			if ( e.Value != null )
			{
				if ( e.Value.GetType() == typeof( double ) || e.Value.GetType() == typeof( int ) )
					newTime = Convert.ToDouble( e.Value );

				if ( e.Value.GetType() == typeof( string ) )
					newTime = Convert.ToDouble( (string)e.Value, System.Globalization.CultureInfo.InvariantCulture );
			}

			if ( newTime.HasValue )
			{
				foreach ( ClipModel item in MyListBox.SelectedItems )
				{
					if ( item.Type == DirectoryProperties.ShortcutType.Still || item.Type == DirectoryProperties.ShortcutType.Movie )
					{
						item.Duration = newTime.Value;
						item.ClipOut = newTime.Value;
						duration = true;
					}
				}
			}

			if ( Model != null & duration )
			{
				Model.ResetRecordUpdateTimer();
				Model.UpdatePlaylist( Model.PlayingPreset );
			}

			Shortcuts.GetShortcuts().SendShortcutToMacro( ShortcutsPrefix + "_set_duration", e );
		}

		private void OnMenuSetDuration( object sender, RoutedEventArgs e )
		{
			if ( !( sender is MenuItem ) || ( sender as MenuItem ).Tag == null )
				return;

			try
			{
				// Menu Tags go through the same handler as the shortcut, so menu changes are also
				// reported to macros. Conversion failures are swallowed.
				var s = new ShortcutEventArgs(ShortcutsPrefix + "_set_duration", Convert.ToDouble((sender as MenuItem).Tag));
				SetDurationHandler( s );
			}
			catch ( Exception )
			{

			}
		}

		private void OnMenuSetTransDuration( object sender, RoutedEventArgs e )
		{
			if ( !( sender is MenuItem ) || ( sender as MenuItem ).Tag == null )
				return;

			double time;
			try
			{
				time = Convert.ToDouble( ( sender as MenuItem ).Tag );
			}
			catch ( Exception )
			{
				return;
			}

			// Transition durations come only from this menu. ClipOut is set to 0 for transitions,
			// whereas stills and movies get ClipOut equal to their duration.
			foreach ( ClipModel item in MyListBox.SelectedItems )
			{
				if ( item.Type == DirectoryProperties.ShortcutType.Transition )
				{
					item.Duration = time;
					item.ClipOut = 0;
				}
			}
		}

		/// <summary>
		/// Copies first, because CopyItems clears earlier cut state. The cut fields must therefore
		/// be set after the copy. The cut clips stay in the list with their panels marked as
		/// dragging until a paste removes them.
		/// </summary>
		private void OnDDRMenuCut( object sender, RoutedEventArgs e )
		{
			if ( MyListBox.SelectedItems.Count < 1 )
				return;

			OnDDRMenuCopy( sender, e );
			
			_cachedItems = MyListBox.SelectedItems.Cast<ClipModel>().ToArray();
			_itemsToCut = MyListBox.SelectedItems.Cast<ClipModel>().ToArray();
			_presetToUpdate = new KeyValuePair<DDR, Preset>(this, Preset_Dock.SelectedPreset);
			_ddrToCut = this;

			foreach ( var clip in _itemsToCut )
			{
				var uiClip = GetRootPanelFromItem( clip );
				if ( uiClip != null )
					uiClip.IsDragging = true;
			}
			
			e.Handled = true;
		}

		private void OnDDRMenuCopy( object sender, RoutedEventArgs e )
		{
			CopyItems();
		}

		private void OnDDRMenuPaste( object sender, RoutedEventArgs e )
		{
			PasteItems( null );
		}

		internal void CopyItems( bool automation = false )
		{
			ClearCutItems();

			// Passing true to SetDataObject keeps the data on the clipboard after the application
			// exits.
			Clipboard.SetDataObject( CreateObjectData( automation ), true );

			Shortcuts.GetShortcuts().SendShortcutToMacro( ShortcutsPrefix + "_copy_selected", null );
		}

		/// <summary>
		/// Without an index, paste goes after the selected clip last in display order, with bound
		/// transitions counted after their clip. If that clip sits at Clips position 5, the index
		/// is 6. With no selected items, paste goes after SelectedClip. If there is no selection at
		/// all, the index stays null.
		/// </summary>
		internal void PasteItems( int? index )
		{
			if ( !index.HasValue && Model != null && Model.CurrentPreset != null )
			{
				if ( SelectedItems != null && SelectedItems.Count() > 0 )
				{
					index = Model.CurrentPreset.Clips.IndexOf( SelectedItems.OrderBy(x => x.DisplayIndex + ( x.IsBoundTransition ? 0.1 : 0 ) ).Last() ) + 1;
				}
				else if ( Model.CurrentPreset.SelectedClip != null )
				{
					index = Model.CurrentPreset.SelectedClipIndex + 1;
				}
			}

			MyListBox.SelectItems( null );

			// The custom clip format wins over a plain file list, so a copy from a DDR keeps its
			// clip settings.
			if ( Clipboard.ContainsData( "ZennoNia.TriCaster.Clip" ) )
			{
				AddFiles( index, false, false, Clipboard.GetData("ZennoNia.TriCaster.Clip" ) as ClipDataObject[] );
			}
			else if ( Clipboard.ContainsFileDropList() )
			{
				AddFiles( index, false, false, Clipboard.GetFileDropList() );
			}

			Shortcuts.GetShortcuts().SendShortcutToMacro( ShortcutsPrefix + "_paste_selected", index.HasValue ? (dynamic)index.Value : null );

			// Completes a pending cut. The source DDR's macro prefix comes from the clipboard's
			// DDRIndex when that index is in range, and otherwise defaults to this DDR's prefix.
			// The cut clips are then removed from the DDR they came from.
			if ( _itemsToCut != null && _ddrToCut != null )
			{
				var sId = ShortcutsPrefix;

				if ( Clipboard.ContainsData( "DDRIndex" ) )
				{
					var ddrId = (int)Clipboard.GetData( "DDRIndex" );
					if ( Model != null && ddrId >= 0 && ddrId < Model.AllDDRs.DDRs.Count )
					{
						sId = Model.AllDDRs.DDRs[ddrId].ShortcutsPrefix;
					}
				}

				_ddrToCut.RemoveCurrentlyCachedClips();
				_ddrToCut.ClearCutItems();

				Shortcuts.GetShortcuts().SendShortcutToMacro( sId + "_remove_currently_cached_clips", null );
			}
		}

		private void OnDDRMenuDelete( object sender, RoutedEventArgs e )
		{
			RemoveSelectedClips();

			Shortcuts.GetShortcuts().SendShortcutToMacro( ShortcutsPrefix + "_remove_currently_selected_clips", null );
		}
		
		/// <summary>
		/// Removes every selected clip in the current preset; it does nothing without a model,
		/// preset or clip list.
		/// </summary>
		private void RemoveSelectedClips()
		{
			if ( Model == null || Model.CurrentPreset == null || Model.CurrentPreset.Clips == null )
				return;

			RemoveItems( MyListBox.SelectedItems.Cast<ClipModel>().ToArray(), true );
		}
	}
}
