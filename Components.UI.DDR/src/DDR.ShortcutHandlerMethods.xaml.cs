/*
 * Shortcut handlers that turn ShortcutEventArgs values into changes on the owning DDR's model,
 * mostly on the current preset, which the list box shows, or on the playing preset. Selection
 * handlers build a list of ClipModel objects and pass it to MyListBox.SelectItems, then call
 * owner.UpdateSelectionState so dependent state follows the new selection. Sharing and frame
 * buffer assignment trigger other shortcuts ("share_add", "framebuffer_preset_assign") with their
 * own argument sets. Adding files runs in AddFilesWorker.Run: each file is converted, a wait
 * dialog may be posted to the UI thread, the worker waits for that dialog to exist, and then
 * ConversionProgress.Complete runs on the UI thread to close the dialog and add the converted
 * files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;

using Framework.UI;
using Framework.UI.Localization;
using Components.UI.Controls;
using Components.UI.FileBrowsers;
using Components.UI.Macros;
using Components.UI.Services;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.Switcher;
using Components.UI.WindowedControls;
using FrameWork.Data;
using System.Windows.Threading;
using Components.UI.Config;
using Components.UI.DDR.Models;
using Components.UI.CG;
using System.Windows.Markup;
using Components.UI.VideoControls;
namespace Components.UI.DDR
{
	/// <summary>
	/// Interaction logic for DDR.xaml
	/// </summary>
	public partial class DDR : UserControl, IHasDeck, VideoControls.PresetDock.I_TabWithPresets, INotifyPropertyChanged, Interfaces.IDDRSwitchedOnOffMain
	{
		#region NestedTypes

		#region Nested type: ShortcutHandlers

		private sealed partial class ShortcutHandlers
		{
			/// <summary>
			/// Reads the value with "as string", so a non-string shortcut value sets the alias to
			/// null.
			/// </summary>
			internal void SetAlias( object sender, ShortcutEventArgs e )
			                                  {      SetClipProperty(               e, "alias", (clip, value) => clip.Alias   = value as string );            }

			internal void SetComment( object sender, ShortcutEventArgs e )
			                                  {     SetClipProperty(                e, "comment", (clip, value) => clip.Comment = value as string );            }

			/// <summary>
			/// Accepts two forms: a negative int counts back from the end (-1 on 5 clips selects
			/// index 4), and an integer read through GetValueAsInteger that is in range selects
			/// that index directly.
			/// </summary>
			internal void SelectClipIndex( object sender, ShortcutEventArgs e )
			                                  {
				if ( owner.Model == null || owner.Model.CurrentPreset == null )
					return;

				// Math.Abs guards the backwards form: -6 on 5 clips fails this test and does not
				// move the selection here.
				if ( e.Value is int && ( int )e.Value < 0 && owner.Model.CurrentPreset.Clips.Count >= Math.Abs( ( int )e.Value ) )
					owner.Model.CurrentPreset.SelectedClipIndex = owner.Model.CurrentPreset.Clips.Count + ( int )e.Value;

				int index = 0;

				if ( ShortcutEventArgs.GetValueAsInteger( e, ref index ) && index >= 0 && index < owner.Model.CurrentPreset.Clips.Count )
				{
					owner.Model.CurrentPreset.SelectedClipIndex = index;
				} }
			/// <summary>
			/// A string value of "-1" selects every clip, "-2" selects none, and any other string
			/// is a list of indices separated by '|' or ','. A non-string value yields an empty
			/// list, so it also clears the selection.
			/// </summary>
			internal void SelectClipsByIndex( object sender, ShortcutEventArgs e )
			                                  {
				if ( owner.Model == null || owner.Model.CurrentPreset == null )
					return;

				List<ClipModel> list = new List<ClipModel>();

				if ( e.Value is string && "-1".Equals( ( string )e.Value ) )
				{
					foreach ( ClipModel c in owner.Model.CurrentPreset.Clips )
						list.Add( c );
				}
				else if ( !( e.Value is string ) || !Equals(( string )e.Value, "-2" ) )
				{
					string[] indices = new string[ 0 ];

					if ( e.Value is string && !string.IsNullOrEmpty( ( string )e.Value ) )
						indices = ( ( string )e.Value ).Split( new char[] { '|', ',' }, StringSplitOptions.RemoveEmptyEntries );

					// Extended mode is needed for SelectItems to keep several items selected; the
					// select-all branch above does not set it.
					owner.MyListBox.SelectionMode = SelectionMode.Extended;

					foreach ( string idx in indices )
					{
						int index = -1;

						// An entry that does not parse leaves index at 0 after TryParse, so "a"
						// selects clip 0 when the preset has any clips.
						int.TryParse( idx, out index );

						if ( index >= 0 && index < owner.Model.CurrentPreset.Clips.Count )
							list.Add( owner.Model.CurrentPreset.Clips[ index ] );
					}
				}

				// An empty list clears the selection, as ClearSelection does by passing null.
				owner.MyListBox.SelectItems( list );

				owner.UpdateSelectionState(); }
			internal void ClearSelection( object sender, ShortcutEventArgs e )
			                                  {    owner.MyListBox.SelectItems( null ); owner.UpdateSelectionState(); }
			internal void SelectAll( object sender, ShortcutEventArgs e )
			                                  {     owner.MyListBox.SelectAll(); owner.UpdateSelectionState(); }
			/// <summary>
			/// Tags are split on '|' and compared exactly to each clip's Tag; "intro|outro" selects
			/// every clip tagged either way, and a tag listed twice adds its clips twice.
			/// </summary>
			internal void SelectClipsByTag( object sender, ShortcutEventArgs e )
			                                  {
				if ( owner.Model == null || owner.Model.CurrentPreset == null )
					return;

				List<ClipModel> list = new List<ClipModel>();

				string[] tags = new string[ 0 ];

				if ( e.Value is string && !string.IsNullOrEmpty( ( string )e.Value ) )
					tags = ( ( string )e.Value ).Split( new char[] { '|' } );

				owner.MyListBox.SelectionMode = SelectionMode.Extended;

				foreach ( string tag in tags )
				{
					if ( !string.IsNullOrEmpty( tag ) )
					{
						for ( int i = 0; i < owner.Model.CurrentPreset.Clips.Count; i++ )
						{
							if ( owner.Model.CurrentPreset.Clips[ i ].Tag == tag )
								list.Add( owner.Model.CurrentPreset.Clips[ i ] );
						}
					}
				}

				owner.MyListBox.SelectItems( list );
				owner.UpdateSelectionState(); }

			/// <summary>
			/// Works on the playing preset, not the one shown; it selects the clip at the index and
			/// starts playback of it.
			/// </summary>
			internal void PlayClipIndex( object sender, ShortcutEventArgs e )
			                                  {
				if ( owner.Model == null || owner.Model.PlayingPreset == null )
					return;

				int index = 0;

				// The Count > 0 test keeps a negative index from becoming -1 on an empty preset.
				if ( ShortcutEventArgs.GetValueAsInteger( e, ref index ) && index < owner.Model.PlayingPreset.Clips.Count && owner.Model.PlayingPreset.Clips.Count > 0 )
				{
					// Any negative index means the last clip, so -3 plays the same clip as -1.
					if ( index < 0 )
						index = owner.Model.PlayingPreset.Clips.Count - 1;

					owner.Model.PlayingPreset.SelectedClipIndex = index;

					owner.Model.Play( owner.Model.PlayingPreset.SelectedClip );
				} }
			internal void CopyClips( object sender, ShortcutEventArgs e )
			                                  {
				try
				{
					// Only the lowest bit of an int value sets the flag: 3 passes true, 2 passes
					// false, and a non-int passes false. Any exception from copying is swallowed.
					owner.CopyItems( e.Value is int && ( ( int )e.Value & 1 ) == 1 );
				}
				catch { } }
			/// <summary>
			/// An int value is a target position with special codes: -1 pastes at the start, -2 at
			/// the end (the clip count), -3 passes null, and other ints pass through unchanged. A
			/// non-int value also becomes null.
			/// </summary>
			internal void PasteClips( object sender, ShortcutEventArgs e )
			                                  {
				int? index = e.Value as int?;

				switch( e.Value as int? )
				{
					case -1 :  index = 0; break;
					// When there is no model or current preset, the large constant is used as the
					// end position in place of a clip count.
					case -2 :  index =  owner.Model != null && owner.Model.CurrentPreset != null ? owner.Model.CurrentPreset.Clips.Count : 10000000; break;
					case -3 :  index = null; break;
					default :  break;
				}

				owner.PasteItems( index ); }
			/// <summary>
			/// Fires one "share_add" shortcut per selected clip, carrying its path, in and out
			/// points, alias and comment.
			/// </summary>
			internal void ShareSelectedClips( object sender, ShortcutEventArgs e )
			                                  {
				if ( owner.Model == null || owner.Model.CurrentPreset == null )
					return;

				Components.UI.Shortcuts.Shortcuts session = Components.UI.Shortcuts.Shortcuts.GetShortcuts();
				SessionHandler.GetSessionHandler().GetSessionName();

				foreach ( ClipModel clip in owner.MyListBox.SelectedItems )
				{
					double clipOut = clip.ClipOut;
					// An out point of 0 is sent as -1, so a clip with no out point set does not
					// share as zero length.
					if ( clipOut == 0 )
						clipOut = -1;

					ShortcutEventArgs shortArg = new ShortcutEventArgs();
					shortArg.SetValue( "filename", clip.Path );
					shortArg.SetValue( "inpoint", clip.ClipIn );
					shortArg.SetValue( "outpoint", clipOut );
					shortArg.SetValue( "title", clip.Alias );
					shortArg.SetValue( "comment", clip.Comment );
					shortArg.SetValue( "asstill", false );
					// Image and wipe clips are shared as stills; every other type keeps asstill
					// false.
					if ( clip.Type == DirectoryProperties.ShortcutType.image || clip.Type == DirectoryProperties.ShortcutType.wipe )
						shortArg.SetValue( "asstill", true );

					session.TriggerShortcut( "share_add", shortArg, false );
				} }
			/// <summary>
			/// Requires an int "buffer_number" and a clip chosen by an int "playlist_index" or a
			/// string "clip_tag". When both are given and the tag matches, the tag wins:
			/// playlist_index 2 and a tag found at index 5 assigns clip 5.
			/// </summary>
			internal void AssignToFrameBuffer( object sender, ShortcutEventArgs e )
			                                  {
				if ( owner.Model == null || owner.Model.CurrentPreset == null )
					return;

				if ( e.GetValue( "buffer_number" ) != null && e.GetValue( "buffer_number" ).GetType() == typeof( int ) )
				{
					bool indexOrTagFound = false;
					int index = 0;

					if ( e.GetValue( "playlist_index" ) != null && e.GetValue( "playlist_index" ).GetType() == typeof( int ) )
					{
						index = ( int )e.GetValue( "playlist_index" );
						indexOrTagFound = true;
					}

					if ( e.GetValue( "clip_tag" ) != null && e.GetValue( "clip_tag" ).GetType() == typeof( string ) )
					{
						string tag = e.GetValue( "clip_tag" ) as string;

						for ( int indx = 0; indx < owner.Model.CurrentPreset.Clips.Count; indx++ )
						{
							// Only the first clip with the tag is used.
							if ( owner.Model.CurrentPreset.Clips[ indx ] != null && owner.Model.CurrentPreset.Clips[ indx ].Tag == tag )
							{
								index = indx;
								indexOrTagFound = true;
								break;
							}
						}
					}

					if ( !indexOrTagFound )
						return;

					int bufferIndex = ( int )e.GetValue( "buffer_number" );

					ClipModel clipModel = null;

					// An index outside the preset leaves clipModel null, and nothing is assigned.
					if ( index > -1 && index < owner.Model.CurrentPreset.Clips.Count )
						clipModel = owner.Model.CurrentPreset.Clips[ index ];

					// Only clips whose file exists are assigned; preset_index -1 goes with the
					// file name to the framebuffer shortcut.
					if ( clipModel != null && clipModel.FileExists )
					{
						ShortcutEventArgs shortcutEventArg = new ShortcutEventArgs();
						shortcutEventArg.SetValue( "index", bufferIndex );
						shortcutEventArg.SetValue( "preset_index", -1 );
						shortcutEventArg.SetValue( "filename", clipModel.Path );
						shortcutEventArg.SetValue( "select", true );

						Components.UI.Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut( "framebuffer_preset_assign", shortcutEventArg, false );
					}
				} }
			/// <summary>
			/// The autoplay setters change the playing preset. Convert.ToInt32 turns a null value
			/// into 0, and a value it cannot convert throws out of the handler.
			/// </summary>
			internal void SetAutoPlaySwitcherIndex( object sender, ShortcutEventArgs e )
			                                  {
				if ( owner.Model == null || owner.Model.PlayingPreset == null )
					return;

				owner.Model.PlayingPreset.AutoPlaySwitcherIndex = Convert.ToInt32( e.Value ); }
			internal void SetAutoPlayInTransitionType( object sender, ShortcutEventArgs e )
			                                  {
				if ( owner.Model == null || owner.Model.PlayingPreset == null )
					return;

				// The int is cast straight to the transition enum, so the value must be one of its
				// numeric members.
				owner.Model.PlayingPreset.AutoPlayInTransitionType = ( FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.Types.autoplay_transition_type_enum ) Convert.ToInt32( e.Value ); }
			internal void SetAutoPlayInTransitionIndex( object sender, ShortcutEventArgs e )
			                                  {
				if ( owner.Model == null || owner.Model.PlayingPreset == null )
					return;

				owner.Model.PlayingPreset.AutoPlayInSelectedTransitionIndex = Convert.ToInt32( e.Value ); }
			internal void SetAutoPlayOutTransitionType( object sender, ShortcutEventArgs e )
			                                  {
				if ( owner.Model == null || owner.Model.PlayingPreset == null )
					return;

				owner.Model.PlayingPreset.AutoPlayOutTransitionType = ( FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.Types.autoplay_transition_type_enum ) Convert.ToInt32( e.Value ); }
			internal void SetAutoPlayOutTransitionIndex( object sender, ShortcutEventArgs e )
			                                  {
				if ( owner.Model == null || owner.Model.PlayingPreset == null )
					return;

				owner.Model.PlayingPreset.AutoPlayOutSelectedTransitionIndex = Convert.ToInt32( e.Value ); }
			/// <summary>
			/// Chooses target clips in order: the first clip matching "clip_tag", else the clips at
			/// the '|'-separated indices in "clip_index", else the selected clip. With db true the
			/// "level" value goes through DBToRatio before it is stored.
			/// </summary>
			internal void ApplyAudioLevel( ShortcutEventArgs e, bool db )
			                                  {
				if ( owner.Model == null || owner.Model.CurrentPreset == null )
					return;
				List<ClipModel> clips = new List<ClipModel>();

				if ( e.HasValue( "clip_tag" ) )
				{
					// The tag check wins even when no clip matches; clip_index is then ignored and
					// the selected clip is used.
					ClipModel taggedClip = owner.Model.CurrentPreset.Clips.FirstOrDefault( x => x.Tag == e.GetValue( "clip_tag" ).ToString() );
					if ( taggedClip != null )
						clips.Add( taggedClip );
				}
				else if ( e.HasValue( "clip_index" ) )
				{
					// clip_index is read with "as string", so an int value gives null, no clips
					// are chosen, and the fallback applies.
					string clipIndex = e.GetValue( "clip_index" ) as string;
					if ( !string.IsNullOrEmpty( clipIndex ) )
					{
						List<string> list = new List<string>();

						if ( clipIndex.Contains( '|' ) )
						{
							list = clipIndex.Split( '|' ).ToList();
						}
						else
						{
							list.Add( clipIndex );
						}

						foreach ( string idx in list )
						{
							int index = -1;

							if ( int.TryParse( idx, out index ) && index >= 0 && index < owner.Model.CurrentPreset.Clips.Count )
								clips.Add( owner.Model.CurrentPreset.Clips[ index ] );
						}
					}
				}

				// This fallback also covers index lists where every entry is out of range or
				// unparsable, e.g. "7|x" on a 3-clip preset.
				if ( clips.Count == 0 && owner.Model.CurrentPreset.SelectedClip != null )
					clips.Add( owner.Model.CurrentPreset.SelectedClip );

				foreach ( ClipModel clip in clips )
					clip.AudioLevel = db ? AudioUtilities.DBToRatio( FixedConvert.ToDouble( e.GetValue("level") ) ) : FixedConvert.ToDouble( e.GetValue("level") ); }
			internal void SetAudioLevelDb( object sender, ShortcutEventArgs e )
			                                  {    SetAudioLevel(                   e, true ); }
			/// <summary>
			/// Returns when the args carry an "index" value, so only a plain value selects a
			/// preset. -1 means the last preset; other values outside the range leave the selection
			/// unchanged.
			/// </summary>
			internal void SelectPreset( object sender, ShortcutEventArgs e )
			                                  {
				if (owner.Model == null) return;
				if (e.HasValue("index")) return;
				int id = Convert.ToInt32(e.Value);
				if (id == -1) id = owner.Model.Presets.Count - 1;

				if (id >= 0 && id < owner.Model.Presets.Count)
				{
					owner.Model.SelectedPresetIndex = id;
				} }
			/// <summary>
			/// time must be a boxed DateTime, or the cast throws. The preset counts as ready once
			/// it is not loading, its clip info is loaded, and at least 80 ms have passed since
			/// time.
			/// </summary>
			internal bool IsPresetReady( object time )
			                                  { return !owner.Model.CurrentPreset.Loading && owner.Model.CurrentPreset.ClipsInfoLoaded && ( DateTime.Now - ( DateTime )time ).TotalMilliseconds >= 80; }
			/// <summary>
			/// A null value flips the flag; any other value goes through Convert.ToBoolean, so
			/// "true" or 1 enables it. ToggleAutoPlay and ToggleLoop follow the same pattern.
			/// </summary>
			internal void ToggleSingleClip( object sender, ShortcutEventArgs e )
			                                  {
				if ( owner.Model == null || owner.Model.CurrentPreset == null )
					return;

				bool value = owner.Model.CurrentPreset.SingleClipEnabled;

				if (e.Value == null)
				{
					value = !value;
				}
				else
				{
					value = Convert.ToBoolean(e.Value);
				}

				owner.Model.CurrentPreset.SingleClipEnabled = value; }
			/// <summary>
			/// Works on the inverse of SingleClipEnabled. With single clip on and a null value:
			/// value starts false, flips to true, and single clip ends off. A value of true means
			/// multiple clips, so it turns single clip off.
			/// </summary>
			internal void ToggleMultipleClips( object sender, ShortcutEventArgs e )
			                                  {
				if ( owner.Model == null || owner.Model.CurrentPreset == null )
					return;

				bool value = !owner.Model.CurrentPreset.SingleClipEnabled;

				if ( e.Value == null )
				{
					value = !value;
				}
				else
				{
					value = Convert.ToBoolean( e.Value );
				}

				owner.Model.CurrentPreset.SingleClipEnabled = !value; }
			internal void ToggleAutoPlay( object sender, ShortcutEventArgs e )
			                                  {
				if ( owner.Model == null || owner.Model.CurrentPreset == null )
					return;

				bool value = owner.Model.CurrentPreset.AutoPlayEnabled;

				if (e.Value == null)
				{
					value = !value;
				}
				else
				{
					value = Convert.ToBoolean(e.Value);
				}

				owner.Model.CurrentPreset.AutoPlayEnabled = value; }
			internal void ToggleLoop( object sender, ShortcutEventArgs e )
			                                  {
				if ( owner.Model == null || owner.Model.CurrentPreset == null )
					return;

				bool value = owner.Model.CurrentPreset.LoopEnabled;

				if (e.Value == null)
				{
					value = !value;
				}
				else
				{
					value = Convert.ToBoolean(e.Value);
				}

				owner.Model.CurrentPreset.LoopEnabled = value; }

			/// <summary>
			/// The preset index comes from the value; an out-of-range index or clipboard failure
			/// throws and is swallowed.
			/// </summary>
			internal void CopyPreset( object sender, ShortcutEventArgs e )
			                                  {
				if (owner.Model == null) return;
				try
				{
					int index = Convert.ToInt32(e.Value);
					Clipboard.SetDataObject(owner.CreatePresetObjectData(owner.Model.Presets[index]));
				}
				catch
				{
				}
			}
			/// <summary>
			/// Pastes clipboard preset data into the preset at the value's index. The wrap panel is
			/// held only when that preset is the one on screen, so it does not lay out while clips
			/// change.
			/// </summary>
			internal void PastePreset( object sender, ShortcutEventArgs e )
			                                  {
				if (owner.Model == null) return;
				try
				{
					int index = Convert.ToInt32(e.Value);
					if (Clipboard.ContainsData("ZennoNia.TriCaster.Preset"))
					{
						//Grab the Preset Data
						var dataObject = Clipboard.GetData("ZennoNia.TriCaster.Preset") as PresetDataObject;
						if (dataObject != null)
						{
							DDRItemsPanel wrapPanel = null;
							if (index == owner.Model.SelectedPresetIndex)
							{
								wrapPanel = owner.GetWrapPanel();
							}

							if (wrapPanel != null)
							{
								wrapPanel.HoldOn = true;
							}
							// The callback is marshalled to the UI thread before it touches
							// display indices or the panel, since SetToPreset may call it from
							// another thread.
							dataObject.SetToPreset(owner.Model, owner.Model.Presets[index], delegate
							{
								NetUtilities.InvokeIfNecessary((Action)(() =>
								{
									owner.Model.Presets[index].UpdateDisplayIndices();

									if (wrapPanel != null)
									{
										// Releasing the hold before Arrange lets the panel lay out
										// the pasted clips in one pass, then the thumbnail is
										// rebuilt from the new contents.
										wrapPanel.HoldOn = false;
										wrapPanel.Arrange();
										owner.GenerateThumbnailForPreset(owner.Preset_Dock.SelectedPreset);
									}
								}));
							});
						}
					}
				}
				catch
				{
				}
			}
			/// <summary>
			/// "playlists" is a comma list of preset indices, and item indices come from "index"
			/// joined with "indices": index 2 and indices "0,5" give "2,0,5". A bad playlist entry
			/// makes int.Parse throw, and the catch ends the whole removal without change.
			/// </summary>
			internal void RemoveClips( object sender, ShortcutEventArgs e )
			                                  {
				if (owner.Model == null) return;
				try
				{
					int[] presetIndices = e.HasValue("playlists") ? ((string)e.GetValue("playlists")).Split(new []{ ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x)).ToArray() : new int[] { };
					// When "index" is missing the joined string starts with a comma, which
					// RemoveEmptyEntries drops.
					string[] itemIndices = ((e.HasValue("index") ? e.GetValue("index").ToString() : string.Empty) + (e.HasValue("indices") ? "," + e.GetValue("indices") : string.Empty)).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

					//If current is passed in then insure that the current Playlist is also getting modified
					if (e.HasValue("current") && e.GetValue("current") is bool && owner.Model.Presets.IndexOf(owner.Model.CurrentPreset) >= 0 && (bool)e.GetValue("current") && !presetIndices.Contains(owner.Model.Presets.IndexOf(owner.Model.CurrentPreset)))
					{
						// Union adds the current preset's index only once, even if it already
						// appears in the list.
						presetIndices = presetIndices.Union(new int[] {owner.Model.Presets.IndexOf(owner.Model.CurrentPreset)}).ToArray();
					}

					foreach (int presetIndex in presetIndices)
					{
						List<ClipModel> clips = new List<ClipModel>();

						if (presetIndex >= 0 && presetIndex < owner.Model.Presets.Count)
						{
							PresetModel preset = owner.Model.Presets[presetIndex];

							foreach (string itemIndex in itemIndices)
							{
								int index;
								if (int.TryParse(itemIndex, out index))
								{
									// Any negative item index means the last clip of that preset.
									if (index < 0)
									{
										index = preset.Clips.Count - 1;
									}

									if (index >= 0 && index < preset.Clips.Count)
									{
										clips.Add(preset.Clips[index]);
									}
								}
							}

							//The current Playlist is always referred to as the lock for UI lock
							if (preset == owner.Model.CurrentPreset)
							{
								// The current preset goes through owner.RemoveItems so the shown
								// list is updated along with the model.
								owner.RemoveItems(clips.ToArray());
							}
							else
							{
								foreach (ClipModel clip in clips)
								{
									// The position is looked up again for each clip because every
									// RemoveClip shifts later clips down; reusing the parsed
									// indices would remove the wrong clips.
									int currentIndex = preset.Clips.IndexOf(clip);

									if (currentIndex >= 0)
									{
										preset.RemoveClip(currentIndex);
									}
								}
							}
						}
					}
				}
				catch
				{
				} }
			/// <summary>
			/// ToArray copies the selection, so later changes to the list box do not change what
			/// RemoveCachedClips removes.
			/// </summary>
			internal void CacheSelectedClips( object sender, ShortcutEventArgs e )
			                                  {    owner._cachedItems = owner.MyListBox.SelectedItems.Cast<ClipModel>().ToArray(); }
			internal void RemoveCachedClips( object sender, ShortcutEventArgs e )
			                                  {    owner.RemoveCurrentlyCachedClips(); }
			/// <summary>
			/// Adds one fade after each selected clip that is not itself a transition; the lambda
			/// maps item i to the position just after it, e.g. a clip at index 3 gets a fade at 4.
			/// </summary>
			internal void AddFadeTransitions( object sender, ShortcutEventArgs e )
			                                  {
				if ( owner.Model == null || owner.Model.CurrentPreset == null || owner.SelectedItems == null )
					return;

				ClipModel[] items = owner.SelectedItems.Where(clip => !clip.IsTransition ).ToArray();

				if (items.Length == 0)
					return;

				owner.AddTransitions(i => owner.Model.CurrentPreset.Clips.IndexOf(items[i]) + 1, items.Length, false, "fade"); }
			/// <summary>
			/// The value is read as a double; a conversion failure or any error from the owner is
			/// swallowed.
			/// </summary>
			internal void SetClipsSpeed( object sender, ShortcutEventArgs e )
			                                  {
				try
				{
					owner.SetClipsSpeed(FixedConvert.ToDouble(e.Value));
				}
				catch { } }
			/// <summary>
			/// The value is a file path matched to the current preset's clips without regard to
			/// case; only the first match is queued for transcoding.
			/// </summary>
			internal void TranscodeClip( object sender, ShortcutEventArgs e )
			                                  {
				if ( owner.Model == null || owner.Model.CurrentPreset == null || owner.SelectedItems == null )
					return;

				string path = e.Value as string;
				if ( string.IsNullOrEmpty( path ) )
					return;

				ClipModel clip = owner.Model.CurrentPreset.Clips.FirstOrDefault( x => string.Compare( x.Path, path, true ) == 0 );
				if ( clip != null )
					Transcoder.Instance.Add( clip );
			}
		}
		#endregion

		#region Nested type: ClipTagOrPathMatch

		/// <summary>
		/// Holds a tag or a path for use as a predicate in clip searches. A path matches a clip if
		/// it equals either the clip's original path or its current path.
		/// </summary>
		private sealed class ClipTagOrPathMatch
		{
			public string tag;
			public string path;

			public ClipTagOrPathMatch() { }

			internal bool MatchesTag( ClipModel x )
			                         { return x.Tag == tag; }

			internal bool MatchesPath( ClipModel x )
			                         { return IoPathUtilities.ComparePaths( x.OriginalPath, path ) == 0 || IoPathUtilities.ComparePaths( x.Path, path ) == 0; }
		}
		#endregion

		#region Nested type: ClipPathMatch

		/// <summary>
		/// Path-only form of the match above, using the same two-path comparison through
		/// IoPathUtilities.
		/// </summary>
		private sealed class ClipPathMatch
		{
			public string path;

			public ClipPathMatch() { }

			internal bool MatchesPath( ClipModel x )
			                         { return IoPathUtilities.ComparePaths( x.OriginalPath, path ) == 0 || IoPathUtilities.ComparePaths( x.Path, path ) == 0; }
		}
		#endregion

		#region Nested type: AddFilesWorker

		/// <summary>
		/// Holds the inputs for one add-files job: the files, the insert position (null lets
		/// AddFilesInternal decide), the transition flag, a loaded callback and whether to report
		/// the add to the macro system.
		/// </summary>
		private sealed class AddFilesWorker
		{
			public string[] files;
			public DDR owner;
			public int? index;
			public bool autoClipForTransitions;
			public Action loaded;
			public bool spoofShortcut;

			public AddFilesWorker() { }

			/// <summary>
			/// Converts each file into the current preset. The wait-dialog callback is made once
			/// and cached; once a dialog has been started, null is passed for the remaining files.
			/// When a dialog was started, the loop polls every 20 ms until the UI thread has built
			/// it, so Complete can close it, then hands the results to Complete on the UI thread.
			/// </summary>
			internal void Run()
			                { ConversionProgress progress = new ConversionProgress();
				progress.worker = this;
				progress.dialogCreated = false;
				progress.waitDialog = null;
				progress.convertedFiles = new List<DDRModel.ConvertStruct>();

				foreach (string file in files)
				{
					progress.convertedFiles.AddRange(owner.Model.ConvertPath(owner.Model.CurrentPreset, file, (!progress.dialogCreated ? progress.showWaitDialog ?? (progress.showWaitDialog = progress.ShowWaitDialog) : null)));
				}

				if (progress.dialogCreated)
				{
					while (progress.waitDialog == null)
						Thread.Sleep(20);
				}

				NetUtilities.InvokeIfNecessary((Action)progress.Complete); }
		}
		#endregion

		#region Nested type: ConversionProgress

		/// <summary>
		/// Shared between the worker and the UI thread: dialogCreated is set when the dialog is
		/// requested, and waitDialog is set later on the UI thread once it exists.
		/// </summary>
		private sealed class ConversionProgress
		{
			public bool dialogCreated;
			public WaitDialogModel waitDialog;
			public List<DDRModel.ConvertStruct> convertedFiles;
			public AddFilesWorker worker;
			public Action showWaitDialog;

			public ConversionProgress() { }

			/// <summary>
			/// dialogCreated is set at once, before the dialog exists, so the worker stops passing
			/// the callback and knows to wait for waitDialog.
			/// </summary>
			internal void ShowWaitDialog()
			               { dialogCreated = true;

				// A single file shows its name; several files show the fixed "multiple files" text
				// in the title.
				string inputFileName = worker.files.Length > 1 ? "multiple files" : Path.GetFileName(worker.files[0]);
				NetUtilities.BeginInvokeIfNecessary((Action)(() => {
				                                    	string text = string.Format(LocalizedString.GetStringResource("ConvertingToTitle"), inputFileName);
					waitDialog = new WaitDialogModel(text, LocalizedString.GetStringResource("PleaseWaitEllipsis"));
					// The wait cursor set here is cleared in Complete.
					Mouse.OverrideCursor = Cursors.Wait;
					DialogModel.OpenDialog(waitDialog, Application.Current.MainWindow);
				})); }

			/// <summary>
			/// Closes the dialog if one was opened, then adds the converted files. If
			/// AddFilesInternal returns false, the preset's Loading flag is cleared here so the
			/// preset is not left loading.
			/// </summary>
			internal void Complete()
			               { if (waitDialog != null)
				{
					Mouse.OverrideCursor = null;
					waitDialog.Ok();
				}

				if (!worker.owner.AddFilesInternal(worker.index, worker.autoClipForTransitions, convertedFiles.ToArray(), false, worker.loaded))
				{
					worker.owner.Model.CurrentPreset.Loading = false;
				}

				if (worker.spoofShortcut)
				{
					// The original file list, not the converted paths, is sent to the macro.
					worker.owner.SendAddClipsToMacro(worker.files.ToArray()); }}
		}
		#endregion

		#region Nested type: FilesLoadedState

		private sealed partial class FilesLoadedState
		{
			/// <summary>
			/// Number of files expected to load, the DDR they load into, and the callback for when
			/// loading ends.
			/// </summary>
			public int filesCount;
			public DDR owner;
			public Action callback;

			public FilesLoadedState() { }
		}
		#endregion
		#endregion
	}
}
