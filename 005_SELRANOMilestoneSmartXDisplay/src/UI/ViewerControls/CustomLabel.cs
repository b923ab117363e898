/*
 * Holds the text, colors, font and placement for a label drawn over a viewer. The defaults are
 * white bold 12-point Arial on black, placed at (20,20) in a 200x17 box. Fonts are kept as
 * strings, and FontStyle turns the stored style string into a System.Drawing.FontStyle.
 */
using System;
using System.Drawing;

namespace SELRANO.Milestone.SmartXDisplay.UI.ViewerControls
{
    public class CustomLabel
    {
        /// <summary>
        /// This exact text, case included, hides the label: the constructor then stores empty text
        /// and a 0x0 size instead.
        /// </summary>
        static String INVISIBLE_LABEL = "<INVISIBLE LABEL>";

        String labelText;

        Color forcolor = Color.White;
        Color labelBackcolor = Color.Black;
        String fontType = "Arial";
        int fontSize = 12;
        String fontStyle = "Bold";
        Point labelPosition = new Point(20, 20);
        Size labelSize = new Size(200, 17);

        public CustomLabel(String labelText)
        {
            if (labelText.Equals(INVISIBLE_LABEL))
            {
                this.labelText = "";
                this.labelSize = new Size(0, 0);
            }
            else
            {
                this.labelText = labelText;
            }
        }

        public String LabelText { get { return labelText; } set { labelText = value; } }
        public Point LabelPosition { get { return labelPosition; } set { labelPosition = value; } }
        public Size LabelSize { get { return labelSize; } set { labelSize = value; } }

        public Color Forcolor { get { return forcolor; } set { forcolor = value; } }
        public Color LabelBackcolor { get { return labelBackcolor; } set { labelBackcolor = value; } }

        public String FontType { get { return fontType; } set { fontType = value; } }
        public int FontSize { get { return fontSize; } set { fontSize = value; } }

        public String FontStyleString { get { return fontStyle; } set { fontStyle = value; } }

        public FontStyle FontStyle 
        { 
            get 
            {
                // A single part gives its own style, so "Italic" alone gives Italic and
                // "Regular" gives Regular.
                FontStyle f1 = FontStyle.Bold;
                FontStyle f2 = FontStyle.Bold;
                // The string is split on '|', and only the first two parts count. They are
                // compared case-insensitively without trimming, and any part that is not Italic or
                // Regular becomes Bold.
                String[] fontStyles = fontStyle.Split('|');
                if (fontStyles[0].ToLower().Equals(FontStyle.Italic.ToString().ToLower()))
                {
                    f1 = FontStyle.Italic;
                }
                else if (fontStyles[0].ToLower().Equals(FontStyle.Regular.ToString().ToLower()))
                {
                    f1 = FontStyle.Regular;
                }

                if (fontStyles.Length > 1)
                {
                    if (fontStyles[1].ToLower().Equals(FontStyle.Italic.ToString().ToLower()))
                    {
                        f2 = FontStyle.Italic;
                    }
                    else if (fontStyles[1].ToLower().Equals(FontStyle.Regular.ToString().ToLower()))
                    {
                        f2 = FontStyle.Regular;
                    }
                }
                
            	// Two parts are OR-ed together. "Italic|Bold" gives Bold|Italic, and
            	// "Regular|Italic" gives Italic because Regular is zero. "Bold| Italic" gives
            	// Bold, since the leading space stops the second part from matching.
            	return fontStyles.Length > 1 ? f1|f2 : f1; 
            } 
        }
    }
}
