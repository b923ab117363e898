/*
 * Describes the look of a text label. Defaults are white bold 12-point Arial on black, at 20,20,
 * sized 200 by 17. The style is kept as a string and converted to a FontStyle each time FontStyle
 * is read.
 */
using System;
using System.Drawing;

namespace BellaLix.MIPPlugin.SmartDisplayControl.DisplayItems
{
    public class CustomLabel
    {

        #region --- PRIVATE ---
        private string labelText;
        private Color forcolor = Color.White;
        private Color labelBackcolor = Color.Black;
        private string fontType = "Arial";
        private int fontSize = 12;
        private string fontStyle = "Bold";
        private Point labelPosition = new Point(20, 20);
        private Size labelSize = new Size(200, 17);
        #endregion

            #region --- CONSTRUTOR---
            public CustomLabel(string labelText)
        {
            this.labelText = labelText;
        }
        #endregion

        #region --- GETTER / SETTER ---
        public string LabelText {  get => labelText;  set => labelText = value; }
        public Point LabelPosition { get => labelPosition; set => labelPosition = value; }
        public Size LabelSize { get => labelSize; set => labelSize = value; }
        public Color Forcolor { get => forcolor; set => forcolor = value; }
        public Color LabelBackcolor { get => labelBackcolor; set => labelBackcolor = value; }
        public string FontType { get => fontType; set => fontType = value; }
        public int FontSize { get => fontSize; set => fontSize = value; }

        public string FontStyleString {
            get => fontStyle;
            set {
                // Any text is accepted here; it is only interpreted when FontStyle is read, and
                // null makes that read throw.
                fontStyle = value;
            }
        }

        public FontStyle FontStyle
        {
            get {
                FontStyle style = FontStyle.Bold;
                FontStyle style1 = FontStyle.Bold;
                // Only the first two parts split on | are checked. Each matches Italic or Regular
                // ignoring case, and anything else, including Bold or Underline, counts as Bold.
                // Examples: "Italic|Bold" gives Italic and Bold, "regular" alone gives Regular,
                // and "Regular|Italic" gives Italic.
                string[] aux = fontStyle.Split('|');

                if (aux[0].ToLower().Equals(FontStyle.Italic.ToString().ToLower()))
                {
                    style = FontStyle.Italic;
                }
                else
                {
                    if (aux[0].ToLower().Equals(FontStyle.Regular.ToString().ToLower()))
                    {
                        style = FontStyle.Regular;
                    }
                }
                if (aux.Length > 1)
                {
                    if (aux[1].ToLower().Equals(FontStyle.Italic.ToString().ToLower()))
                    {
                        style1 = FontStyle.Italic;
                    }
                    else
                    {
                        if (aux[1].ToLower().Equals(FontStyle.Regular.ToString().ToLower()))
                        {
                            style1 = FontStyle.Regular;
                        }
                    }
                }                
                // Regular is zero, so combining it with another part leaves only that part's
                // style; "Bold|Regular", for example, gives Bold.
                return aux.Length > 1 ? (style | style1) : style;

            }
        }

        #endregion

    }
}
