/*
 * Limits typing in this data grid text column to text that converts to a 32-bit integer, by
 * hooking the editing TextBox's preview text event each time a cell is prepared for editing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BellaLix.MIPPlugin.SmartDisplayControl.Client
{


    /// <summary>
    /// DataGridNumericColumn Class.
    /// DataGridTextColumn to allow editing only for numeric values.
    /// </summary>
    public class DataGridNumericColumn : DataGridTextColumn
    {
        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            TextBox textBox = editingElement as TextBox;
            textBox.PreviewTextInput += new TextCompositionEventHandler(OnPreviewTextInput);
            return base.PrepareCellForEdit(editingElement, editingEventArgs);
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // Each piece of typed text is tried as an Int32: "7" converts and passes, while
                // "a" throws, and setting Handled in the catch keeps it out of the box.
                Convert.ToInt32(e.Text);
            }
            catch
            {
                e.Handled = true;
            }
        }
    }
}
