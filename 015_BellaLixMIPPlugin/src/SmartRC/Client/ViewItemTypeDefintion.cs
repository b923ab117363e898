/*
 * A fixed table of ten view item types, each pairing an index, background and foreground colors
 * and a label. Controls select an entry by casting a preview type to int and ask it for brushes in
 * those colors.
 */
using System;
using System.Windows.Media;
using BellaLix.MIPPlugin.SmartRC;

namespace BellaLix.MIPPlugin.SmartRC.Client
{
    public class ViewItemTypeDefintion
    {
        int _Index;
        Color _BackColor;
        String _Text;
        Color _ForColor;
        /// <summary>
        /// Each entry's Index equals its position in the array, so an int index selects the
        /// matching entry directly. The array reference is readonly, but each entry's setters can
        /// still change it.
        /// </summary>
        public static readonly ViewItemTypeDefintion[] ALL_VIEWITEM_TYPES = new ViewItemTypeDefintion[] {
             new ViewItemTypeDefintion(0, Colors.DarkBlue, Colors.White, "Live Video"),
             new ViewItemTypeDefintion(1, Colors.DarkRed, Colors.White, "Playback loop Video"),
             new ViewItemTypeDefintion(2, Colors.Yellow, Colors.Black, "Alarm Image"),
             new ViewItemTypeDefintion(3, Colors.Green, Colors.White, "Pre-Alarm Image"),
             new ViewItemTypeDefintion(4, Colors.GreenYellow, Colors.Black, "Post-Alarm Image"),
             new ViewItemTypeDefintion(5, Colors.DarkGray, Colors.White, "Alarm Control"),
             new ViewItemTypeDefintion(6, Colors.LightBlue, Colors.Black, "Live Related Camera 1"),
             new ViewItemTypeDefintion(7, Colors.Aqua, Colors.Black, "Live Related Camera 2"),
             new ViewItemTypeDefintion(8, Colors.CornflowerBlue, Colors.Black, "Live Related Camera 3"),
             new ViewItemTypeDefintion(9, Colors.White, Colors.Black, "Related Map")
        };

        public ViewItemTypeDefintion(int index, Color backColor, Color forColor, String text)
        {
            _Index = index;
            _BackColor = backColor;
            _Text = text;
            _ForColor = forColor;
        }

        public int Index
        {
            get { return _Index; }
            set { _Index = value; }
        }

        public Color BackColor
        {
            get { return _BackColor; }
            set { _BackColor = value; }
        }

        public String Text
        {
            get { return _Text; }
            set { _Text = value; }
        }

        public Color ForColor
        {
            get { return _ForColor; }
            set { _ForColor = value; }
        }



        /// <summary>
        /// Creates a new brush on every call, so callers never share a brush instance.
        /// </summary>
        public Brush getColoredBackBrush()
        {
            return new SolidColorBrush(BackColor);
        }

        public Brush getColoredForgroundBrush()
        {
            return new SolidColorBrush(ForColor);
        }
    }
}
