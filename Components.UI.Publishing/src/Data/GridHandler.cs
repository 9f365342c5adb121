/*
 * Keeps five grid column widths in static fields, so every GridHandler instance reads and writes
 * the same values. Each instance adds itself to a static registry when it is constructed. A width
 * setter stores the new value and then raises PropertyChanged on every registered instance, so all
 * bound elements resize together. CleanupInstance takes an instance out of the registry, and
 * AddInstance puts it back without listing it twice.
 */
using Framework.Publishing;
using Framework.UI;
using System;
using System.Collections.Generic;

namespace Components.UI.Publishing.Data
{
	/// <summary>
	/// Any UI element that needs to auto adjust with other UI Elements can simply adopt an instance of this object
	///		and bind to the class variables and the variables will handle updating everyone.
	/// </summary>
	public sealed class GridHandler : BaseNotifier
	{
		private static double _TitleCellWidth = 175.0;
		private static double _CommentCellWidth = 300.0;
		private static double _DurationCellWidth = 84.0;
		private static double _PresetCellWidth = 125.0;
		private static double _ShouldQueueCellWidth = 64.0;

		/// <summary>
		/// The registry holds a strong reference to each handler, so a handler stays reachable and
		/// keeps receiving notifications until CleanupInstance removes it.
		/// </summary>
		private static List<GridHandler> _GridHandlerCollection = new List<GridHandler>();

		#region Properties
		public double TitleCellWidth
		{
			get
			{
				double value = 0.0;
				lock ( this.SyncContext )
				{
					value = _TitleCellWidth;
				}
				return value;
			}
			set
			{
				// The old value is read before the write so the change test below can compare
				// against it. For example, setting 175 when the width is already 175 raises
				// nothing unless ForceNotifications is true.
				double oldValue = this.TitleCellWidth;
				lock ( this.SyncContext )
				{
					_TitleCellWidth = value;
				}

				if ( this.ForceNotifications || this.TitleCellWidth != oldValue )
				{
					this.TriggerPropertyChangedNotification( "TitleCellWidth" );
				}
			}
		}

		public double CommentCellWidth
		{
			get
			{
				double value = 0.0;
				lock ( this.SyncContext )
				{
					value = _CommentCellWidth;
				}
				return value;
			}
			set
			{
				double oldValue = this.CommentCellWidth;
				lock ( this.SyncContext )
				{
					_CommentCellWidth = value;
				}

				if ( this.ForceNotifications || this.CommentCellWidth != oldValue )
				{
					this.TriggerPropertyChangedNotification( "CommentCellWidth" );
				}
			}
		}

		public double DurationCellWidth
		{
			get
			{
				double value = 0.0;
				lock ( this.SyncContext )
				{
					value = _DurationCellWidth;
				}
				return value;
			}
			set
			{
				double oldValue = this.DurationCellWidth;
				lock ( this.SyncContext )
				{
					_DurationCellWidth = value;
				}

				if ( this.ForceNotifications || this.DurationCellWidth != oldValue )
				{
					this.TriggerPropertyChangedNotification( "DurationCellWidth" );
				}
			}
		}

		public double PresetCellWidth
		{
			get
			{
				double value = 0.0;
				lock ( this.SyncContext )
				{
					value = _PresetCellWidth;
				}
				return value;
			}
			set
			{
				double oldValue = this.PresetCellWidth;
				lock ( this.SyncContext )
				{
					_PresetCellWidth = value;
				}

				if ( this.ForceNotifications || this.PresetCellWidth != oldValue )
				{
					this.TriggerPropertyChangedNotification( "PresetCellWidth" );
				}
			}
		}

		public double ShouldQueueCellWidth
		{
			get
			{
				double value = 0.0;
				lock ( this.SyncContext )
				{
					value = _ShouldQueueCellWidth;
				}
				return value;
			}
			set
			{
				double oldValue = this.ShouldQueueCellWidth;
				lock ( this.SyncContext )
				{
					_ShouldQueueCellWidth = value;
				}

				// Like the other widths, this one notifies every registered handler.
				if ( this.ForceNotifications || oldValue != this.ShouldQueueCellWidth )
				{
					this.TriggerPropertyChangedNotification( "ShouldQueueCellWidth" );
				}
			}
		}
		#endregion

		#region Constructors
		public GridHandler()
		{
			_GridHandlerCollection.Add( this );
		}

		public void AddInstance()
		{
			// The Contains check keeps a handler from being listed twice, which would make it
			// raise each change notification twice.
			if ( !_GridHandlerCollection.Contains( this ) )
			{
				_GridHandlerCollection.Add( this );
			}
		}

		public void CleanupInstance()
		{
			_GridHandlerCollection.Remove( this );
		}
		#endregion

		#region Functionality
		private void TriggerPropertyChangedNotification( String propertyName )
		{
			// The event is raised on each registered handler, including the one whose setter ran,
			// using the property name so that bindings on that column refresh.
			foreach ( GridHandler gridHandler in _GridHandlerCollection )
			{
				gridHandler.NotifyPropertyChanged( propertyName );
			}
		}
		#endregion
	}
}
