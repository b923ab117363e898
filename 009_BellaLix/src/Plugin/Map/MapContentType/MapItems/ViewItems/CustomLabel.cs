/*
 * Style settings for a text label: the text, fore and back colours, a font family name, a size and
 * a style string, plus a position and a size. The defaults are white on black, Arial 12, "Bold",
 * at (20,20) with size 200 by 17. FontStyle turns the style string into a System.Drawing.FontStyle
 * value.
 */
using System;
using System.Drawing;

namespace BellaLix.Plugin.Map.MapContentType.MapItems.ViewItems
{
    public class CustomLabel
    {
        private String labelText;
        private Color forcolor = Color.White;
        private Color labelBackcolor = Color.Black;
        private String fontType = "Arial";
        private int fontSize = 12;
        private String fontStyle = "Bold";
        Point labelPosition = new Point(20, 20);
        Size labelSize = new Size(200,17);

        /// <summary>
        /// Sets only the text, so every other value keeps its default until a setter changes it.
        /// </summary>
        public CustomLabel(String labelText)
        {
            this.labelText = labelText;
        }

        public String LabelText
        {
            get { return this.labelText; }
            set { this.labelText = value; }
        }

        public Point LabelPosition
        {
            get { return this.labelPosition; }
            set { this.labelPosition = value; }
        }


        public Size LabelSize
        {
            get { return this.labelSize; }
            set { this.labelSize = value; }
        }


        public Color Forcolor
        {
            get { return this.forcolor; }
            set { this.forcolor = value; }
        }

        public Color LabelBackcolor
        {
            get { return this.labelBackcolor; }
            set { this.labelBackcolor = value; }
        }
        
        public String FontType
        {
            get { return this.fontType; }
            set { this.fontType = value; }
        }

        public int FontSize
        {
            get { return this.fontSize; }
            set { this.fontSize = value; }
        }

        /// <summary>
        /// Free text that is not checked on set; FontStyle reads it again each time. A null value
        /// makes the FontStyle getter throw at Split.
        /// </summary>
        public String FontStyleString
        {
            get { return this.fontStyle; }
            set { this.fontStyle = value; }
        }

        /// <summary>
        /// Parses FontStyleString as up to two names split by "|", for example "Italic|Regular".
        /// Each part is Italic or Regular, ignoring case, and anything else counts as Bold. Parts
        /// after the second are ignored. The two results are OR'd; a single part, such as "Italic"
        /// alone, gives its own style.
        /// </summary>
        public FontStyle FontStyle
        {
            get
            {
                // Bold is the fallback for both parts, so an empty string, which splits into one
                // empty part, yields Bold.
                FontStyle retVal = FontStyle.Bold;
                FontStyle retVal2 = FontStyle.Bold;
                String[] splitFontStyle = fontStyle.Split('|');
                if (splitFontStyle[0].ToLower().Equals(FontStyle.Italic.ToString().ToLower()))
                {
                    retVal = FontStyle.Italic;
                }
                else if (splitFontStyle[0].ToLower().Equals(FontStyle.Regular.ToString().ToLower()))
                {
                    retVal = FontStyle.Regular;
                }

                if (splitFontStyle.Length > 1)
                {
                    if (splitFontStyle[1].ToLower().Equals(FontStyle.Italic.ToString().ToLower()))
                    {
                        retVal2 = FontStyle.Italic;
                    }
                    else if (splitFontStyle[1].ToLower().Equals(FontStyle.Regular.ToString().ToLower()))
                    {
                        retVal2 = FontStyle.Regular;
                    }
                }

                // Regular is 0, so OR-ing it adds nothing: "Regular|Italic" yields Italic. Any
                // unknown part adds Bold, so "Underline|Italic" yields Bold | Italic. Underline
                // and Strikeout can never result.
                return splitFontStyle.Length > 1 ? retVal | retVal2 : retVal;
            }
        }

    }
}
