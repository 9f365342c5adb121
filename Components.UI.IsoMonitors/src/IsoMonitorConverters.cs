using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Components.UI.Services.Interfaces.Services;
using Components.UI.PTZ.Models;
using Components.UI.Switcher;
using static FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types;
using FrameWork.Communication3.CLR;
using Framework.UI.Video;
using System.ComponentModel;

namespace Components.UI.IsoMonitors
{
    /// <summary>
    /// Works in a similar way to the DefaultMatteConverter in the matte component 
    /// from the framework.
    /// This converter converts an IInput object to its Matte object.
    /// Anything that is not an IInput gives no matte. 
    /// </summary>
    public class GetMatteFromInputProperty : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type TargetType, object param, System.Globalization.CultureInfo Culture)
        {
            //Instead of returning a default value if the value passed in is null, return null.
            //When something is cloned the column is null, so the matte from the original column will be
            //returned to the clone.  Returning Null means the default matte will be passed in.
            if (Application.Current == null || DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow))
                return null;
            // Anything that is not an IInput, including null, gives null.
            return value is IInput ? ((IInput)value).Matte : null;
        }
        public object ConvertBack(object value, Type TargetType, object param, System.Globalization.CultureInfo Culture) { throw new NotImplementedException(); }
        #endregion
    }

    #region RotationMode
    public class RotationMode
    {
        public string DisplayName { get; private set; }
        public image_transform_type.Types.rotation_type Mode { get; private set; }
        public RotationMode(string displayName, image_transform_type.Types.rotation_type mode) { DisplayName = displayName; Mode = mode; }
    }
    #endregion RotationMode


    public class ColumnToRecorderConverter : Switcher.ColumnToRecorderConverter {}

    /// <summary>
    /// Converts an array of objects into IRecordRow by returning the first row that can record or null if none can be found
    /// </summary>
    public class ChooseRecorderConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null)
                return null;

            // Values are checked in binding order, and the first row whose source exists and can
            // record wins. Entries that are not IRecordRow are skipped.
            return values.FirstOrDefault(x => x is IRecordRow && (x as IRecordRow).Source != null && (x as IRecordRow).Source.CanRecord);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture){
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Gets a grab component interface off a grab service for a given column
    /// </summary>
    public class ColumnToGrabConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture){

            // A null or any value that is not a Column gives no grab source.
            if (!(value is Column))
                return null;
            
            var grabService = ServiceResolver.ResolveService<IGrabService>();

            // When no grab service is registered, the result is null rather than an exception.
            if (grabService == null)
                return null;

            return grabService.GetInputGrabSource(value as Column);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotImplementedException();
        }
    }

    public class PTZVisibilityConverter : IMultiValueConverter
    {   

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the first value is required when it is an ME row, because ME rows show the
            // controls without a camera or flag.
            if (values.Length < 1 || !(values[0] is IsoType))
                return Visibility.Collapsed;

            IsoType type = (IsoType)values[0];

            if (type == IsoType.MeRow)
                return Visibility.Visible;

            // All other iso types need all three values: the type, a Camera and the bool flag.
            // Anything missing or of the wrong type hides the controls.
            if (values.Length < 3)
                return Visibility.Collapsed;

            if (!(values[1] is Camera))
                return Visibility.Collapsed;

            if (!(values[2] is bool))
                return Visibility.Collapsed;

            if (type == IsoType.Other)
                return Visibility.Collapsed;


            var camera = (Camera)values[1];

            bool isVisibleMaster = (bool)values[2];

            bool supports_virtual = Components.UI.PTZ.Models.Config.SupportsVirtualPTZ;

            // The controls show when any one of these holds: the flag in the third value is set,
            // virtual PTZ is supported in config, or the camera itself reports PTZ.
            if (isVisibleMaster || supports_virtual || (camera != null && camera.PTZ))
                return Visibility.Visible;

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Converting an array of values to another value, uses the collection as
    /// well as a index to get the value, and returns it inverted.
    /// </summary>
    public class ArrayIndexToInvertedBooleanConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type TargetType, object param, System.Globalization.CultureInfo Culture)
        {
            // A missing collection or an index that is not a number (an int, or text from XAML)
            // gives null.
            if (value != null && param != null)
            {
                int parsed;
                int? x = param is int ? (int)param : int.TryParse(param as string, out parsed) ? parsed : (int?)null;
                ObservableCollection<bool> y = value as ObservableCollection<bool>;

                if (x.HasValue && x.Value >= 0 && y != null)
                {
                    // Gives true when the input is live, false when it is frozen; an input not yet
                    // in the list has never been frozen.
                    return x.Value >= y.Count || !y[x.Value];
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type TargetType, object param, System.Globalization.CultureInfo Culture)
        {
            return null;
        }

        #endregion        
    }


    /// <summary>
    /// Keeps the frozen state of each physical input and, whenever an input is frozen,
    /// made live or toggled, sends the switcher an XML update holding the frozen state
    /// of every known input.
    /// </summary>
    public class FreezeCommandMaster : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// Entry n is the frozen state of physical input n. The list only grows, by padding with
        /// false, and is never shortened.
        /// </summary>
        ObservableCollection<bool> m_frozen_list;  //  The array of true /false values that the Iso Monitors id data bind to

        public FreezeCommandMaster()
        {
            FreezeInputCommand = new Freeze_Input_Command(this, "");
            LiveInputCommand = new Live_Input_Command(this, "");
            Toggle_Freeze_Live_Input = new Toggle_Freeze_Live_Input_Command(this, "");

            m_frozen_list = new ObservableCollection<bool>();
        }

        public FreezeCommandMaster(string OutputCommandServer)
        {
            FreezeInputCommand = new Freeze_Input_Command(this, OutputCommandServer);
            LiveInputCommand = new Live_Input_Command(this, OutputCommandServer);
            Toggle_Freeze_Live_Input = new Toggle_Freeze_Live_Input_Command(this, OutputCommandServer);

            m_frozen_list = new ObservableCollection<bool>();
        }
        /// <summary>
        /// The setter ignores its value, so the collection instance never changes. Bindings keep
        /// watching the same list that the commands edit.
        /// </summary>
        public ObservableCollection<bool> Frozen_State_Collection
        {
            get
            {
                return m_frozen_list;
            }
            set
            {
            }
        }

        public Freeze_Input_Command FreezeInputCommand { get; set; }
        // This class implementes ICommand and provides an action in its output method
        // to freeze the input on the basic of the numeric value passed in to the method as a string


        public Live_Input_Command LiveInputCommand { get; set; }
        // This class implementes ICommand and provides an action in its output method
        // to unfreeze the input on the basic of the numeric value passed in to the method as a string

        public Toggle_Freeze_Live_Input_Command Toggle_Freeze_Live_Input { get; set; }
        // This class implementes ICommand and provides an action in its output method
        // to toggle the freeze state of the input on the basic of the numeric value passed in to the method

        public class Freeze_Input_Command : System.Windows.Input.ICommand
        {
            string m_output_command_server;
            FreezeCommandMaster m_parent;
            public Freeze_Input_Command(FreezeCommandMaster parent, string OutputCommandServer)
            {
                this.CanExecuteChanged += new EventHandler(changed);
                this.m_output_command_server = OutputCommandServer;
                this.m_parent = parent;
            }

            void changed(object sender, EventArgs e)
            {

            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public event EventHandler CanExecuteChanged;
            public void Execute(object parameter)
            {
                string text = parameter as string;
                if (!string.IsNullOrEmpty(text))
                {
                    int index = Convert.ToInt32(text);
                    // Pads the list with live (false) entries so that the index exists. A negative
                    // index skips the padding and then throws when the list is read. Text that is
                    // not a number makes Convert.ToInt32 throw before the list is touched.
                    while (index >= m_parent.m_frozen_list.Count)
                        m_parent.m_frozen_list.Add(false);
                    // The update is sent only when the input actually changes from live to frozen.
                    // Freezing an input that is already frozen sends nothing, but the property
                    // notification below is still raised.
                    if (m_parent.m_frozen_list[index] == false)
                    {
                        // The entry is replaced by removing it and inserting the new value rather
                        // than by assigning through the indexer. Bound monitors therefore see a
                        // Remove followed by an Add on the collection.
                        m_parent.m_frozen_list.RemoveAt(index);
                        bool state = true;
                        m_parent.m_frozen_list.Insert(index, state);

                        // The message always lists every input from 0 to Count - 1, not just the
                        // one that changed. For example, with the list [false, true], freezing
                        // input 3 pads it to four entries and sends frozen="false", "true",
                        // "false", "true" for inputs 0 to 3.
                        string xml_string = "<switcher_update><inputs>";

                        for (int t = 0; t < m_parent.m_frozen_list.Count; t++)
                        {
                            // bool.ToString() gives "True" or "False", so it is lowered to produce
                            // the XML values "true" and "false".
                            xml_string = xml_string + "<physical_input physical_input_number=\"" + t + "\" frozen=\"" + m_parent.m_frozen_list[t].ToString().ToLower() + "\"/>";
                        }
                        xml_string = xml_string + "</inputs></switcher_update>";

                        new FrameWork.Communication3.CLR.Xml(xml_string).Send(m_output_command_server);
                    }
                    m_parent.NotifyPropertyChanged("Frozen_State_Collection");
                }
                return;
            }
        }


        public class Live_Input_Command : System.Windows.Input.ICommand
        {
            string m_output_command_server;
            FreezeCommandMaster m_parent;
            /// <summary>
            /// This holds the most recently constructed instance. If several masters are created,
            /// the static accessor returns the last one's command only.
            /// </summary>
            static Live_Input_Command this_instance = null;
            public Live_Input_Command(FreezeCommandMaster parent, string OutputCommandServer)
            {
                this_instance = this;
                this.CanExecuteChanged += new EventHandler(changed);
                this.m_output_command_server = OutputCommandServer;
                this.m_parent = parent;
            }

            void changed(object sender, EventArgs e)
            {

            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public event EventHandler CanExecuteChanged;
            public void Execute(object parameter)
            {
                string text = parameter as string;
                if (!string.IsNullOrEmpty(text))
                {
                    int index = Convert.ToInt32(text);
                    while (index >= m_parent.m_frozen_list.Count)
                        m_parent.m_frozen_list.Add(false);
                    // The mirror of the freeze command. The update is sent only when a frozen
                    // input becomes live, and asking for an input beyond the list first pads it
                    // with live entries.
                    if (m_parent.m_frozen_list[index] == true)
                    {
                        m_parent.m_frozen_list.RemoveAt(index);
                        bool state = false;
                        m_parent.m_frozen_list.Insert(index, state);

                        string xml_string = "<switcher_update><inputs>";
                        for (int t = 0; t < m_parent.m_frozen_list.Count; t++)
                        {
                            xml_string = xml_string + "<physical_input physical_input_number=\"" + t + "\" frozen=\"" + m_parent.m_frozen_list[t].ToString().ToLower() + "\"/>";
                        }
                        xml_string = xml_string + "</inputs></switcher_update>";

                        new FrameWork.Communication3.CLR.Xml(xml_string).Send(m_output_command_server); 
                    }
                    m_parent.NotifyPropertyChanged("Frozen_State_Collection");
                }
                return;
            }

            public static Live_Input_Command GetLiveInputCommandInstance()
            {
                return this_instance;
            }
        }

        public class Toggle_Freeze_Live_Input_Command : System.Windows.Input.ICommand
        {
            string m_output_command_server;
            FreezeCommandMaster m_parent;
            /// <summary>
            /// Like the live command, this keeps only the last constructed instance, and it is the
            /// one returned by GetLiveInputCommandInstance below.
            /// </summary>
            static Toggle_Freeze_Live_Input_Command this_instance = null;
            public Toggle_Freeze_Live_Input_Command(FreezeCommandMaster parent, string OutputCommandServer)
            {
                this_instance = this;
                this.CanExecuteChanged += new EventHandler(changed);
                this.m_output_command_server = OutputCommandServer;
                this.m_parent = parent;
            }

            void changed(object sender, EventArgs e)
            {

            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public event EventHandler CanExecuteChanged;
            public void Execute(object parameter)
            {
                // The index may arrive either as a numeric string or as a boxed int. A null
                // parameter throws on GetType, and any other type throws on the cast.
                int index = -1;

                if (parameter.GetType() == typeof(string))
                    index = Convert.ToInt32((string)parameter);
                else
                    index = (int)parameter;

                while (index >= m_parent.m_frozen_list.Count)
                    m_parent.m_frozen_list.Add(false);
                // Unlike the freeze and live commands, a toggle always changes the state, so it
                // always sends the full update.
                bool state = !m_parent.m_frozen_list[index];
                m_parent.m_frozen_list.RemoveAt(index);
                m_parent.m_frozen_list.Insert(index, state);

                string xml_string = "<switcher_update><inputs>";
                for (int t = 0; t < m_parent.m_frozen_list.Count; t++)
                {
                    xml_string = xml_string + "<physical_input physical_input_number=\"" + t + "\" frozen=\"" + m_parent.m_frozen_list[t].ToString().ToLower() + "\"/>";
                }
                xml_string = xml_string + "</inputs></switcher_update>";

                new FrameWork.Communication3.CLR.Xml(xml_string).Send(m_output_command_server);
                m_parent.NotifyPropertyChanged("Frozen_State_Collection");
            }

            public static Toggle_Freeze_Live_Input_Command GetLiveInputCommandInstance()
            {
                return this_instance;
            }
        }
    }
}
