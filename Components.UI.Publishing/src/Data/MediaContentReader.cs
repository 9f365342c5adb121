/*
 * Opens a media file through a reader type loaded by reflection from a DLL next to the running
 * assembly, and turns the reader's callbacks into blocking calls. The constructor waits until the
 * reader's initialization callback has filled in duration, frame rate, clip and error state.
 * SetThumbnail and UpdateCurrentFrame each start a read and wait until the matching image callback
 * builds a frozen Bgra32 bitmap. ReleaseResources detaches the callbacks and disposes the reader,
 * after which the read methods return at once.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Processing.FileReader.Main.CLR;
using Processing.FileReader.Main.CLR.Base;

namespace Components.UI.Publishing.Data
{
	public sealed class MediaContentReader
	{
		public const String FileReaderDllName = "Processing.FileReader.Main.CLR.x64.dll";

		private BaseReader FileReader;
		/// <summary>
		/// Each of these three events pairs one request with its callback: the caller resets the
		/// event and waits on it, and the handler sets it.
		/// </summary>
		private AutoResetEvent InitializedResetEvent;
		private AutoResetEvent ThumbnailResetEvent;
		private AutoResetEvent CurrentImageResetEvent;

		public Double Duration { get; set; }
		public Double Framerate { get; set; }
		public Boolean IsClip { get; set; }
		public Boolean HasError { get; set; }
		public String ErrorMessage { get; set; }

		public ImageSource ThumbnailSource { get; set; }
		public ImageSource CurrentFrameSource { get; set; }
		public Boolean IsReadingFrame { get; private set; }
		/// <summary>Frame size of the last thumbnail or frame read.</summary>
		public int Width { get; private set; }
		public int Height { get; private set; }

		#region Properties
		private Boolean IsRenderingComplete
		{
			get
			{
				Boolean value = false;
				lock ( SyncObject )
				{
					value = _IsRenderingComplete;
				}
				return value;
			}
			set
			{
				lock ( SyncObject )
				{
					_IsRenderingComplete = value;
				}
			}
		}
		#endregion

		#region Global Datum
		private Object SyncObject = new Object();
		#endregion

		#region Sync Datum
		private Boolean _IsRenderingComplete = false;
		#endregion

		#region Constructor
		public MediaContentReader( String fileLocation )
		{
			this.InitializedResetEvent = new AutoResetEvent( false );
			this.ThumbnailResetEvent = new AutoResetEvent( true );
			this.CurrentImageResetEvent = new AutoResetEvent( false );

			try
			{
				// A missing or empty path sets HasError and an error message instead of throwing;
				// any exception in this block is handled the same way.
				if ( !String.IsNullOrEmpty( fileLocation ) && File.Exists( Path.GetFullPath( fileLocation ) ) )
				{
					this.InitializedResetEvent.Reset();

					Type readerType = null;
					try
					{
						Assembly readerAssembly = Assembly.LoadFrom( Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location ) + "\\" + FileReaderDllName );
						// GetType is called with throwOnError false and ignoreCase true, so a
						// missing type gives null; FileReader then stays null, and every later
						// read returns early.
						readerType = readerAssembly.GetType( "Processing.FileReader.Main.CLR.Reader", false, true );
					}
					catch
					{
						readerType = null;
					}

					if ( readerType != null )
					{
						// The private handler is found by name and parameter types and wrapped as
						// an EventHandler, which the reader's constructor receives along with the
						// file path.
						var delegateInfo = this.GetType().GetMethod( "OnReaderInitializationComplete", BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[2] { typeof( Object ), typeof( EventArgs ) }, null );
						Delegate del = Delegate.CreateDelegate( typeof( EventHandler ), this, delegateInfo );
						this.FileReader = (BaseReader)Activator.CreateInstance( readerType, new Object[2]
						{
							fileLocation,
							del
						} );

						// This waits with no timeout: a reader that never raises its
						// initialization callback blocks the constructor forever.
						this.InitializedResetEvent.WaitOne();
					}
				}
				else
				{
					this.HasError = true;
					this.ErrorMessage = "Unable to find file @ " + fileLocation;
				}
			}
			catch
			{
				this.HasError = true;
				this.ErrorMessage = "Unable to find file @ " + fileLocation;
			}
		}
		#endregion

		#region Public Functionality
		public void SetThumbnail( Double framePosition )
		{
			if ( FileReader is null || FileReader.Error() )
			{
				return;
			}

			// Resetting first matters because this event starts signaled; without the reset, the
			// wait below would return before the thumbnail is built.
			this.ThumbnailResetEvent.Reset();
			this.FileReader.UpdateThumb( framePosition );
			this.ThumbnailResetEvent.WaitOne();
		}

		public void UpdateCurrentFrame( float framePosition )
		{
			if ( this.FileReader is null || this.FileReader.Error() )
			{
				return;
			}

			// IsReadingFrame stays true for the whole wait, until OnCurrentImageUpdated signals
			// that the frame is ready.
			this.IsReadingFrame = true;

			this.CurrentImageResetEvent.Reset();
			this.FileReader.ReadFrame( (Double)framePosition );
			this.CurrentImageResetEvent.WaitOne();
			this.IsReadingFrame = false;
		}

		public void ReleaseResources()
		{
			if ( this.FileReader is not null )
			{
				this.FileReader.Flush();
				this.FileReader.OnInitialized -= this.OnReaderInitializationComplete;
				this.FileReader.OnImageUpdated -= this.OnCurrentImageUpdated;
				this.FileReader.OnThumbnailUpdated -= this.OnThumbnailUpdated;

				this.FileReader.Dispose();
				// Clearing the field makes later SetThumbnail and UpdateCurrentFrame calls take
				// their early return.
				this.FileReader = null;
			}
		}
		#endregion

		#region Event Handling
		private void OnReaderInitializationComplete( Object sender, EventArgs args )
		{
			if ( sender != null && sender is BaseReader )
			{
				BaseReader reader = (BaseReader)sender;
				if ( reader is not null )
				{
					this.Duration = reader.Duration();
					this.ErrorMessage = reader.Error() ? "Error reading file" : String.Empty;
					// Frame rate is a numerator divided by a denominator; for example, 30000 over
					// 1001 gives about 29.97.
					this.Framerate = (Double)reader.FrameRate_N() / (Double)reader.FrameRate_D();
					this.HasError = reader.Error();
					this.IsClip = !reader.IsStill();

					// The image callbacks are attached only if the constructor has already stored
					// the reader in FileReader by the time this handler runs.
					if ( this.FileReader is not null )
					{
						this.FileReader.OnThumbnailUpdated += this.OnThumbnailUpdated;
						this.FileReader.OnImageUpdated += this.OnCurrentImageUpdated;
					}
				}

				// Set runs only for a BaseReader sender, and it is what releases the constructor's
				// wait.
				this.InitializedResetEvent.Set();
			}
		}

		private void OnThumbnailUpdated( Object sender, BitmapUpdatedEventArgs args )
		{
			double width = 96.0, height = 96.0;
			int frameWidth = args.Xres;
			int frameHeight = args.Yres;
			IntPtr imageData = args.ImageData;
			int imageStride = args.Stride;
			// Buffer size is stride times rows; a 1920-pixel Bgra32 row of 7680 bytes over 1080
			// rows gives 8,294,400 bytes.
			int imageSize = imageStride * frameHeight;
			this.Width = frameWidth;
			this.Height = frameHeight;

			this.ThumbnailSource = BitmapSource.Create( frameWidth, frameHeight, width, height, PixelFormats.Bgra32, BitmapPalettes.WebPaletteTransparent, imageData, imageSize, imageStride );
			// Freezing makes the bitmap read-only, so it can be used from a thread other than the
			// one that ran this callback.
			this.ThumbnailSource.Freeze();
			this.ThumbnailResetEvent.Set();
		}

		private void OnCurrentImageUpdated( Object sender, BitmapUpdatedEventArgs args )
		{
			double width = 96.0, height = 96.0;
			int frameWidth = args.Xres;
			int frameHeight = args.Yres;
			IntPtr imageData = args.ImageData;
			int imageStride = args.Stride;
			int imageSize = imageStride * frameHeight;
			this.Width = frameWidth;
			this.Height = frameHeight;
			
			this.CurrentFrameSource = BitmapSource.Create( frameWidth, frameHeight, width, height, PixelFormats.Bgra32, BitmapPalettes.WebPaletteTransparent, imageData, imageSize, imageStride );
			this.CurrentFrameSource.Freeze();
			this.CurrentImageResetEvent.Set();
		}
		#endregion
	}
}
