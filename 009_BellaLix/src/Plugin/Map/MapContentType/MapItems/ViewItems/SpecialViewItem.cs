/*
 * Holds the display settings for one map view item: a label, back and border colours, a background
 * image with its URL and layout, and a website URL. Every setting is a plain get/set property with
 * no checks. The layout is stored as text, and BackImageLayout turns that text into an ImageLayout
 * value when read.
 */
namespace BellaLix.Plugin.Map.MapContentType.MapItems.ViewItems
{
	public class SpecialViewItem
	{
		private CustomLabel label;
		private System.Drawing.Color backcolor = global::System.Drawing.Color.Black;
		private System.Drawing.Color bordercolor = global::System.Drawing.Color.Black;
		/// <summary>
		/// Defaults to the enum name text "Zoom", so BackImageLayout returns Zoom until the string
		/// is changed.
		/// </summary>
		private string backImageLayout = global::System.Windows.Forms.ImageLayout.Zoom.ToString();
		/// <summary>
		/// Nothing in this class loads the bitmap from backImageUrl; the two are set separately.
		/// </summary>
		private global::System.Drawing.Bitmap backImage = null;
		private string backImageUrl = "xDisplay.png";
		private string webSiteUrl = "http://portal.example";

		/// <summary>
		/// Only the label is set here; every other setting keeps its field default until assigned.
		/// </summary>
		public SpecialViewItem(string label)
		{
			this.label = new CustomLabel(label);
		}

		public BellaLix.Plugin.Map.MapContentType.MapItems.ViewItems.CustomLabel Label
		{
			get
			{
				return this.label;
			}
			set
			{
				this.label = value;
			}
		}

		public string WebSiteUrl
		{
			get
			{
				return this.webSiteUrl;
			}
			set
			{
				this.webSiteUrl = value;
			}
		}

		public global::System.Drawing.Color Backcolor
		{
			get
			{
				return backcolor;
			}
			set
			{
				backcolor = value;
			}
		}

		public global::System.Drawing.Color Bordercolor
		{
			get
			{
				return bordercolor;
			}
			set
			{
				bordercolor = value;
			}
		}

		public global::System.Drawing.Bitmap BackImage
		{
			get
			{
				return backImage;
			}
			set
			{
				backImage = value;
			}
		}

		public string BackImageUrl
		{
			get
			{
				return backImageUrl;
			}
			set
			{
				backImageUrl = value;
			}
		}

		/// <summary>
		/// Accepts any text, but a null value makes the BackImageLayout getter throw when it calls
		/// ToLower.
		/// </summary>
		public string BackImageLayoutString
		{
			get
			{
				return backImageLayout;
			}
			set
			{
				backImageLayout = value;
			}
		}

		/// <summary>
		/// Compares lowercased names, so "STRETCH" gives Stretch; "center", an empty string or any
		/// unknown text falls through to Center.
		/// </summary>
		public global::System.Windows.Forms.ImageLayout BackImageLayout
		{
			get
			{
				if (backImageLayout.ToLower().Equals(global::System.Windows.Forms.ImageLayout.None.ToString().ToLower()))
				{
					return System.Windows.Forms.ImageLayout.None;
				}
				else if (backImageLayout.ToLower().Equals(global::System.Windows.Forms.ImageLayout.Stretch.ToString().ToLower()))
				{
					return System.Windows.Forms.ImageLayout.Stretch;
				}
				else if (backImageLayout.ToLower().Equals(global::System.Windows.Forms.ImageLayout.Tile.ToString().ToLower()))
				{
					return System.Windows.Forms.ImageLayout.Tile;
				}
				else if (backImageLayout.ToLower().Equals(global::System.Windows.Forms.ImageLayout.Zoom.ToString().ToLower()))
				{
					return System.Windows.Forms.ImageLayout.Zoom;
				}
				else return System.Windows.Forms.ImageLayout.Center;
			}
		}
	}
}
