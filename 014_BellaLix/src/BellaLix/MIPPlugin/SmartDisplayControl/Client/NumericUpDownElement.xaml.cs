/*
 * Integer spin box: a text field kept within Minvalue..Maxvalue, with up and down buttons that
 * step it by one. The Up and Down arrow keys drive the buttons. Every text change, whether typed,
 * stepped or set through a property, passes through _Num_Text_TextChanged. That handler corrects
 * invalid or out-of-range text and then raises ValueChangedEvent.
 */
namespace BellaLix.MIPPlugin.SmartDisplayControl.Client
{
    #region Using directives

    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using System.Windows.Controls.Primitives;
    using System.Reflection;


    #endregion

    public partial class NumericUpDownElement : UserControl
    {
        /// <summary>
        /// Defaults: range 0..100, starting at 10. Changing the range does not re-check the current
        /// text.
        /// </summary>
        private int minvalue;
        private int maxvalue = 100;
        private int startvalue = 10;

        public event TextChangedEventHandler ValueChangedEvent;

        public double WidthElement
        {
            get { return _Element.Width; }

            set { _Element.Width = value; }
        }

        public double HeightElement
        {
            get { return _Element.Height; }

            set { _Element.Height = value; }
        }

        public int Minvalue
        {
            get { return minvalue; }

            set { minvalue = value; }
        }

        public int Maxvalue
        {
            get { return maxvalue; }

            set { maxvalue = value; }
        }

        public int Startvalue
        {
            get { return startvalue; }

            set
            {
                // Also writes the text, which passes through the range check in
                // _Num_Text_TextChanged.
                startvalue = value;
                _Num_Text.Text = startvalue.ToString();
            }
        }

        public NumericUpDownElement()
        {
            // The control serves as its own binding source.
            this.DataContext = this;
            this.InitializeComponent();
            _Num_Text.Text = startvalue.ToString();
        }

        public int Value
        {
            get
            {
                // Empty text counts as 0; throws on a non-numeric text.
                return _Num_Text.Text == "" ? 0 : Convert.ToInt32(_Num_Text.Text);
            }

            set
            {
                _Num_Text.Text = value.ToString();
            }
        }

        /// <summary>
        /// Arrow keys raise Click on the matching button, so stepping follows the same bounds. The
        /// button's non-public IsPressed setter is called through reflection to show the pressed
        /// look while the key is held.
        /// </summary>
        private void _Num_Text_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handle arrow key events
            if (e.Key == Key.Up)
            {
                _Num_BtnUp.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                typeof(Button).GetMethod("set_IsPressed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_Num_BtnUp, new object[] { true });
            }

            if (e.Key == Key.Down)
            {
                _Num_BtnDown.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                
                typeof(Button).GetMethod("set_IsPressed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_Num_BtnDown, new object[] { true });
            }
        }
        /// <summary>
        /// Clears the pressed look set on key down.
        /// </summary>
        private void _Num_Text_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Handle arrow key events
            if (e.Key == Key.Up)
            {
                
                typeof(Button).GetMethod("set_IsPressed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_Num_BtnUp, new object[] { false });
            }

            if (e.Key == Key.Down)
            {
                typeof(Button).GetMethod("set_IsPressed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_Num_BtnDown, new object[] { false });
            }
        }

        /// <summary>
        /// Replacing the text here raises TextChanged again with the corrected text, so listeners
        /// can receive ValueChangedEvent more than once for one edit.
        /// </summary>
        private void _Num_Text_TextChanged(object sender, TextChangedEventArgs e)
        {
            int value = 0;

            // Unparsable text is reset to the start value. value stays 0, so a positive minimum
            // then overwrites that reset.
            if (_Num_Text.Text != "" && !Int32.TryParse(_Num_Text.Text, out value))
            {
                _Num_Text.Text = startvalue.ToString();
            }

            // Example with range 0..100: typing 150 becomes 100. Empty text gives value 0 and
            // stays empty when the minimum is 0.
            if (value > maxvalue)
            {
                _Num_Text.Text = maxvalue.ToString();
            }

            if (value < minvalue)
            {
                _Num_Text.Text = minvalue.ToString();
            }

            // Keeps the caret at the end after the text has been replaced.
            _Num_Text.SelectionStart = _Num_Text.Text.Length;

            if (ValueChangedEvent != null)
            {
                ValueChangedEvent(this, e);
            }
        }

        #region BUTTONS

        private void _Num_BtnDown_Click(object sender, RoutedEventArgs e)
        {
            int value;

            if (_Num_Text.Text != "")
            {
                value = Convert.ToInt32(_Num_Text.Text);
            }
            else
            {
                value = 0;
            }

            // With minimum 0, text 0 stays 0. Empty text counts as 0, so Up yields 1.
            if (value > minvalue)
            {
                _Num_Text.Text = Convert.ToString(value - 1);
            }
        }

        private void _Num_BtnUp_Click(object sender, RoutedEventArgs e)
        {
            int value;

            if (_Num_Text.Text != "")
            {
                value = Convert.ToInt32(_Num_Text.Text);
            }
            else
            {
                value = 0;
            }

            if (value < maxvalue)
            {
                _Num_Text.Text = Convert.ToString(value + 1);
            }
        }

        #endregion
    }
}
