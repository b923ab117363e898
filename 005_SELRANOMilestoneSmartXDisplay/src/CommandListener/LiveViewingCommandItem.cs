/*
 * Builds one LiveViewingCommandItem from a videowallcommand XML document: the required videolayout
 * attribute of matrixcommand, its optional timetoshow and viewname, and a list of viewer objects
 * placed in slot order. Each viewItem node becomes a CameraViewer, CarrousselViewer,
 * EmptyLabelViewer or HtmlViewer. Documents without viewItem nodes are read in the legacy form of
 * plain camera nodes. Optional settings sit in their own try blocks, so a malformed one only loses
 * that setting. A failure outside those blocks returns the empty default item instead.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using SELRANO.Milestone.SmartXDisplay.Carroussel;
using SELRANO.Milestone.SmartXDisplay.UI;
using SELRANO.Milestone.SmartXDisplay.UI.ViewerControls;
using System.Drawing;

namespace SELRANO.Milestone.SmartXDisplay.CommandListener
{
    /// <summary>
    /// The command a display runs: the layout to use, the viewers to place in it, an optional name
    /// and an optional showing time, with -1 meaning no time was given.
    /// </summary>
    public class LiveViewingCommandItem
    {
        int videoLayoutId;
        /// <summary>
        /// The parser fills this with CameraViewer, CarrousselViewer, EmptyLabelViewer and
        /// HtmlViewer objects, each carrying its own slot index.
        /// </summary>
        List<Object> viewItems;
        int timeToShow = -1;
        String viewName = "";

        /// <summary>
        /// Keeps the caller's list itself, so later changes to that list show through ViewItems.
        /// </summary>
        public LiveViewingCommandItem(string viewName, int layout, List<Object> viewItems, int timeToShow) {
            this.viewName = viewName;
            this.videoLayoutId = layout;
            this.viewItems = viewItems; 
            this.timeToShow = timeToShow;
        }

        public string ViewName
        {
            get { return viewName; }
            set { viewName = value; }
        }

        public int VideoLayoutId
	    {
            get { return videoLayoutId; }
            set { videoLayoutId = value; }
	    }


        public List<object> ViewItems
	    {
            get { return viewItems; }
            set { viewItems = value; }
	    }

        public int TimeToShow
	    {
            get { return timeToShow; }
            set { timeToShow = value; }
	    }

        /// <summary>
        /// Every result is parsed into locals first, and the item is built only at the end. If the
        /// root node, matrixcommand, a readable videolayout, a viewItem type, a camera id or name,
        /// or any carrousselItem id, time or name is missing or malformed, the outer catch returns
        /// the default item. That item has layout -1, an empty list and time -1, and every viewer
        /// parsed so far is dropped.
        /// </summary>
        internal static LiveViewingCommandItem createCommandItemFromXml(XmlDocument doc) {
            LiveViewingCommandItem lvcItem = new LiveViewingCommandItem("",-1,new List<Object>(),-1);

            try {
                int videoLayoutId = -1;
                int timeToShow = -1;
                string viewName = "";
                List<Object> viewItems = new List<Object>();
                XmlNode rootNode = doc.SelectSingleNode("videowallcommand");
                XmlNode systemInitNode = rootNode.SelectSingleNode("systeminit");
                XmlNode matrixCommandNode = rootNode.SelectSingleNode("matrixcommand");
                // The only required matrixcommand setting: a missing attribute or a non-integer
                // value ends parsing through the outer catch.
                videoLayoutId = Int32.Parse(matrixCommandNode.Attributes["videolayout"].InnerText);
                
                try
                {
                    // A non-numeric timetoshow is swallowed here and leaves -1, the same as no
                    // attribute.
                    if (matrixCommandNode.Attributes["timetoshow"] != null)
                    {
                        timeToShow = Int32.Parse(matrixCommandNode.Attributes["timetoshow"].InnerText);
                    }
                }
                catch (Exception) { }

                try
                {
                    if (matrixCommandNode.Attributes["viewname"] != null)
                    {
                        viewName = matrixCommandNode.Attributes["viewname"].InnerText;
                    }
                }
                catch (Exception) { }

                XmlNodeList viewItemNodes = matrixCommandNode.SelectNodes("viewItem");
                // Any viewItem child selects the typed format. Type names are compared
                // case-sensitively, and a node of another type adds nothing but still uses up a
                // slot index.
                if (viewItemNodes.Count > 0) {

                    // Slots are numbered in document order unless a node's index attribute resets
                    // the counter. For example, with three viewItem nodes where only the second
                    // has index="2", the slots are 0, 2 and 3. An index of 3 or more is ignored,
                    // because it must be below the node count.
                    int nextIndex = 0;
                    foreach (XmlNode viewItemNode in viewItemNodes) {
                        String type = viewItemNode.Attributes["type"].InnerText;
                        if (type.Equals("camera")) {
                            String cameraFQIDString = viewItemNode.Attributes["id"].InnerText;
                            String title = viewItemNode.Attributes["name"].InnerText;
                            bool hasAudio = false;
                            
                            try
                            {
                                if (viewItemNode.Attributes["index"] != null)
                                {
                                    int newIndex = Int32.Parse(viewItemNode.Attributes["index"].InnerText);
                                    // Only the upper bound is checked; any value below the number
                                    // of viewItem nodes, negative ones included, becomes this
                                    // node's slot.
                                    if (newIndex < viewItemNodes.Count)
                                    {
                                        nextIndex = newIndex;
                                    }
                                }
                            }
                            catch (Exception) { }

                            String labelText = "";
                            try
                            {
                                if (viewItemNode.Attributes["labeltext"] != null)
                                {
                                    labelText = viewItemNode.Attributes["labeltext"].InnerText;
                                }
                            }
                            catch (Exception) { }

                            // Int16.Parse rejects values outside the short range, and a failed
                            // parse keeps the default of 100.
                            short quality = 100;
                            try
                            {
                                if (viewItemNode.Attributes["quality"] != null)
                                {
                                    quality = Int16.Parse(viewItemNode.Attributes["quality"].InnerText);
                                }
                            }
                            catch (Exception) { }

                            Color labelBackingColor = Color.Black;
                            try
                            {
                                // Only the red attribute is checked for presence. A missing green
                                // or blue, a non-number, or a channel outside 0 to 255 (which
                                // Color.FromArgb rejects) leaves the header black.
                                if (viewItemNode.Attributes["headercolor_red"] != null)
                                {
                                    int red = Int32.Parse(viewItemNode.Attributes["headercolor_red"].InnerText);
                                    int green = Int32.Parse(viewItemNode.Attributes["headercolor_green"].InnerText);
                                    int blue = Int32.Parse(viewItemNode.Attributes["headercolor_blue"].InnerText);
                                    labelBackingColor = Color.FromArgb(red, green, blue);
                                }
                            }
                            catch (Exception) { }
                            
                            // The constructor always gets hasAudio false; the audio attribute is
                            // applied to the viewer afterwards.
                            CameraViewer newCamViewer = new CameraViewer(nextIndex, cameraFQIDString, title, labelText, hasAudio, quality, labelBackingColor);
                            
                            try
                            {
                                if (viewItemNode.Attributes["audio"] != null)
                                {
                                    // Only the exact text "1" turns audio on; any other value
                                    // turns it off.
                                    newCamViewer.HasAudio = viewItemNode.Attributes["audio"].InnerText.Equals("1");
                                }
                            }
                            catch (Exception) { }
                            
                            try
                            {
                                // The presence of x gates the position; a missing or malformed y
                                // then throws and the position is left unchanged.
                                if (viewItemNode.Attributes["labelposx"] != null)
                                {
                                    Point labelPos = new Point(Int32.Parse(viewItemNode.Attributes["labelposx"].InnerText), Int32.Parse(viewItemNode.Attributes["labelposy"].InnerText));
                                    newCamViewer.Label.LabelPosition = labelPos;
                                }
                            }
                            catch (Exception) { }
                            
                            try
                            {
                                if (viewItemNode.Attributes["labelwidth"] != null)
                                {
                                    // As with the position, labelheight must come with labelwidth
                                    // or the size is skipped.
                                    Size labelSize = new Size(Int32.Parse(viewItemNode.Attributes["labelwidth"].InnerText), Int32.Parse(viewItemNode.Attributes["labelheight"].InnerText));
                                    newCamViewer.Label.LabelSize = labelSize;
                                }
                            }
                            catch (Exception) { }
                            
                            try
                            {
                                if (viewItemNode.Attributes["labelfsize"] != null)
                                {
                                    int fs = Int32.Parse(viewItemNode.Attributes["labelfsize"].InnerText);
                                    newCamViewer.Label.FontSize = fs;
                                }
                            }
                            catch (Exception) { }
                            
                            try
                            {
                                if (viewItemNode.Attributes["labelftype"] != null)
                                {
                                    String ft = viewItemNode.Attributes["labelftype"].InnerText;
                                    newCamViewer.Label.FontType = ft;
                                }
                            }
                            catch (Exception) { }
                            
                            try
                            {
                                if (viewItemNode.Attributes["labelfstyle"] != null)
                                {
                                    String fs = viewItemNode.Attributes["labelfstyle"].InnerText;
                                    newCamViewer.Label.FontStyleString = fs;
                                }
                            }
                            catch (Exception) { }
                            
                            try
                            {
                                if (viewItemNode.Attributes["labelfgca"] != null)
                                {
                                    // Color.FromArgb takes alpha first, so the four attributes are
                                    // read in the order a, r, g, b; each must lie within 0 to 255.
                                    Color fgc = Color.FromArgb(Int32.Parse(viewItemNode.Attributes["labelfgca"].InnerText), Int32.Parse(viewItemNode.Attributes["labelfgcr"].InnerText), Int32.Parse(viewItemNode.Attributes["labelfgcg"].InnerText), Int32.Parse(viewItemNode.Attributes["labelfgcb"].InnerText));
                                    newCamViewer.Label.Forcolor = fgc;
                                }
                            }
                            catch (Exception) { }
                            
                            try
                            {
                                if (viewItemNode.Attributes["labelbgca"] != null)
                                {
                                    Color bgc = Color.FromArgb(Int32.Parse(viewItemNode.Attributes["labelbgca"].InnerText), Int32.Parse(viewItemNode.Attributes["labelbgcr"].InnerText), Int32.Parse(viewItemNode.Attributes["labelbgcg"].InnerText), Int32.Parse(viewItemNode.Attributes["labelbgcb"].InnerText));
                                    newCamViewer.Label.LabelBackcolor = bgc;
                                }
                            }
                            catch (Exception) { }

                            viewItems.Add(newCamViewer);
                        }
                        else if (type.Equals("carroussel")) {
                            try
                            {
                                // For carroussels, label and html items, no presence check is
                                // made. A missing attribute throws a NullReferenceException that
                                // the empty catch absorbs, which has the same effect as the checks
                                // used for cameras.
                                int newIndex = Int32.Parse(viewItemNode.Attributes["index"].InnerText);
                                if (newIndex < viewItemNodes.Count)
                                {
                                    nextIndex = newIndex;
                                }
                            }
                            catch (Exception) { }

                            List<CarrousselItem> carrousselItems = new List<CarrousselItem>();
                            XmlNodeList itemNodes = viewItemNode.SelectNodes("carrousselItem");
                            // Items are kept in document order. Any missing attribute or
                            // non-integer time aborts the whole command through the outer catch,
                            // not just this carroussel.
                            foreach (XmlNode itemNode in itemNodes) {
                                String id = itemNode.Attributes["id"].InnerText;
                                int time = Int32.Parse(itemNode.Attributes["time"].InnerText);
                                String title = itemNode.Attributes["name"].InnerText;

                                carrousselItems.Add(new CarrousselItem(id, title, time));
                            }
                            // No slot index is passed here, though nextIndex still advances for
                            // this node at the end of the loop.
                            CarrousselViewer carrCam = new CarrousselViewer(carrousselItems);
                            viewItems.Add(carrCam);
                        }
                        else if (type.Equals("label"))
                        {
                            String labelText = "";
                            try
                            {
                                // Empty text is kept when the attribute is missing, so a label
                                // viewer can be a plain coloured or image panel.
                                labelText = viewItemNode.Attributes["labeltext"].InnerText;
                            }
                            catch (Exception) { }

                            try
                            {
                                int newIndex = Int32.Parse(viewItemNode.Attributes["index"].InnerText);
                                if (newIndex < viewItemNodes.Count)
                                {
                                    nextIndex = newIndex;
                                }
                            }
                            catch (Exception) { }

                            EmptyLabelViewer newLabelViewer = new EmptyLabelViewer(nextIndex,labelText);

                            try
                            {
                                Point labelPos = new Point(Int32.Parse(viewItemNode.Attributes["labelposx"].InnerText), Int32.Parse(viewItemNode.Attributes["labelposy"].InnerText));
                                newLabelViewer.Label.LabelPosition = labelPos;
                            }
                            catch (Exception) { }

                            try
                            {
                                Size labelSize = new Size(Int32.Parse(viewItemNode.Attributes["labelwidth"].InnerText), Int32.Parse(viewItemNode.Attributes["labelheight"].InnerText));
                                newLabelViewer.Label.LabelSize = labelSize;
                            }
                            catch (Exception) { }

                            try
                            {
                                int fs = Int32.Parse(viewItemNode.Attributes["labelfsize"].InnerText);
                                newLabelViewer.Label.FontSize = fs;
                            }
                            catch (Exception) { }

                            try
                            {
                                String ft = viewItemNode.Attributes["labelftype"].InnerText;
                                newLabelViewer.Label.FontType = ft;
                            }
                            catch (Exception) { }
                            
                            try
                            {
                                String fs = viewItemNode.Attributes["labelfstyle"].InnerText;
                                newLabelViewer.Label.FontStyleString = fs;
                            }
                            catch (Exception) { }
                            
                            try
                            {
                                Color fgc = Color.FromArgb(Int32.Parse(viewItemNode.Attributes["labelfgca"].InnerText), Int32.Parse(viewItemNode.Attributes["labelfgcr"].InnerText), Int32.Parse(viewItemNode.Attributes["labelfgcg"].InnerText), Int32.Parse(viewItemNode.Attributes["labelfgcb"].InnerText));
                                newLabelViewer.Label.Forcolor = fgc;
                            }
                            catch (Exception) { }

                            try
                            {
                                Color bgc = Color.FromArgb(Int32.Parse(viewItemNode.Attributes["labelbgca"].InnerText), Int32.Parse(viewItemNode.Attributes["labelbgcr"].InnerText), Int32.Parse(viewItemNode.Attributes["labelbgcg"].InnerText), Int32.Parse(viewItemNode.Attributes["labelbgcb"].InnerText));
                                newLabelViewer.Label.LabelBackcolor = bgc;
                            }
                            catch (Exception) { }

                            try
                            {
                                // Backcolor and Bordercolor colour the viewer itself, apart from
                                // its Label's own colours set just above.
                                Color bgc = Color.FromArgb(Int32.Parse(viewItemNode.Attributes["backca"].InnerText), Int32.Parse(viewItemNode.Attributes["backcr"].InnerText), Int32.Parse(viewItemNode.Attributes["backcg"].InnerText), Int32.Parse(viewItemNode.Attributes["backcb"].InnerText));
                                newLabelViewer.Backcolor = bgc;
                            }
                            catch (Exception) { }

                            try
                            {
                                Color bgc = Color.FromArgb(Int32.Parse(viewItemNode.Attributes["borderca"].InnerText), Int32.Parse(viewItemNode.Attributes["bordercr"].InnerText), Int32.Parse(viewItemNode.Attributes["bordercg"].InnerText), Int32.Parse(viewItemNode.Attributes["bordercb"].InnerText));
                                newLabelViewer.Bordercolor = bgc;
                            }
                            catch (Exception) { }
                            try
                            {
                                // The URL is stored before the bitmap is loaded from that path. If
                                // the file cannot be read, the viewer keeps the URL but gets no
                                // image and no layout string, because the later steps are skipped.
                                String ls = viewItemNode.Attributes["backimage"].InnerText;
                                newLabelViewer.BackImageUrl = ls;
                                Bitmap backImg = new Bitmap(ls, false);
                                newLabelViewer.BackImage = backImg;
                                String tt = viewItemNode.Attributes["backimagelayout"].InnerText;
                                newLabelViewer.BackImageLayoutString = tt;
                            }
                            catch (Exception) { }

                            viewItems.Add(newLabelViewer);
                        }
                        else if (type.Equals("html"))
                        {
                            String html = "";
                            String url = "";
                            try
                            {
                                // The page address and the inline content are read independently;
                                // the HtmlViewer receives both, each empty when its attribute is
                                // absent.
                                url = viewItemNode.Attributes["websiteurl"].InnerText;
                            }
                            catch (Exception) { }

                            try
                            {
                                html = viewItemNode.Attributes["labeltext"].InnerText;
                            }
                            catch (Exception) { }

                            try
                            {
                                int newIndex = Int32.Parse(viewItemNode.Attributes["index"].InnerText);
                                if (newIndex < viewItemNodes.Count)
                                {
                                    nextIndex = newIndex;
                                }
                            }
                            catch (Exception) { }

                            HtmlViewer newHtmlViewer = new HtmlViewer(nextIndex, html, url);
                            viewItems.Add(newHtmlViewer);
                            
                        }
                        // Runs for every viewItem node, whatever its type, so the next node
                        // defaults to one past this node's slot.
                        nextIndex++; 
                    }
                }
                else {//legacy format with plain camera nodes
                    // Legacy cameras always take consecutive slots from 0, with quality 100, no
                    // audio, an empty label and a black header. No camera nodes at all gives an
                    // empty list with the parsed layout.
                    int nextIndex = 0;
                    short quality = 100; //set default quality
                    viewItemNodes = matrixCommandNode.SelectNodes("camera");
                    foreach (XmlNode viewItemNode in viewItemNodes)
                    {
                        String cameraFQIDString = viewItemNode.Attributes["id"].InnerText;
                        String title = viewItemNode.Attributes["name"].InnerText;
                        String labelText = "";
                        viewItems.Add(new CameraViewer(nextIndex,cameraFQIDString, title,labelText,false, quality, Color.Black));
                        nextIndex++;
                    }
                }
                lvcItem = new LiveViewingCommandItem(viewName, videoLayoutId, viewItems, timeToShow);
            }
            catch (Exception) {
            }
            return lvcItem;
        }
    }
}
