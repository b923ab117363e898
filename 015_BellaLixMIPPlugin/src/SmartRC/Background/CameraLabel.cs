/*
 * Holds the settings of a text label plus rectangles, colors and border widths for rule, object
 * and border overlays, in a shape XmlSerializer can store. The label colors are kept as
 * System.Drawing values but serialized through the *String properties as ARGB integers. The
 * matching Color and WPF Brush properties are excluded from XML. Font settings are a family name,
 * a size and a style string that FontStyle turns into a System.Drawing.FontStyle.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace BellaLix.MIPPlugin.SmartRC.Background
{
    public class CameraLabel
    {
        /// <summary>
        /// The parameterless constructor lets XmlSerializer create instances. Fields keep their
        /// defaults: Arial 12 Bold, white on black, at 20,20, sized 200x17.
        /// </summary>
        public CameraLabel()
        {
        }

        public CameraLabel(string text)
        {
            this._labelText = text;
        }

        private string _labelText;
        float _fontSize = 12;
        public int StreamId { get => _streamId; set => _streamId = value; }

        public float FontSize {
            get { return _fontSize; }
            set { _fontSize = value; }
        }

        public string LabelText {
            get {return _labelText;}
            set { _labelText = value;}
        }

        private Color _labelColor = Color.White;
        /// <summary>
        /// Carries _labelColor through serialization as a signed ARGB integer; Color.White becomes
        /// -1. Reading back yields an unnamed Color with the same channels.
        /// </summary>
        public int LabelColorString {
            get { return _labelColor.ToArgb();} 
            set { _labelColor = Color.FromArgb(value);}
        }

        [XmlIgnore]
        public Color LabelColor {
            get { return _labelColor; } 
            set { _labelColor = value; }
        }

        [XmlIgnore]
        public System.Windows.Media.Brush LabelBrush {
            // A new SolidColorBrush is built from the current color on every read, so brushes
            // handed out earlier do not follow later color changes.
            get { return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(_labelColor.A, _labelColor.R, _labelColor.G, _labelColor.B)); }
        }

        private Color _labelBackColor = Color.Black;
        public int LabelBackColorString {
            get { return _labelBackColor.ToArgb();}
            set { _labelBackColor = Color.FromArgb(value);}
        }

        [XmlIgnore]
        public Color LabelBackColor {
            get { return _labelBackColor; } 
            set { _labelBackColor = value; }
        }

        [XmlIgnore]
        public System.Windows.Media.Brush LabelBackgroundBrush {
            get { return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(_labelBackColor.A, _labelBackColor.R, _labelBackColor.G, _labelBackColor.B)); }
        }

        
        private Point _labelPosition = new Point(20, 20);
        public Point LabelPosition {
            get {  return _labelPosition;}
            set { _labelPosition = value;}
        }

        private Size _labelSize = new Size(200, 17);
        public Size LabelSize {
            get { return _labelSize; }
            set { _labelSize = value; }
        }

        private bool isRelative = false;
        private PointF _labelRelativPosition = new PointF(0.1f, 0.1f);
        private SizeF _labelRelativSize = new SizeF(0.5f, 0.1f);

        private RectangleF _ruleRect = new RectangleF();
        private Color _ruleColor = Color.Yellow;
        private int _ruleRectBorderSize = 4;

        private RectangleF _borderRect = new RectangleF();
        /// <summary>
        /// Alpha 180 of 255 makes the default border a partly transparent red.
        /// </summary>
        private Color _borderColor = Color.FromArgb(180, 255, 0, 0);
        private int _borderRectSize = 20;

        string _fontType = "Arial";
        public string FontType {
            get { return _fontType; }
            set { _fontType = value; }
        }

        private RectangleF _objectRect = new RectangleF();
        private Color _objectColor = Color.Red;
        private int _objectRectBorderSize = 4;

        string _fontStyle = "Bold";
        public string FontStyleString {
            get { return _fontStyle; }
            set { _fontStyle = value; }
        }

        /// <summary>
        /// Read-only, so XmlSerializer skips it and FontStyleString holds the value. The string is
        /// split on '|', and only the first two parts are matched, case-insensitively, against
        /// Italic and Regular; anything else counts as Bold. A single part is combined with itself.
        /// Examples: "Italic|Bold" gives Italic|Bold, "Regular|Italic" gives Italic because Regular
        /// is zero, and "regular" gives Regular.
        /// </summary>
        public System.Drawing.FontStyle FontStyle {
            get
            {
                System.Drawing.FontStyle styleValue1 = System.Drawing.FontStyle.Bold;
                System.Drawing.FontStyle styleValue2 = System.Drawing.FontStyle.Bold;
                var values = _fontStyle.Split('|');
                if(values[0].ToLower().Equals(System.Drawing.FontStyle.Italic.ToString().ToLower()))
                {
                    styleValue1 = System.Drawing.FontStyle.Italic;
                }
                else if (values[0].ToLower().Equals(System.Drawing.FontStyle.Regular.ToString().ToLower()))
                {
                    styleValue1 = System.Drawing.FontStyle.Regular;
                }
                if (values.Length > 1)
                {
                    if (values[1].ToLower().Equals(System.Drawing.FontStyle.Italic.ToString().ToLower()))
                    {
                        styleValue2 = System.Drawing.FontStyle.Italic;
                    }
                    else if (values[1].ToLower().Equals(System.Drawing.FontStyle.Regular.ToString().ToLower()))
                    {
                        styleValue2 = System.Drawing.FontStyle.Regular;
                    }
                }
                else
                {
                    styleValue2 = styleValue1;
                }

                return styleValue1 | styleValue2;
            }
        }

        private bool _IsFDSLabel = false;
        public bool IsFDSLabel {
            get { return _IsFDSLabel; }
            set { _IsFDSLabel = value; }
        }

        public RectangleF RuleRect {
            get {return _ruleRect;}
            set {_ruleRect = value;}
        }

        public RectangleF ObjectRect {
            get { return _objectRect; }
            set {_objectRect = value;}
        }

        public Color RuleColor {
            get {return _ruleColor;}
            set { _ruleColor = value;}
        }

        public int RuleRectBorderSize {
            get { return _ruleRectBorderSize; }
            set { _ruleRectBorderSize = value;}
        }

        public Color ObjectColor {
            get { return _objectColor; }
            set { _objectColor = value;}
        }

        public int ObjectRectBorderSize {
            get {return _objectRectBorderSize; }
            set { _objectRectBorderSize = value; }
        }

        private int _streamId = 1;

        private int _itemIndex = -1;
        public int ItemIndex { 
            get => _itemIndex; 
            set => _itemIndex = value; 
        }

        public bool IsRelative { get => isRelative; set => isRelative = value; }

        /// <summary>
        /// The Background. prefix selects the LabelPosition enum rather than the LabelPosition
        /// point property of this class; the default is TOP_LEFT.
        /// </summary>
        private LabelPosition _Alignment = Background.LabelPosition.TOP_LEFT;
        public LabelPosition Alignment {
            get { return _Alignment; }
            set { _Alignment = value;}
        }

        public RectangleF BorderRect { get => _borderRect; set => _borderRect = value; }
        public Color BorderColor { get => _borderColor; set => _borderColor = value; }
        public int BorderRectSize { get => _borderRectSize; set => _borderRectSize = value; }
    }
}
