using Framework.UI;

namespace Components.UI.WindowedControls
{
    /// <summary>A message with an OK button, shown through DialogModel.OpenDialog.</summary>
    public class MessageDialogModel : DialogModel
    {
        public MessageDialogModel(string title, string message)
        {
            Title = title;
            Message = message;
        }

        public string Title { get; private set; }

        public string Message { get; private set; }

        public override object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>A question answered with OK (DialogResult true) or Cancel; null button texts keep "OK" and "Cancel".</summary>
    public class OkCancelDialog : MessageDialogModel
    {
        public OkCancelDialog(string message, string title, string okText, string cancelText)
            : base(title, message)
        {
            OkText = okText ?? "OK";
            CancelText = cancelText ?? "Cancel";
        }

        public string OkText { get; private set; }

        public string CancelText { get; private set; }
    }
}

namespace Components.UI.WindowedControls
{
    /// <summary>
    /// OK/Cancel question about a long message: a header line, the message (in a scrolling area
    /// of limited height when scrollMessage is set) and the question to answer.
    /// </summary>
    public class OkCancelDialogLong : OkCancelDialog
    {
        public OkCancelDialogLong(string message, string title, string header, string question, bool scrollMessage, string okText, string cancelText)
            : base(message, title, okText, cancelText)
        {
            Header = header;
            Question = question;
            MessageMaxHeight = scrollMessage ? 300 : double.PositiveInfinity;
        }

        public string Header { get; private set; }

        public string Question { get; private set; }

        public double MessageMaxHeight { get; private set; }

        /// <summary>The "don't ask me again" box under the question.</summary>
        public bool DontBotherMe { get; set; }
    }
}

namespace Components.UI.WindowedControls
{
    /// <summary>A "please wait" message with no buttons; the work that opened it closes it with Ok().</summary>
    public class WaitDialogModel : MessageDialogModel
    {
        public WaitDialogModel(string title, string message)
            : base(title, message)
        {
        }
    }
}

namespace Components.UI.WindowedControls
{
    /// <summary>A warning with one button captioned <c>buttons</c>; the button gives DialogResult true, closing the dialog otherwise gives false.</summary>
    public class WarningDialogModel : MessageDialogModel
    {
        public WarningDialogModel(string title, string message, string buttons)
            : base(title, message)
        {
            Buttons = buttons;
        }

        public string Buttons { get; private set; }
    }
}
