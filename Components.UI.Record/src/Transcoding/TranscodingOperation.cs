using System;

using System.IO;

using System.Threading;
using System.Threading.Tasks;


using Components.UI.Controls;


namespace Components.UI.Record.Transcoding
{
    public sealed class PresetConfiguration : DynamicBindableObject
    {
        public event EventHandler OnSelectionChanged;

        public string Name
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        public Guid ID
        {
            get { return GetPropertyValue<Guid>(); }
            set { SetPropertyValue(value); }
        }

        public string CommandLine
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public string FileName
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public string ExportLocation
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public string FileRecording
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        public bool IsSelected
        {
            get
            {
                return GetPropertyValue<bool>();
            }
            set
            {
                // The old value is read before the store so the event fires only on a real change.
                // Setting the same value raises nothing.
                bool oldValue = IsSelected;

                SetPropertyValue(value);

                if (oldValue != value)
                {
                    OnSelectionChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }

    public sealed class TranscodeOperation : DynamicBindableObject
    {
        public event EventHandler OnProgressChanged;

        public event EventHandler OnStateChanged;

        private double mProgress;
        private ManualResetEvent mCancelMutex;
        private TranscodingState mState;

        private PresetConfiguration mConfiguration;



        //Used to handle changes in active state
        public bool IsActive
        {
            get { return GetPropertyValue<bool>(); }
            private set { SetPropertyValue(value); }
        }

        //Handles changes in the processing state
        public TranscodingState State
        {
            get { return GetPropertyValue<TranscodingState>(); }
            private set
            {
                // The previous state is kept in mState before the store so that OnStateChanged
                // fires only when the state actually differs.
                mState = State;
                SetPropertyValue(value);

                if (mState != State)
                {
                    OnStateChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        //Handles the progress changes
        public double Progress
        {
            get { return GetPropertyValue<double>(); }
            private set
            {
                // Without this saved copy, the comparison would always see the new value and never
                // raise OnProgressChanged.
                mProgress = Progress; //Save the old value
                SetPropertyValue(value); //Store the new value
                if (mProgress != Progress) //Call the progress changed
                {
                    OnProgressChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        //Handles constructing the class
        private TranscodeOperation(PresetConfiguration configuration)
        {
            // The setters run here too, so OnStateChanged and OnProgressChanged handlers would
            // fire during construction if any were attached; none can be attached yet.
            IsActive = false; //The transcoder is not active
            State = TranscodingState.Waiting; //The state is waiting
            Progress = 0; //The progress is at a point of 0.
            mCancelMutex = new ManualResetEvent(false); //Set when the processing ends; Cancel waits for it
            mConfiguration = configuration; //The transcode configuration
        }



        //Handles canceling the task
        public void Cancel()
        {
            // Cancel does nothing unless BeginOperation passed its checks and set IsActive.
            if (IsActive) //If this is the active transcoder, wait for the processing to complete
            {
                // This blocks the calling thread until the mutex can be acquired. CancelAsync
                // exists to keep that wait off the caller's thread.
                mCancelMutex.WaitOne(); //Returns when the processing ends
                mCancelMutex.Close(); //The operation is complete and no longer needed
                mCancelMutex.Dispose(); //Cleanup the resources
            }
        }

        //Handles canceling asnychronously
        public Task CancelAsync()
        {
            return Task.Run(()=>Cancel());
        }

        //Handles beginning the operation on the operation to convert
        private void BeginOperation()
        {
            // All of FileRecording, FileName and ExportLocation must be non-empty, and the folder
            // must exist or be creatable. Otherwise the operation stays Waiting and inactive.
            if (mConfiguration != null)
            {
                if (!String.IsNullOrEmpty(mConfiguration.FileRecording) &&
                    !String.IsNullOrEmpty(mConfiguration.FileName) &&
                    !String.IsNullOrEmpty(mConfiguration.ExportLocation) &&
                    CheckOrCreateDirectory(mConfiguration.ExportLocation))
                {
                    IsActive = true;
                    // The file name is joined to the export folder and made absolute. For example,
                    // "out" and "a.mp4" give a full path under the current directory.
                    string filePath = Path.GetFullPath(Path.Combine(mConfiguration.ExportLocation, mConfiguration.FileName));
                    Progress = 0;
                    State = TranscodingState.Processing;

                    // The work runs on the thread pool and Start returns at once without awaiting
                    // it.
                    Task.Run(() => 
                    {
                        StartOperation(filePath); //Start the transcoding.
                    }
                    ).ConfigureAwait(false);
                }
            }

        }

        private void StartOperation(string transcodeLocation)
        {
            mCancelMutex.Set();
        }

        /// <summary>
        /// The check always uses the configured ExportLocation, whatever argument is passed in.
        /// </summary>
        private bool CheckOrCreateDirectory(string directoryLocation)
        {
            bool result = false;
            try
            {
                if (!Directory.Exists(mConfiguration.ExportLocation))
                {
                    Directory.CreateDirectory(mConfiguration.ExportLocation);
                }
                result = true;
            }
            catch { }
            return result;
        }


        /// <summary>
        /// This is the only way to create an operation. It begins processing immediately if the
        /// configuration is valid.
        /// </summary>
        public static TranscodeOperation Start(PresetConfiguration configuration)
        {
            //Construct the start.
            var result = new TranscodeOperation(configuration);

            //Begin the transcoding task.
            result.BeginOperation();

            //Return the local result
            return result;
        }
    }
}
