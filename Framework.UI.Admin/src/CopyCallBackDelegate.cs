/*
 * Declares a callback signature that receives file-copy progress as total and per-stream byte
 * counts, plus the result codes such a callback returns to continue, cancel, stop or quiet the
 * copy.
 */
namespace Framework.UI.Admin
{
    delegate CopyProgressResult CopyCallBackDelegate(
        ulong TotalFileSize,
        ulong BytesTransfered,
        ulong StreamSize,
        ulong StreamBytesTransfered,
        uint DwStreamNumber,
        uint dwCallbackReason,
        ulong hSourceFile,
        ulong hDestinationFile,
        ulong lpData
    );

    internal enum CopyProgressResult : uint
    {
        PROGRESS_CONTINUE = 0,
        PROGRESS_CANCEL = 1,
        PROGRESS_STOP = 2,
        PROGRESS_QUIET = 3
    }
}
