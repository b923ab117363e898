/*
 * Holds the data for one panel button: its label and a list of URL strings, with an empty label
 * and an empty list by default. The constructor with arguments stores the given list itself rather
 * than a copy.
 */
using System.Collections.Generic;

namespace BellaLix.MIPPlugin.SmartRC.PanelCreator
{
    public class HTMLButton
    {
        private string _Btn_Text = string.Empty;
        private List<string> _URL = new List<string>();


        public HTMLButton()
        {

        }

        public HTMLButton(string btn_Text, List<string> uRL)
        {
            _Btn_Text = btn_Text;
            _URL = uRL;
        }

        public string Btn_Text { get => _Btn_Text; set => _Btn_Text = value; }
        public List<string> URL { get => _URL; set => _URL = value; }
    }
}
