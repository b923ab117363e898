/*
 * Holds a label's text and display settings: position, size, colours and font, each with a default
 * and a plain property. The font style is kept as a string, and each read of the FontStyle
 * property turns it into a System.Drawing.FontStyle.
 */
using System.Drawing;

namespace QuadeVik.SmartRCController.ControlItems
{
    public class CustomLabel
    {
        private string labelText;
        private Point labelPosition = new Point(20, 20);
        private Size labelSize = new Size(200, 17);
        private Color forcolor = Color.White;
        private Color labelBackcolor = Color.Black;
        private string fontType = "Arial";
        private int fontSize = 12;
        /// <summary>
        /// The style is stored as text so it can be edited as a string. The default is the name of
        /// Bold, and FontStyle parses it on every read.
        /// </summary>
        private string fontStyle = System.Drawing.FontStyle.Bold.ToString();

        public CustomLabel(string labelText)
        {
            this.labelText = labelText;
        }

        // Basic Getters and Setters
        public string LabelText { get => labelText; set => labelText = value; }
        public Point LabelPosition { get => labelPosition; set => labelPosition = value; }
        public Size LabelSize { get => labelSize; set => labelSize = value; }
        public Color Forcolor { get => forcolor; set => forcolor = value; }
        public Color LabelBackcolor { get => labelBackcolor; set => labelBackcolor = value; }
        public string FontType { get => fontType; set => fontType = value; }
        public int FontSize { get => fontSize; set => fontSize = value; }
        public string FontStyleString { get => fontStyle; set => fontStyle = value; }

        /// <summary>
        /// Combines up to two FontStyles into a single FontStyle value.
        /// </summary>
        public FontStyle FontStyle
        {
            get
            {
                // Any part that is neither Italic nor Regular ends up as Bold. This includes
                // Underline and Strikeout.
                FontStyle f1 = System.Drawing.FontStyle.Bold; // Default primary
                FontStyle f2 = System.Drawing.FontStyle.Bold; // Default secondary

                // Only the first two parts separated by '|' are read, and any further parts are
                // ignored. Matching ignores case but does not trim, so "Italic | Regular" matches
                // neither part.
                string[] splitStyles = fontStyle.Split('|');

                // Parse first style
                if (splitStyles[0].ToLower().Equals(System.Drawing.FontStyle.Italic.ToString().ToLower()))
                {
                    f1 = System.Drawing.FontStyle.Italic;
                }
                else if (splitStyles[0].ToLower().Equals(System.Drawing.FontStyle.Regular.ToString().ToLower()))
                {
                    f1 = System.Drawing.FontStyle.Regular;
                }

                // Parse second style if exists
                if (splitStyles.Length > 1)
                {
                    if (splitStyles[1].ToLower().Equals(System.Drawing.FontStyle.Italic.ToString().ToLower()))
                    {
                        f2 = System.Drawing.FontStyle.Italic;
                    }
                    else if (splitStyles[1].ToLower().Equals(System.Drawing.FontStyle.Regular.ToString().ToLower()))
                    {
                        f2 = System.Drawing.FontStyle.Regular;
                    }
                }

                // Return bitwise OR to allow you have multiple styles like "BoldItalic"
                return splitStyles.Length > 1 ? f1 | f2 : f1;
            }
        }
    }
}
