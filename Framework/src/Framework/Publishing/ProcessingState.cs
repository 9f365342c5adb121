using System;

namespace Framework.Publishing {
    /// <summary>
    /// State of a queued item. Each state is its own bit, so HasAny can test a set of states; the
    /// publishing window's names (Completed, Error) are the same states as Complete and Failed.
    /// </summary>
    [Flags]
    public enum ProcessingState {
        Waiting = 1,
        Configured = 2,
        Complete = 4,
        Failed = 8,
        Idle = 16,
        Loaded = 32,
        IsDirty = 64,
        Canceled = 128,
        Completed = Complete,
        Error = Failed
    }

    /// <summary>
    /// What an account or site takes. Both is the two bits together.
    /// </summary>
    [Flags]
    public enum MediaType {
        Clip = 1,
        Still = 2,
        Clips = Clip,
        Stills = Still,
        Both = Clip | Still
    }

    /// <summary>
    /// Error code a helper program reports ("Error: 0000002a" is 0x2a); None is no error.
    /// </summary>
    public enum ErrorCode : uint {
        None = 0
    }

    public static class ErrorCodes {
        public static string FormatErrorMessage(ErrorCode code) {
            return code == ErrorCode.None ? string.Empty : string.Format("Error: {0:x8}", (uint)code);
        }
    }
}
