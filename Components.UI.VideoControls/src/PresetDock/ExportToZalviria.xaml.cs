/*
 * Code-behind for a dialog that exports one MemPreset to a numbered .emem file in a shared preset
 * folder. The slot number is edited in a text box that accepts only digits.
 * SetNextAvailableIndexSlot moves the slot forward, through CreateAutoIncrementedFile, to the
 * first number with no file on disk. On export, ProcessExportToZalviria hands the path and the
 * preset to the model held in DataContext, which OnModelChanged keeps equal to Model. If the file
 * already exists, a popup asks whether to overwrite, and cancelling there picks the next free slot
 * instead; the dialog hides itself rather than closing.
 */
namespace Components.UI.VideoControls.PresetDock
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using Framework.UI.Admin;
    using Framework.UI.Localization;
    using Components.UI.Styles;
    using Components.UI.Macros;
    using Framework.UI;
    using Components.UI.Controls;

    public partial class ExportToZalviria
    {
        #region Properties

        /// <summary>
        /// Changing Model triggers OnModelChanged, which mirrors the new value into DataContext;
        /// the rest of this class reads the model only from DataContext.
        /// </summary>
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
            "Model", typeof(MemPresetDockModel), typeof(ExportToZalviria), new PropertyMetadata(null, OnModelChanged));

        public MemPresetDockModel Model
        {
            get { return (MemPresetDockModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }


        /// <summary>
        /// Slot number used as the file name stem, e.g. 7 gives "7.emem"; it defaults to 1.
        /// </summary>
        public static readonly DependencyProperty IndexNameProperty = DependencyProperty.Register(
        "IndexName", typeof(int), typeof(ExportToZalviria), new PropertyMetadata(1));

        public int IndexName
        {
            get { return (int)GetValue(IndexNameProperty); }
            set { SetValue(IndexNameProperty, value); }
        }

        /// <summary>
        /// Preset to export; ProcessExportToZalviria returns without doing anything while this is
        /// null.
        /// </summary>
        public MemPreset MemPreset { get; set; }

        /// <summary>
        /// Forwards to an attached property on IndexNumberTextBox, so it relies on
        /// InitializeComponent having created that box.
        /// </summary>
        public bool SelectAllOnFocus
        {
            get { return TextBoxProperties.GetSelectAllTextOnFocus(this.IndexNumberTextBox); }
            set { TextBoxProperties.SetSelectAllTextOnFocus(this.IndexNumberTextBox, value); }
        }
        #endregion

        #region METHODS

        /// <summary>
        /// ctor
        /// </summary>
        public ExportToZalviria()
        {
            // Do not load styles if in design mode
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // In design mode this call is skipped, so named elements such as IndexNumberTextBox
            // and the dialog buttons stay null.
            InitializeComponent();

        }

        /// <summary>
        /// Sets the index to the next available unused indexslot, starting from the current displayed one
        /// </summary>
        public void SetNextAvailableIndexSlot()
        {
            MemPresetDockModel model = this.DataContext as MemPresetDockModel;
            // The shared folder is initialised lazily, and only when a model is attached, as a
            // fixed subfolder of the common application data folder; the same path is then passed
            // to the model's static setup call.
            if (string.IsNullOrEmpty(MemPresetDockModel.GlobalMemPresetFolder) && model != null)
            {
                string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\Selroto\\Emems\\";
                MemPresetDockModel.GlobalMemPresetFolder = folderPath;
                MemPresetDockModel.CreateTricasterConfigXmlDocument(folderPath);
            }
            // Example: with IndexName 3 and files 3.emem and 4.emem present,
            // CreateAutoIncrementedFile returns the path for 5.emem and IndexName becomes 5.
            string baseFilename = System.IO.Path.Combine(MemPresetDockModel.GlobalMemPresetFolder, IndexName.ToString() + ".emem");
            // Get the index of the next available free space, store in baseFilename
            baseFilename = CreateAutoIncrementedFile(baseFilename);
            // Parse the file name string into the filename integer
            if (int.TryParse(Path.GetFileNameWithoutExtension(baseFilename), out int newLabel))
            {
                this.IndexName = newLabel;
            }
        }

        /// <summary>
        /// Copying Model into DataContext lets SetNextAvailableIndexSlot and ProcessExportToZalviria
        /// read the model back through DataContext.
        /// </summary>
        private static void OnModelChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as ExportToZalviria).DataContext = (sender as ExportToZalviria).Model;
        }

        /// <summary>
        /// On leaving the name box, non-empty text is pushed to the bound source and keyboard focus
        /// is cleared; empty text is discarded by reloading the bound value, so this handler never
        /// writes an empty name.
        /// </summary>
        private void DisplayNameEditModeLostFocus(object sender, RoutedEventArgs e)
        {
            // Updates all presets if necessary
            var textBox = sender as TextBox;
            if (textBox == null)
                return;

            var binding = BindingOperations.GetBindingExpression(textBox, TextBox.TextProperty);
            if (binding == null)
                return;
            if (!string.IsNullOrEmpty(textBox.Text))
            {
                binding.UpdateSource();
                Keyboard.ClearFocus();
            }
            else
            {
                binding.UpdateTarget();
            }
        }

        /// <summary>
        /// Keyboard counterpart of the lost-focus handler: spaces are swallowed, Return commits
        /// non-empty text (or reverts empty text) and drops focus, and Escape reverts to the bound
        /// value without leaving the box.
        /// </summary>
        private void DisplayNameEditModeKeyPress(object sender, KeyEventArgs e)
        {
            // Updates all presets if necessary
            var textBox = sender as TextBox;
            if (textBox == null)
                return;

            var binding = BindingOperations.GetBindingExpression(textBox, TextBox.TextProperty);
            if (binding == null)
                return;
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
            if (e.Key == Key.Return)
            {
                if (!string.IsNullOrEmpty(textBox.Text))
                    binding.UpdateSource();
                else
                    binding.UpdateTarget();
                Keyboard.ClearFocus();
            }
            else if (e.Key == Key.Escape)
            {
                binding.UpdateTarget();
            }
        }

        //Change for making sure there is only number in this window
        //https://stackoverflow.com/questions/1268552/how-do-i-get-a-textbox-to-only-accept-numeric-input-in-wpf
        private void TextChangedEventHandler(object sender, TextCompositionEventArgs e)
        {
            // Typed input is rejected if it contains any non-digit character; pasted text is
            // checked separately by PastingHandler.
            if (e.Text.Any(c => !char.IsDigit(c)))
            {
                e.Handled = true;
            }
        }

        private void PastingHandler(object sender, DataObjectPastingEventArgs e)
        {
            // A paste is allowed only when its trimmed text is all digits, and non-text data is
            // always cancelled; an all-whitespace paste passes the check because Any over an empty
            // string is false.
            if (e.DataObject.GetDataPresent(DataFormats.Text))
            {
                String text = Convert.ToString(e.DataObject.GetData(DataFormats.Text)).Trim();
                if (text.Any(c => !char.IsDigit(c)))
                {
                    e.CancelCommand();
                }
            }
            else e.CancelCommand();
        }

        private void ExportButtonClicked(object sender, RoutedEventArgs e)
        {
            // The path is rebuilt from IndexName at click time, so it matches whatever slot the
            // user last typed or was moved to.
            string ememPath = System.IO.Path.Combine(MemPresetDockModel.GlobalMemPresetFolder, IndexName.ToString() + ".emem");
            ProcessExportToZalviria(ememPath);
        }


        /// <summary>
        /// Cancel only hides the control; Model, MemPreset and IndexName keep their values for the
        /// next time it is shown.
        /// </summary>
        private void CancelButtonClicked(object sender, RoutedEventArgs e)
        {
            // Quit out
            Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Exports at once when the target file is free. Otherwise it hides and disables this
        /// control, shows an overwrite prompt in a centred popup and leaves the export to the
        /// prompt's buttons.
        /// </summary>
        private void ProcessExportToZalviria(string ememPath)
        {
            string fileName = Path.GetFileName(ememPath);
            // A path with no file name, or no preset to export, ends the call with no visible
            // change.
            if (string.IsNullOrEmpty(fileName) || this.MemPreset == null)
                return;

            MemPresetDockModel dockModel = this.DataContext as MemPresetDockModel;
            if (File.Exists(ememPath))
            {
                //Handling the desicion for overwrite here, instead of TC, to keep from creating directory
                //  with number of overwrites.
                Common_Dialog commonDialog = null;
                Popup popup = null;
                commonDialog = new Common_Dialog();
                commonDialog.Focusable = true;
                commonDialog.Dialog_Title.Content = "Warning";
                //Warning title will only be visible if it has text in it. 
                commonDialog.Dialog_Warning.Text = "";
                commonDialog.Dialog_Warning.Visibility = System.Windows.Visibility.Collapsed;
                // The message comes from localized resources, with the file name substituted into
                // the overwrite warning's format placeholder.
                commonDialog.Dialog_Message.Text = string.Format(LocalizedString.GetStringResource("WarnDialog_OverWriteMessage"), fileName) + "\n" + LocalizedString.GetStringResource("DoYouWishToProcced") + "\n";
                commonDialog.Button_1.Content = LocalizedString.GetStringResource("Cancel");
                commonDialog.Button_2.Content = LocalizedString.GetStringResource("Overwrite");
                commonDialog.Warning_Border.Visibility = Visibility.Visible;
                // NaN width and height let the dialog size itself to its content.
                commonDialog.Height = Double.NaN;
                commonDialog.Width = Double.NaN; ;
                popup = new Popup();
                popup.AllowsTransparency = true;
                // While the popup is open this control is hidden and disabled, so the slot box
                // cannot be edited; both button handlers re-enable it.
                this.Visibility = System.Windows.Visibility.Hidden;
                this.IsEnabled = false;

                //Logic for when the window buttons are pressed.
                commonDialog.Button_1.Click += (sender2, e2) =>
                {
                    this.IsEnabled = true;
                    popup.IsOpen = false;
                    e2.Handled = true;
                    //Setting the next available slot away from the occupied one.
                    SetNextAvailableIndexSlot();
                    this.Visibility = System.Windows.Visibility.Visible;
                };
                // Overwrite hands the original path to the model and leaves this control hidden;
                // MemPreset is read again at the moment the button is pressed.
                commonDialog.Button_2.Click += (sender2, e2) =>
                {
                    this.IsEnabled = true;
                    popup.IsOpen = false;
                    e2.Handled = true;
                    if (dockModel != null && this.MemPreset != null)
                        dockModel.ProcessExportToZalviriaRequested(ememPath, this.MemPreset);
                    this.Visibility = System.Windows.Visibility.Hidden;
                };

                // The popup is centred over this control, which stays its placement target even
                // while hidden.
                popup.Placement = PlacementMode.Center;
                popup.PlacementTarget = this;

                popup.Child = commonDialog;
                popup.IsOpen = true;

                // Initial focus goes to the Cancel button, so pressing Return declines the
                // overwrite.
                Keyboard.Focus(commonDialog.Button_1);
            }
            else
            {
                // When no file exists yet, the export runs at once if a model is attached, and the
                // control is hidden either way.
                if (dockModel != null && this.MemPreset != null)
                    dockModel.ProcessExportToZalviriaRequested(ememPath, this.MemPreset);
                this.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        ///<summary>
        ///Get the next autoincremented file that does not current exist
        ///</summary>
        ///<param name="baseFilename">The path to evaluate</param>
        private string CreateAutoIncrementedFile(string baseFilename)
        {
            // Scans upward from the number in baseFilename for the first name with no matching
            // file in its folder. Example: with base 12.emem, and 12.emem and 13.emem present, it
            // checks 12, 13 and 14 and returns the path for 14.emem. A non-numeric stem or any
            // exception inside the scan returns baseFilename unchanged.
            string newFilepath = baseFilename;
            string directory = Path.GetDirectoryName(baseFilename);

            // Directory creation sits outside the try, so a failure here reaches the caller
            // instead of falling back to baseFilename.
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            bool exists = false;
            int count = 0;
            try
            {
                string[] existingFilenames = null;
                string nameIdxWithoutExtension = Path.GetFileNameWithoutExtension(baseFilename);
                string extension = Path.GetExtension(baseFilename);
                // Parse the file name string into the filename integer, and use only if succesfully.
                if (!int.TryParse(nameIdxWithoutExtension, out int newNameIdx))
                {
                    //Couldn't parse, return the baseFilename.
                    return newFilepath;
                }
                //Take the newNameIdx and increment up to the first number that has not been used in the saved zalviria files. 
                //  Once a file is found to not exist, exists will evaluate to false, and the count at this time will be the menort increment.
                //  increment as many times as necessary.
                do
                {
                    // The first pass searches for the exact base file name; later passes search
                    // for the stem plus count with the same extension.
                    if (count == 0)
                    {
                        existingFilenames = Directory.GetFiles(directory, Path.GetFileName(baseFilename));
                    }
                    else
                    {
                        string newNameIdx_string = (newNameIdx + count).ToString() + extension;
                        existingFilenames = Directory.GetFiles(directory, newNameIdx_string);
                    }

                    // Any match means the slot is taken. The loop ends on the first count whose
                    // search finds nothing, after newFilepath has been set for that count.
                    exists = (existingFilenames.Length > 0);
                    //If does not exist, use found new base name incrementor.
                    if (!exists)
                    {
                        if (count == 0)
                        {
                            newFilepath = baseFilename;
                        }
                        else
                        {
                            string countStr = (newNameIdx + count).ToString();
                            newFilepath = Path.Combine(directory, countStr + extension);
                        }
                    }
                    count++;
                } while (exists);
            }
            catch
            {
                // On any exception, such as a failing Directory.GetFiles, the starting path is
                // returned.
                newFilepath = baseFilename;
            }
            return newFilepath;
        }

        // for opening mem folder icon
        private void OpenMEMFolderClicked(object sender, RoutedEventArgs e)
        {
            // Uses the same default folder as SetNextAvailableIndexSlot, but does not pass it to
            // the model's setup call.
            if (string.IsNullOrEmpty(MemPresetDockModel.GlobalMemPresetFolder))
            {
                MemPresetDockModel.GlobalMemPresetFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\Selroto\\Emems\\";
            }

            // Any failure while creating or opening the folder clears the shared path, so the next
            // call falls back to the default folder again.
            try
            {
                if (!string.IsNullOrEmpty(MemPresetDockModel.GlobalMemPresetFolder))
                {
                    if (!Directory.Exists(MemPresetDockModel.GlobalMemPresetFolder))
                    {
                        Directory.CreateDirectory(MemPresetDockModel.GlobalMemPresetFolder);
                    }

                    SystemUtilities.OpenExplorerWindow(MemPresetDockModel.GlobalMemPresetFolder);
                }
            }
            catch
            {
                // bad folder
                MemPresetDockModel.GlobalMemPresetFolder = string.Empty;
            }
        }

        #endregion
    }
}
