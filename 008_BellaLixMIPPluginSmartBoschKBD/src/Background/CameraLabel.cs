/*
 * Holds the settings for one camera overlay label: its text, colours, position, size and font,
 * plus the colour, border width and rectangle of an analytics rule and of a detected object. Most
 * members are plain get/set properties over defaults set in the field initializers. XmlSerializer
 * skips both Color properties marked XmlIgnore, so the label colours are stored through their int
 * ARGB twins. FontStyle is the one computed member. It parses the FontStyleString text into a
 * System.Drawing.FontStyle.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace BellaLix.MIPPlugin.SmartBoschKBD.Background
{
    public class CameraLabel
    {
        // Default values for Camera Label
        private Color _labelColor = Color.White;
        private Color _labelBackColor = Color.Black;
        private Point _labelPosition = new Point(20, 20);
		private Size _labelSize = new Size(200,17);

        // Default values for Video Content Analytics
        private RectangleF _ruleRect = new RectangleF();
        private Color _ruleColor = Color.Yellow;
        private int _ruleRectBorderSize = 4;

        private RectangleF _objectRect = new RectangleF();
        private Color _objectColor = Color.Red;
        private int _objectRectBorderSize = 4;
        
		// Default values for FontStyle
        private bool _IsFDSLabel = false;
		private string _fontType = "Arial";
        private int _fontSize = 12;
        private string _fontStyle = "Bold";

		/// <summary>
		/// Stays null unless the text constructor or the LabelText setter assigns it.
		/// </summary>
		private string _labelText;
		
		/// <summary>
		/// Starts at 1. No code in this class reads it.
		/// </summary>
		private int _streamId = 1;
		
        public int StreamId
        {
            get { return _streamId; }
            set { _streamId = value; }
        }
		
        public CameraLabel()
        {
        }
		
        public CameraLabel(string text)
        {
            _labelText = text;
        }

        public int FontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }
        
        public string LabelText
		{
			get { return _labelText; }
			set { _labelText = value; }
		}

        /// <summary>
        /// This is the serialized form of LabelColor, because that property is XmlIgnore'd. For
        /// example, the default white is stored as the ARGB int of 0xFFFFFFFF, which is -1, and
        /// reading it back goes through Color.FromArgb.
        /// </summary>
        public int LabelColorString
        {
            get { return _labelColor.ToArgb(); }
            set { _labelColor = Color.FromArgb(value); }
        }

        [XmlIgnore]
        public Color LabelColor
        {
            get { return _labelColor; }
            set { _labelColor = value; }
        }

        /// <summary>
        /// This is the serialized twin of LabelBackColor and works the same way as
        /// LabelColorString.
        /// </summary>
        public int LabelBackColorString
        {
            get { return _labelBackColor.ToArgb(); }
            set { _labelBackColor = Color.FromArgb(value); }
        }

        [XmlIgnore]
        public Color LabelBackColor
        {
            get { return _labelBackColor; }
            set { _labelBackColor = value; }
        }
			
        public Point LabelPosition
        {
            get { return _labelPosition; }
            set { _labelPosition = value; }
        }
		
        public Size LabelSize
        {
            get { return _labelSize; }
            set { _labelSize = value; }
        }

        public string FontType
        {
            get { return _fontType; }
            set { _fontType = value; }
        }

        /// <summary>
        /// This raw text is what gets persisted. The FontStyle getter re-parses it on every read,
        /// and the default is "Bold".
        /// </summary>
        public string FontStyleString
        {
            get
            {
                return _fontStyle;
            }
            set
            {
                _fontStyle = value;
            }
        }

        public FontStyle FontStyle
        {
            get
            {
                // Each of up to two "|" parts is matched case-insensitively to Italic or Regular,
                // and any other text counts as Bold. A single part gives its own style, so
                // "Italic" yields Italic and "Regular" yields Regular.
                FontStyle fontStyle1 = FontStyle.Bold;
                FontStyle fontStyle2 = FontStyle.Bold;

                // A null style string throws here. Any parts after the second are ignored.
                string[] t = _fontStyle.Split('|');

                if (t[0].ToLower().Equals(FontStyle.Italic.ToString().ToLower()))
                    fontStyle1 = FontStyle.Italic;
                else if (t[0].ToLower().Equals(FontStyle.Regular.ToString().ToLower()))
                    fontStyle1 = FontStyle.Regular;

                if (t.Length > 1)
                {
                    if (t[1].ToLower().Equals(FontStyle.Italic.ToString().ToLower()))
                        fontStyle2 = FontStyle.Italic;
                    else if (t[1].ToLower().Equals(FontStyle.Regular.ToString().ToLower()))
                        fontStyle2 = FontStyle.Regular;
                }

                // Two parts are OR-ed together: "Italic|Bold" gives Italic | Bold, while
                // "Regular|Italic" gives Italic, because Regular is 0.
                return t.Length > 1 ? fontStyle1 | fontStyle2 : fontStyle1;
            }
        }

        public bool IsFDSLabel
        {
            get { return _IsFDSLabel; }
            set { _IsFDSLabel = value; }
        }

        public RectangleF RuleRect
        {
            get { return _ruleRect; }
            set { _ruleRect = value; }
        }

        public RectangleF ObjectRect
        {
            get { return _objectRect; }
            set { _objectRect = value; }
        }

        public Color RuleColor
        {
            get { return _ruleColor; }
            set { _ruleColor = value; }
        }

        public int RuleRectBorderSize
        {
            get { return _ruleRectBorderSize; }
            set { _ruleRectBorderSize = value; }
        }


        public Color ObjectColor
        {
            get { return _objectColor; }
            set { _objectColor = value; }
        }

        public int ObjectRectBorderSize
        {
            get { return _objectRectBorderSize; }
            set { _objectRectBorderSize = value; }
        }
    }
}
