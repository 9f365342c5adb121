using System;
using System.Windows;
using System.Windows.Interop;

namespace Framework.UI
{
    /// <summary>
    /// What a dialog does when the user clicks away from it (it loses activation).
    /// </summary>
    public enum ClickAwayMode
    {
        /// <summary>Nothing: the dialog stays open until it is answered.</summary>
        ForceModality,
        /// <summary>The dialog is cancelled.</summary>
        Close,
        /// <summary>The dialog is accepted.</summary>
        AcceptAndClose,
        /// <summary>The dialog is accepted.</summary>
        Positive,
        /// <summary>The mode of the dialog that owns this one; cancelled when no dialog owns it.</summary>
        HonorParent
    }

    /// <summary>
    /// The model of a dialog. OpenDialog shows it in a window whose content is the model itself,
    /// drawn by the DataTemplate for the model's type, and edits it in place: an accepted dialog
    /// returns the model, a cancelled one a copy taken before the edit.
    /// </summary>
    public abstract class DialogModel : DependencyObject, ICloneable
    {
        public bool? DialogResult { get; set; }

        /// <summary>
        /// The window showing this model while it is open, otherwise null.
        /// </summary>
        public Window TemplatedDialog
        {
            get { return (Window)_templatedDialog; }
            private set { _templatedDialog = value; }
        }

        // Held as object, so a model's type loads where WPF is absent (the tests under Mono).
        private object _templatedDialog;

        public abstract object Clone();

        public virtual void Ok()
        {
            DialogResult = true;
            Close();
        }

        public virtual void Cancel()
        {
            DialogResult = false;
            Close();
        }

        public virtual void Close()
        {
            if (TemplatedDialog != null)
                TemplatedDialog.Close();
        }

        /// <param name="owner">The owning window; without one (or for the previews window) the
        /// dialog is owned by ownerHandle, else by previewsWindow.</param>
        /// <param name="startPosition">The top left corner in screen units; without it the dialog
        /// is centred on its owner (showCenteredOnParent) or on the screen.</param>
        /// <param name="isUpperScreenVideoControlActive">Keeps the dialog above the video windows.</param>
        /// <returns>The model when accepted, otherwise its copy from before the edit. Its
        /// DialogResult is true or false, never null.</returns>
        public static DialogModel OpenDialog(DialogModel model, Window owner, ClickAwayMode clickAwayMode = ClickAwayMode.ForceModality, Point? startPosition = null, bool isUpperScreenVideoControlActive = false, IntPtr previewsWindow = default(IntPtr), bool isConfigPreviewsWindow = false, bool showCenteredOnParent = true, IntPtr ownerHandle = default(IntPtr))
        {
            DialogModel original = (DialogModel)model.Clone();
            var dialog = new TemplatedDialogWindow(model, clickAwayMode);
            dialog.Topmost = isUpperScreenVideoControlActive;
            if (owner != null && !isConfigPreviewsWindow)
            {
                dialog.Owner = owner;
            }
            else
            {
                IntPtr handle = ownerHandle != IntPtr.Zero ? ownerHandle : previewsWindow;
                if (handle != IntPtr.Zero)
                    new WindowInteropHelper(dialog).Owner = handle;
            }
            if (startPosition.HasValue)
            {
                dialog.WindowStartupLocation = WindowStartupLocation.Manual;
                dialog.Left = startPosition.Value.X;
                dialog.Top = startPosition.Value.Y;
            }
            else
            {
                dialog.WindowStartupLocation = showCenteredOnParent && dialog.Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            }

            model.DialogResult = null;
            model.TemplatedDialog = dialog;
            try
            {
                dialog.ShowDialog();
            }
            finally
            {
                model.TemplatedDialog = null;
            }
            if (model.DialogResult == true)
                return model;
            model.DialogResult = false;
            original.DialogResult = false;
            return original;
        }

        /// <summary>
        /// The window a dialog model is shown in.
        /// </summary>
        private sealed class TemplatedDialogWindow : Window
        {
            private readonly DialogModel _model;
            private readonly ClickAwayMode _clickAwayMode;
            private bool _closing;

            public TemplatedDialogWindow(DialogModel model, ClickAwayMode clickAwayMode)
            {
                _model = model;
                _clickAwayMode = clickAwayMode;
                Content = model;
                SizeToContent = SizeToContent.WidthAndHeight;
                ResizeMode = ResizeMode.NoResize;
                ShowInTaskbar = false;
                Closing += (s, e) => _closing = true;
                Deactivated += OnDeactivated;
            }

            private ClickAwayMode Mode
            {
                get
                {
                    if (_clickAwayMode != ClickAwayMode.HonorParent)
                        return _clickAwayMode;
                    var parent = Owner as TemplatedDialogWindow;
                    return parent != null ? parent.Mode : ClickAwayMode.Close;
                }
            }

            private void OnDeactivated(object sender, EventArgs e)
            {
                // A dialog opened from this one takes the activation without clicking away.
                if (_closing || OwnedWindows.Count > 0)
                    return;
                switch (Mode)
                {
                    case ClickAwayMode.Close:
                        _model.Cancel();
                        break;
                    case ClickAwayMode.AcceptAndClose:
                    case ClickAwayMode.Positive:
                        _model.Ok();
                        break;
                }
            }
        }
    }
}
