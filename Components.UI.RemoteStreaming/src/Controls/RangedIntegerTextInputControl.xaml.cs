namespace Components.UI.RemoteStreaming.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    /// <summary>
    /// A simple control to get better filtering of textbox input
    /// </summary>
    public partial class RangedIntegerTextInputControl : UserControl
    {
        /// <summary>
        /// By default the allowed range is 0 to int.MaxValue.
        /// </summary>
        public static readonly DependencyProperty MinimumValueProperty = DependencyProperty.Register("MinimumValue", typeof(int), typeof(RangedIntegerTextInputControl), new PropertyMetadata(0));
        public static readonly DependencyProperty MaximumValueProperty = DependencyProperty.Register("MaximumValue", typeof(int), typeof(RangedIntegerTextInputControl), new PropertyMetadata(int.MaxValue));
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(RangedIntegerTextInputControl), new PropertyMetadata(string.Empty));

        public int MinimumValue
        {
            get { return (int)GetValue(MinimumValueProperty); }
            set { SetValue(MinimumValueProperty, value); }
        }

        public int MaximumValue
        {
            get { return (int)GetValue(MaximumValueProperty); }
            set { SetValue(MaximumValueProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public RangedIntegerTextInputControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Allow only numbers in this textbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only the first character of each text composition is checked. A minus sign cannot be
            // typed, so negative values can only come from code.
            e.Handled = !Char.IsDigit(e.Text[0]);
        }

        /// <summary>
        /// Custom textchanged behaviors
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnNumericalInputTextChanged(object sender, TextChangedEventArgs e)
        {
            int intValue = 0;

            // Each branch replaces the text, which raises this event again. The replacement is
            // then in range, so it falls through on that second pass.
            bool isEmptyString = string.IsNullOrEmpty(NumericalInput_tb.Text);

            // Example: with MinimumValue 5, clearing the box shows "5".
            if (isEmptyString)
            {  //don't allow empty string, replace with minimum value; this will retrigger this event but we'll pass through then
                NumericalInput_tb.Text = this.MinimumValue.ToString();
                // Puts the caret at the end so typing continues after the new value.
                NumericalInput_tb.CaretIndex = NumericalInput_tb.Text.Length;
                e.Handled = true;
            }
            else if (int.TryParse(NumericalInput_tb.Text, out intValue) && (intValue < MinimumValue))
            {  //value under minimum; replace with minimum
                NumericalInput_tb.Text = this.MinimumValue.ToString();
                NumericalInput_tb.CaretIndex = NumericalInput_tb.Text.Length;
                e.Handled = true;
            }
            else if ( (!isEmptyString) && int.TryParse(NumericalInput_tb.Text, out intValue) && (intValue > MaximumValue))
            {  //value over maximum; replace with maximum
                NumericalInput_tb.Text = this.MaximumValue.ToString();
                NumericalInput_tb.CaretIndex = NumericalInput_tb.Text.Length;
                e.Handled = true;
            }
        }
    }
}
