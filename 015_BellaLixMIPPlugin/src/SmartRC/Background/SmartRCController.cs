using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;
using BellaLix.MIPPlugin.SmartRC.Logging;
using System.Net.Http;
using BellaLix.MIPPlugin.SmartRC.Background.ScreenHelper;

namespace BellaLix.MIPPlugin.SmartRC.Background
{
    public partial class SmartRCController
    {
        /// <summary>
        /// The object parameter must be an object[] laid out as {ImageViewerAddOn, CameraLabel,
        /// Rectangle, bool}. A context of any other shape makes a cast or member access throw, and
        /// the catch at the end logs that and draws nothing.
        /// </summary>
        private void drawOverlay(object ctx)
        {
            try
            {
                // The `as` casts give null for an element of the wrong type, and the failure then
                // surfaces at the first member access on that null, for example
                // labelItem.IsRelative.
                ImageViewerAddOn newImageViewer = (ctx as object[])[0] as ImageViewerAddOn;
                CameraLabel labelItem = (ctx as object[])[1] as CameraLabel;
                // The Rectangle and bool are unboxed with hard casts, so a missing or wrongly
                // typed element throws InvalidCastException or NullReferenceException here. rect
                // is only used to scale the font in the relative branch.
                Rectangle rect = (Rectangle)(ctx as object[])[2];
                bool overlayLogging = (bool)(ctx as object[])[3];

                if (overlayLogging)
                {
                    Logging.Logging.getLoggingInstance().printOut("CarouselViewItem ImageViewer with label stack. Preparing for draw new Overlay - 1 ", false, false);
                }
                // Non-relative labels are drawn with GDI+ into bitmaps positioned in image pixels.
                // Relative labels become WPF elements placed by alignment and margin, so they
                // follow the viewer's layout instead.
                if (!labelItem.IsRelative)
                {
                    // This is the fallback pixel size used when no displayed frame size can be
                    // read. It sets the size of both overlay bitmaps and the scale for the
                    // fractional rectangles.
                    Size imageSize = new Size(1920, 1080);

                    bool fds = false;
                    // Takes the major version from the text before the first dot of the running
                    // application's product version, e.g. "10.2.0" gives 10, which sets fds. A
                    // version with no dot makes IndexOf return -1, Substring throws, and the outer
                    // catch logs it.
                    if (int.Parse(System.Windows.Forms.Application.ProductVersion.Substring(0, System.Windows.Forms.Application.ProductVersion.IndexOf("."))) >= 10)
                        fds = true;

                    if (!fds)
                    {
                        if (labelItem.StreamId == 1)
                        {
                            imageSize = new Size(1920, 1080);
                        }

                        // Before version 10 the current frame size is always queried, so overlay
                        // pixels line up with the decoded image. The fallback stays if the viewer
                        // returns null.
                        Bitmap displayedImage = newImageViewer.GetCurrentDisplayedImageAsBitmap();
                        if (displayedImage != null)
                        {
                            // Because the test uses ||, a frame with only one non-zero dimension
                            // still replaces the fallback size.
                            if (displayedImage.Size.Width != 0 || displayedImage.Size.Height != 0)
                            {
                                imageSize = displayedImage.Size;
                            }
                        }
                    }
                    else
                    {
                        // On version 10 and later the frame is queried only for labels flagged
                        // IsFDSLabel. Every other label keeps the 1920x1080 fallback.
                        if (labelItem.IsFDSLabel)
                        {
                            Bitmap displayedImage = newImageViewer.GetCurrentDisplayedImageAsBitmap();
                            if (displayedImage != null)
                            {
                                if (displayedImage.Size.Width != 0 || displayedImage.Size.Height != 0)
                                {
                                    imageSize = displayedImage.Size;
                                }
                            }
                        }
                    }

                    // A new GDI+ bitmap starts fully transparent, so only the rounded background
                    // and the text cover the video.
                    Bitmap bmp = new Bitmap(imageSize.Width, imageSize.Height);
                    Graphics g = Graphics.FromImage(bmp);

                    Font font = new Font(labelItem.FontType, labelItem.FontSize, labelItem.FontStyle);
                    Brush textColor = new SolidBrush(labelItem.LabelColor);
                    Brush backgroundColor = new SolidBrush(labelItem.LabelBackColor);
                    Pen backgroundColorPen = new Pen(backgroundColor);

                    // The measured text size sets the background box. Example: text measuring 83.4
                    // x 18.2 at LabelPosition (20,30) gives width ceil(83.4)+10 = 94 and height
                    // ceil(18.2)+2 = 21. The box is shifted 5 left and 2 up, giving (15,28,94,21),
                    // which centres the 10 px horizontal padding around the text.
                    SizeF stringSize = g.MeasureString(labelItem.LabelText, font);

                    int height = (int)Math.Ceiling(stringSize.Height) + 2;
                    int width = (int)Math.Ceiling(stringSize.Width) + 10;
                    Rectangle rectWithMargin = new Rectangle(labelItem.LabelPosition.X - 5, labelItem.LabelPosition.Y - 2, width, height);
                    // The 20 passed here is used as the arc bounding size in DrawRoundedRectangle,
                    // so the visible corner radius is 10 px.
                    DrawRoundedRectangle(g, rectWithMargin, 20, backgroundColorPen, labelItem.LabelBackColor);
                    g.DrawString(labelItem.LabelText, font, textColor, labelItem.LabelPosition);
                    textColor.Dispose();
                    // The Graphics is released before the bitmap goes to SetOverlay, so every draw
                    // call has been applied to bmp by then.
                    g.Dispose();

                    // Version 10 and later use a different fifth flag and Top/Left docking, while
                    // older versions pass no docking. Both set the label under overlayId.
                    if (!fds)
                        newImageViewer.SetOverlay(bmp, overlayId, true, false, true, 1, System.Windows.Forms.DockStyle.None, System.Windows.Forms.DockStyle.None, 0.0, 0.0);
                    else
                        newImageViewer.SetOverlay(bmp, overlayId, true, false, false, 1, System.Windows.Forms.DockStyle.Top, System.Windows.Forms.DockStyle.Left, 0.0, 0.0);

                    // bmp is disposed as soon as SetOverlay returns, so any change here must not
                    // touch bmp after this point.
                    bmp.Dispose();

                    // A second bitmap is built only when at least one of the three rectangles is
                    // non-empty. Each rectangle is then drawn only if its own border size is also
                    // positive.
                    if ((!labelItem.RuleRect.IsEmpty) || (!labelItem.ObjectRect.IsEmpty) || (!labelItem.BorderRect.IsEmpty))
                    {
                        // The rectangles go into their own bitmap, set under overlayId + 1, so
                        // label and rectangles occupy distinct overlay ids.
                        Bitmap bmpRectangles = new Bitmap(imageSize.Width, imageSize.Height);
                        Graphics gRectangles = Graphics.FromImage(bmpRectangles);

                        if ((!labelItem.BorderRect.IsEmpty) && (labelItem.BorderRectSize > 0))
                        {
                            Rectangle borderRect = new Rectangle();
                            SolidBrush colorPenPoint = new SolidBrush(labelItem.BorderColor);
                            Pen colorPen = new Pen(colorPenPoint, labelItem.BorderRectSize);

                            // BorderRect holds fractions of the image and is scaled to pixels,
                            // then inset by half the pen width, because GDI+ centres the stroke on
                            // the outline. Example: (0,0,1,1) with pen 6 on 1920x1080 gives
                            // (3,3,1914,1074), whose stroke spans exactly 0..1920 by 0..1080.
                            borderRect.X = (int)(imageSize.Width * labelItem.BorderRect.X) + (int)colorPen.Width / 2;
                            borderRect.Y = (int)(imageSize.Height * labelItem.BorderRect.Y) + (int)colorPen.Width / 2;
                            borderRect.Width = (int)(imageSize.Width * labelItem.BorderRect.Width) - (int)colorPen.Width;
                            borderRect.Height = (int)(imageSize.Height * labelItem.BorderRect.Height) - (int)colorPen.Width;

                            gRectangles.DrawRectangle(colorPen, borderRect);

                            colorPenPoint.Dispose();
                            colorPen.Dispose();
                        }

                        if ((!labelItem.RuleRect.IsEmpty) && (labelItem.RuleRectBorderSize > 0))
                        {
                            Rectangle ruleRect = new Rectangle();
                            SolidBrush colorPenPoint = new SolidBrush(labelItem.RuleColor);
                            Pen colorPen = new Pen(colorPenPoint, labelItem.RuleRectBorderSize);

                            // The rule rectangle uses the same fraction-to-pixel scaling and
                            // half-pen inset as the border rectangle.
                            ruleRect.X = (int)(imageSize.Width * labelItem.RuleRect.X) + (int)colorPen.Width / 2;
                            ruleRect.Y = (int)(imageSize.Height * labelItem.RuleRect.Y) + (int)colorPen.Width / 2;
                            ruleRect.Width = (int)(imageSize.Width * labelItem.RuleRect.Width) - (int)colorPen.Width;
                            ruleRect.Height = (int)(imageSize.Height * labelItem.RuleRect.Height) - (int)colorPen.Width;

                            gRectangles.DrawRectangle(colorPen, ruleRect);

                            colorPenPoint.Dispose();
                            colorPen.Dispose();
                        }

                        if ((!labelItem.ObjectRect.IsEmpty) && (labelItem.ObjectRectBorderSize > 0))
                        {
                            Rectangle objectRect = new Rectangle();
                            SolidBrush colorPenPoint = new SolidBrush(labelItem.ObjectColor);
                            Pen colorPen = new Pen(colorPenPoint, labelItem.ObjectRectBorderSize);

                            // Here the cast is applied after adding the half-pen offset. For
                            // non-negative fractions this gives the same pixels as the border and
                            // rule rectangles.
                            objectRect.X = (int)((imageSize.Width * labelItem.ObjectRect.X) + (int)colorPen.Width / 2);
                            objectRect.Y = (int)((imageSize.Height * labelItem.ObjectRect.Y) + (int)colorPen.Width / 2);
                            objectRect.Width = (int)(imageSize.Width * labelItem.ObjectRect.Width) - (int)colorPen.Width;
                            objectRect.Height = (int)(imageSize.Height * labelItem.ObjectRect.Height) - (int)colorPen.Width;

                            gRectangles.DrawRectangle(colorPen, objectRect);

                            colorPenPoint.Dispose();
                            colorPen.Dispose();
                        }

                        gRectangles.Dispose();

                        // The rectangle overlay is set with the same flags and no docking whatever
                        // the product version.
                        newImageViewer.SetOverlay(bmpRectangles, overlayId + 1, true, false, true, 1, System.Windows.Forms.DockStyle.None, System.Windows.Forms.DockStyle.None, 0.0, 0.0);

                    }
                }
                else
                {
                    // A System.Drawing.Font is built only to read its Bold and Italic flags, which
                    // are mapped to WPF FontStyle and FontWeight. Underline and strikeout styles
                    // are not carried over.
                    System.Drawing.Font restr = new System.Drawing.Font(labelItem.FontType, labelItem.FontSize, labelItem.FontStyle);
                    System.Windows.FontStyle wfs = restr.Italic ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal;
                    System.Windows.FontWeight wfw = restr.Bold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Regular;

                    System.Windows.Controls.Border labelBorder = new System.Windows.Controls.Border()
                    {
                        CornerRadius = new System.Windows.CornerRadius(5),
                        IsHitTestVisible = false, 
                        Background = labelItem.LabelBackgroundBrush
                    };

                    //Dynamically change FontSize
                    float scaleFactor = (float)rect.Width / 1000.0f;
                    // The font scales with the viewer width: half the configured size plus the
                    // size times width/1000. Example: FontSize 12 in a 1500 px wide rect gives 6 +
                    // 12 × 1.5 = 24. A zero-width rect gives 6.
                    float fontSizeToIncrease = ((float)labelItem.FontSize / 2.0f);
                    int fontSize = (int)(fontSizeToIncrease + (((float)labelItem.FontSize) * scaleFactor));

                    // With empty text no TextBlock is created, but the childless Border is still
                    // aligned, attached and given a Tag below.
                    if (!labelItem.LabelText.Equals(string.Empty))
                    {
                        System.Windows.Controls.TextBlock cameraName = new System.Windows.Controls.TextBlock()
                        {
                            Text = labelItem.LabelText,

                            FontSize = fontSize,
                            FontFamily = new System.Windows.Media.FontFamily(labelItem.FontType),
                            FontStyle = wfs,
                            FontWeight = wfw,

                            Foreground = labelItem.LabelBrush,

                            Background = System.Windows.Media.Brushes.Transparent,

                            IsHitTestVisible = false,
                            HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                            VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
                            Margin = new System.Windows.Thickness(10, 2, 10, 5)
                        };

                        labelBorder.Child = cameraName;
                    }

                    // Alignment picks the edge to anchor to. LabelPosition.X becomes the left or
                    // right margin only for left or right alignments, so X is ignored when
                    // centred, and Y becomes the top or bottom margin. An alignment outside these
                    // six values leaves WPF default alignment and zero margins.
                    LabelPosition position = labelItem.Alignment;

                    int leftDistance = 0;
                    int topDistance = 0;
                    int rightDistance = 0;
                    int bottomDistance = 0;

                    if (position == LabelPosition.BOTTOM_LEFT || position == LabelPosition.TOP_LEFT)
                    {
                        labelBorder.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                        leftDistance = labelItem.LabelPosition.X;
                    }
                    else if (position == LabelPosition.BOTTOM_CENTER || position == LabelPosition.TOP_CENTER)
                    {
                        labelBorder.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    }
                    else if (position == LabelPosition.BOTTOM_RIGHT || position == LabelPosition.TOP_RIGHT)
                    {
                        labelBorder.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                        rightDistance = labelItem.LabelPosition.X;
                    }
                    if (position == LabelPosition.BOTTOM_LEFT || position == LabelPosition.BOTTOM_CENTER || position == LabelPosition.BOTTOM_RIGHT)
                    {
                        labelBorder.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                        bottomDistance = labelItem.LabelPosition.Y;
                    }
                    else if (position == LabelPosition.TOP_RIGHT || position == LabelPosition.TOP_CENTER || position == LabelPosition.TOP_LEFT)
                    {
                        labelBorder.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                        topDistance = labelItem.LabelPosition.Y;
                    }
                    if (overlayLogging)
                    {
                        Logging.Logging.getLoggingInstance().printOut("CarouselViewItem ImageViewer with label stack. Elements created. Attach to ImageViewerAddon 2", false, false);
                    }
                    List<System.Windows.FrameworkElement> elementsToBeAdded = new List<System.Windows.FrameworkElement>
                    {
                        labelBorder
                    };
                    // The distances become the margin, e.g. TOP_RIGHT with LabelPosition (15,8)
                    // gives Thickness(0,8,15,0), which keeps the label 15 px from the right and 8
                    // px from the top.
                    labelBorder.Margin = new System.Windows.Thickness(leftDistance, topDistance, rightDistance, bottomDistance);

                    // FollowDigitalZoom keeps the label attached to the image while zooming, and
                    // ShowAlways keeps it visible.
                    ActiveElementsOverlayRenderParameters renderParameters = new ActiveElementsOverlayRenderParameters { FollowDigitalZoom = true, ShowAlways = true, ZOrder = 1 };
                    // The value returned by ActiveElementsOverlayAdd is kept in the Border's Tag
                    // and logged as the label's id. Code that later removes this element has to
                    // use that value.
                    labelBorder.Tag = newImageViewer.ActiveElementsOverlayAdd(elementsToBeAdded, renderParameters);

                    if (overlayLogging)
                    {
                        Logging.Logging.getLoggingInstance().printOut("CarouselViewItem ImageViewer with label stack. Elements attached to ImageViewerAddon 3 Label guid is " + labelBorder.Tag.ToString(), false, false);
                    }
                    // For a viewer tracked in carrouselLabelList, slot 1 of its stored object[] is
                    // updated to the new id. Untracked viewers keep the id only in the Border's
                    // Tag.
                    if (carrouselLabelList.ContainsKey(newImageViewer))
                    {
                        (carrouselLabelList[newImageViewer] as object[])[1] = labelBorder.Tag;
                    }

                    // In the relative path the rectangles are always drawn at 1920x1080 without
                    // reading the frame size. The third SetOverlay flag is false here, unlike the
                    // non-relative path.
                    if ((!labelItem.RuleRect.IsEmpty) || (!labelItem.ObjectRect.IsEmpty) || (!labelItem.BorderRect.IsEmpty))
                    {
                        Size imageSize = new Size(1920, 1080);

                        Bitmap bmpRectangles = new Bitmap(imageSize.Width, imageSize.Height);
                        Graphics gRectangles = Graphics.FromImage(bmpRectangles);

                        // The border, rule and object rectangles below use the same fraction
                        // scaling and half-pen inset as in the non-relative branch, only against
                        // the fixed size.
                        if ((!labelItem.BorderRect.IsEmpty) && (labelItem.BorderRectSize > 0))
                        {
                            Rectangle borderRect = new Rectangle();
                            SolidBrush colorPenPoint = new SolidBrush(labelItem.BorderColor);
                            Pen colorPen = new Pen(colorPenPoint, labelItem.BorderRectSize);

                            borderRect.X = (int)(imageSize.Width * labelItem.BorderRect.X) + (int)colorPen.Width / 2;
                            borderRect.Y = (int)(imageSize.Height * labelItem.BorderRect.Y) + (int)colorPen.Width / 2;
                            borderRect.Width = (int)(imageSize.Width * labelItem.BorderRect.Width) - (int)colorPen.Width;
                            borderRect.Height = (int)(imageSize.Height * labelItem.BorderRect.Height) - (int)colorPen.Width;

                            gRectangles.DrawRectangle(colorPen, borderRect);

                            colorPenPoint.Dispose();
                            colorPen.Dispose();
                        }


                        if ((!labelItem.RuleRect.IsEmpty) && (labelItem.RuleRectBorderSize > 0))
                        {
                            Rectangle ruleRect = new Rectangle();
                            SolidBrush colorPenPoint = new SolidBrush(labelItem.RuleColor);
                            Pen colorPen = new Pen(colorPenPoint, labelItem.RuleRectBorderSize);

                            ruleRect.X = (int)(imageSize.Width * labelItem.RuleRect.X) + (int)colorPen.Width / 2;
                            ruleRect.Y = (int)(imageSize.Height * labelItem.RuleRect.Y) + (int)colorPen.Width / 2;
                            ruleRect.Width = (int)(imageSize.Width * labelItem.RuleRect.Width) - (int)colorPen.Width;
                            ruleRect.Height = (int)(imageSize.Height * labelItem.RuleRect.Height) - (int)colorPen.Width;

                            gRectangles.DrawRectangle(colorPen, ruleRect);

                            colorPenPoint.Dispose();
                            colorPen.Dispose();
                        }


                        if ((!labelItem.ObjectRect.IsEmpty) && (labelItem.ObjectRectBorderSize > 0))
                        {
                            Rectangle objectRect = new Rectangle();
                            SolidBrush colorPenPoint = new SolidBrush(labelItem.ObjectColor);
                            Pen colorPen = new Pen(colorPenPoint, labelItem.ObjectRectBorderSize);

                            objectRect.X = (int)(imageSize.Width * labelItem.ObjectRect.X + (int)colorPen.Width / 2);
                            objectRect.Y = (int)(imageSize.Height * labelItem.ObjectRect.Y + (int)colorPen.Width / 2);
                            objectRect.Width = (int)(imageSize.Width * labelItem.ObjectRect.Width) - (int)colorPen.Width;
                            objectRect.Height = (int)(imageSize.Height * labelItem.ObjectRect.Height) - (int)colorPen.Width;

                            gRectangles.DrawRectangle(colorPen, objectRect);

                            colorPenPoint.Dispose();
                            colorPen.Dispose();
                        }

                        gRectangles.Dispose();

                        newImageViewer.SetOverlay(bmpRectangles, overlayId + 1, false, false, true, 1, System.Windows.Forms.DockStyle.None, System.Windows.Forms.DockStyle.None, 0.0, 0.0);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure aborts the rest of the drawing. Overlays already set before the
                // exception stay on the viewer.
                Logging.Logging.getLoggingInstance().printOut("EX on adding Label " + ex.Message, false, false);
            }
        }


        /// <summary>
        /// Bounds is first shrunk by the rounded-up pen width on every side. Four arcs are then
        /// traced clockwise from the top-left, with CornerRadius used as each arc's bounding width
        /// and height. Example: bounds (15,28,94,21) with a 1 px pen become (16,29,92,19).
        /// </summary>
        private void DrawRoundedRectangle(Graphics gfx, Rectangle Bounds, int CornerRadius, Pen DrawPen, Color FillColor)
        {
            int strokeOffset = Convert.ToInt32(Math.Ceiling(DrawPen.Width));
            Bounds = Rectangle.Inflate(Bounds, -strokeOffset, -strokeOffset);

            // The round caps are set on the caller's pen object, so they remain on it after this
            // call.
            DrawPen.EndCap = DrawPen.StartCap = System.Drawing.Drawing2D.LineCap.Round;

            System.Drawing.Drawing2D.GraphicsPath gfxPath = new System.Drawing.Drawing2D.GraphicsPath();
            gfxPath.AddArc(Bounds.X, Bounds.Y, CornerRadius, CornerRadius, 180, 90);
            gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius, Bounds.Y, CornerRadius, CornerRadius, 270, 90);
            gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius, Bounds.Y + Bounds.Height - CornerRadius, CornerRadius, CornerRadius, 0, 90);
            gfxPath.AddArc(Bounds.X, Bounds.Y + Bounds.Height - CornerRadius, CornerRadius, CornerRadius, 90, 90);
            gfxPath.CloseAllFigures();

            // The fill is painted before the outline so the outline stays on top of the background
            // colour.
            gfx.FillPath(new System.Drawing.SolidBrush(FillColor), gfxPath);
            gfx.DrawPath(DrawPen, gfxPath);
        }



        /// <summary>
        /// Handles a view-change message and always returns null. The change is first recorded per
        /// window and screen, then currentView and currentViewItemsList are refreshed. Every
        /// exception is swallowed, so a failed update is silently skipped.
        /// </summary>
        private object ViewChangedHandler(VideoOS.Platform.Messaging.Message message, VideoOS.Platform.FQID s, VideoOS.Platform.FQID r)
        {
            try
            {

                // The history is updated before currentView changes, so the tracker already holds
                // the new view when the status update runs.
                addNewSelectedViewToTracker(message, r);

                lock (currentViewItemsList)
                {
                    // A message whose Data is not a ViewAndLayoutItem sets currentView to null and
                    // leaves the previous item list in place.
                    currentView = message.Data as VideoOS.Platform.Client.ViewAndLayoutItem;
                    if (currentView != null)
                    {
                        try
                        {
                            // If GetChildren throws, the previous child list stays current while
                            // currentView already points at the new view.
                            currentViewItemsList = currentView.GetChildren();
                        }
                        catch (Exception ce)
                        {

                        }
                    }
                }

                // must trigger an immediate status update since the update
                // status has been modified after updating the above parameters.
                TriggerImmediateStatusUpdate();
            }
            catch (Exception ec)
            {

            }
            return null;
        }

        /// <summary>
        /// Keeps viewTrackingDictionary keyed by the receiving window's ObjectId. Each value holds
        /// that window's screen index and at most two recent views, so sendShowLastView can step
        /// back exactly one view. Nothing is recorded when no screen index can be found.
        /// </summary>
        private void addNewSelectedViewToTracker(VideoOS.Platform.Messaging.Message message, VideoOS.Platform.FQID r)
        {

            lock (viewTrackingDictionary)
            {
                try
                {
                    {
                        // A null receiver is replaced by an FQID of kind Window with empty ids, so
                        // such changes are tracked under Guid.Empty.
                        if (r == null)
                        {
                            r = new VideoOS.Platform.FQID(new ServerId("SC", "localhost", 0, Guid.Empty), Guid.Empty, VideoOS.Platform.Kind.Window, VideoOS.Platform.FolderType.No, VideoOS.Platform.Kind.Window);
                        }
                        Item item = VideoOS.Platform.Configuration.Instance.GetItem(r);
                        int scrIndex = -1;
                        // When the configuration has no item for the receiver, the screen index is
                        // taken from an existing entry under the same ObjectId. Otherwise it comes
                        // from the full-screen window lookup. If both fail, scrIndex stays -1 and
                        // nothing is recorded.
                        if (item == null)
                        {
                            foreach (KeyValuePair<Guid, ViewTrackerData> s in viewTrackingDictionary)
                            {
                                if (s.Key.Equals(r.ObjectId))
                                {
                                    scrIndex = s.Value.ScreenIndex;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            scrIndex = getScreenOfFullScreenWindow(item);
                        }
                        if (scrIndex != -1)
                        {

                            // For a window not yet tracked, any entry for the same screen is moved
                            // under the new key (the last match wins), so each screen keeps one
                            // history. It is trimmed to one view before the append. Example: [A,B]
                            // under the old key plus C becomes [B,C] under the new key.
                            if (!viewTrackingDictionary.ContainsKey(r.ObjectId))
                            {
                                ViewTrackerData vtd = null;
                                Guid viewTrackerKey = Guid.Empty;
                                foreach (KeyValuePair<Guid, ViewTrackerData> s in viewTrackingDictionary)
                                {
                                    if (s.Value.ScreenIndex == scrIndex)
                                    {
                                        vtd = s.Value;
                                        viewTrackerKey = s.Key;
                                    }
                                }
                                if (vtd == null)
                                {
                                    vtd = new ViewTrackerData(scrIndex);
                                }
                                else
                                {
                                    if (!viewTrackerKey.Equals(Guid.Empty))
                                    {
                                        viewTrackingDictionary.Remove(viewTrackerKey);
                                    }
                                    if (vtd.ViewItems.Count > 1)
                                    {
                                        vtd.ViewItems.RemoveAt(0);
                                    }
                                }

                                // A message without a ViewAndLayoutItem appends null, which
                                // sendShowLastView treats like a missing previous view.
                                vtd.ViewItems.Add(message.Data as VideoOS.Platform.Client.ViewAndLayoutItem);
                                viewTrackingDictionary.Add(r.ObjectId, vtd);
                            }
                            else
                            {
                                // For a known window the new view is skipped only when at least
                                // two views exist and the last has the same FQID. With fewer
                                // entries it is always appended, so [A] plus A gives [A,A].
                                VideoOS.Platform.Client.ViewAndLayoutItem vali = message.Data as VideoOS.Platform.Client.ViewAndLayoutItem;
                                ViewTrackerData vtd = viewTrackingDictionary[r.ObjectId];
                                List<VideoOS.Platform.Client.ViewAndLayoutItem> vlis = vtd.ViewItems;
                                if (vlis.Count > 1)
                                {
                                    VideoOS.Platform.Client.ViewAndLayoutItem vali2 = vlis[vlis.Count - 1];
                                    if (vali2 != null && vali != null)
                                    {
                                        if (!vali2.FQID.EqualGuids(vali.FQID))
                                        {
                                            vlis.Add(vali);
                                        }
                                    }
                                    else
                                    {
                                        vlis.Add(vali);
                                    }
                                }
                                else
                                {
                                    vlis.Add(vali);
                                }

                                // The list is then capped at two. Example: [A,B] plus C becomes
                                // [A,B,C] and then [B,C], while [A,B] plus B stays [A,B].
                                if (vlis.Count > 2)
                                {
                                    vlis.RemoveAt(0);
                                }
                                vtd.ViewItems = vlis;
                                viewTrackingDictionary[r.ObjectId] = vtd;
                            }
                        }
                    }
                }
                catch (Exception e9)
                {
                }
            }

        }

        /// <summary>
        /// Goes back one view on a screen using the second-to-last tracked view. If the screen has
        /// no entry, fewer than two views, or a null previous view, the window on that screen is
        /// closed instead. Screen 0 goes through switchToView for the main window, and other
        /// screens through sendViewTo.
        /// </summary>
        internal bool sendShowLastView(int scrIndex)
        {
            ViewTrackerData trackerData = null;
            Guid viewTrackerKey = Guid.Empty;
            // If several entries share the screen index, the last one enumerated is used. This
            // matches the selection made in addNewSelectedViewToTracker.
            foreach (KeyValuePair<Guid, ViewTrackerData> s in viewTrackingDictionary)
            {
                if (s.Value.ScreenIndex == scrIndex)
                {
                    trackerData = s.Value;
                    viewTrackerKey = s.Key;
                }
            }
            VideoOS.Platform.Client.ViewAndLayoutItem vali = null;
            if (trackerData != null)
            {
                List<VideoOS.Platform.Client.ViewAndLayoutItem> lvali = trackerData.ViewItems;
                if (lvali.Count > 1)
                {
                    vali = lvali[lvali.Count - 2];

                }
                else
                {
                    vali = null;
                }
            }

            if (vali == null)
            {
                return closeWindowOnScreen(scrIndex);
            }
            else
            {
                if (scrIndex == 0)
                {
                    return switchToView(vali, scrIndex, false, false, false, -1, string.Empty, false);
                }
                else
                {
                    return sendViewTo(vali, scrIndex, false);
                }

            }
        }


        /// <summary>
        /// The index is resolved to a screen FQID only when it is below the screen count. A larger
        /// index passes an FQID with an empty server id on to the FQID overload.
        /// </summary>
        internal bool closeWindowOnScreen(int scrIndex)
        {
            List<VideoOS.Platform.Item> screenList = VideoOS.Platform.Configuration.Instance.GetItemsByKind(VideoOS.Platform.Kind.Screen);
            FQID screenFQID = new FQID(new ServerId("SC", "", 0, Guid.Empty));
            if (screenList.Count > scrIndex)
            {
                screenFQID = getScreenFQIDOfIndex(scrIndex);

            }
            return closeWindowOnScreen(screenFQID);
        }

        /// <summary>
        /// Screen names are compared case-insensitively through ToLower. With no match, the FQID
        /// with an empty server id is used.
        /// </summary>
        internal bool closeWindowOnScreen(string monitor)
        {
            List<VideoOS.Platform.Item> screenList = VideoOS.Platform.Configuration.Instance.GetItemsByKind(VideoOS.Platform.Kind.Screen);
            FQID screenFQID = new FQID(new ServerId("SC", "", 0, Guid.Empty));
            for (int i = 0; i < screenList.Count; i++)
            {
                if (screenList[i].Name.ToLower().Equals(monitor.ToLower()))
                {
                    screenFQID = screenList[i].FQID;
                    break;
                }
            }
            return closeWindowOnScreen(screenFQID);
        }

        /// <summary>
        /// windowScreenHashtable maps a screen's ObjectId string to a window FQID. If that window
        /// is still in the configuration, it is the one closed and its mapping is removed.
        /// Otherwise the screen is mapped to a new FQID with a random ObjectId, and the close is
        /// sent with that FQID.
        /// </summary>
        internal bool closeWindowOnScreen(FQID screenFQID)
        {
            string command = "CloseSelectedWindow";
            List<VideoOS.Platform.Item> windowList = VideoOS.Platform.Configuration.Instance.GetItemsByKind(VideoOS.Platform.Kind.Window);
            FQID windowFQID = new FQID(new ServerId("SC", "", 0, Guid.Empty));
            // A fresh Guid keeps the fallback window FQID from carrying an empty ObjectId.
            windowFQID.ObjectId = Guid.NewGuid();
            bool found = false;
            if (windowScreenHashtable.ContainsKey(screenFQID.ObjectIdString))
            {
                foreach (Item i in windowList)
                {
                    if (i.FQID.ObjectId.ToString().Equals(windowScreenHashtable[screenFQID.ObjectIdString].ObjectId.ToString()))
                    {
                        windowFQID = windowScreenHashtable[screenFQID.ObjectIdString];
                        found = true;
                        command = "CloseSelectedWindow";
                        break;
                    }
                }
                if (found)
                {
                    FQID fqidRemoved;
                    // The mapping is removed once its window is found, so the next close on this
                    // screen starts from the not-found path.
                    windowScreenHashtable.TryRemove(screenFQID.ObjectIdString, out fqidRemoved);
                }
            }
            if (!found)
            {
                // AddOrUpdate overwrites any stale mapping for this screen with the fallback FQID.
                windowScreenHashtable.AddOrUpdate(screenFQID.ObjectIdString, windowFQID, (key, existingValue) => windowFQID);

            }

            // The result of setMultiWindowCommand is the result of every closeWindowOnScreen
            // overload.
            bool controlSuccessful = setMultiWindowCommand(command, screenFQID, windowFQID, null, 0, 0, 0, 0);


            return controlSuccessful;

        }

        /// <summary>
        /// Suppresses repeats of a source reason. It returns true when the same non-blank reason
        /// was stamped less than secondsToWait seconds ago. Example with 10 s: "a" at t=0 gives
        /// false, at t=4 true with the stamp left at 0, and at t=12 false with the stamp moved to
        /// 12. A blank reason is never stored and gives false, and a null reason throws from Trim.
        /// </summary>
        private bool checkIsInSourceReason(string sourceReason)
        {
            if (sourceReason.Trim().Equals(string.Empty))
            {
                return false;
            }
            else
            {
                lock (sourceReasonsList)
                {
                    if (sourceReasonsList.Contains(sourceReason))
                    {
                        DateTime dateStamp = (DateTime)sourceReasonsList[sourceReason];
                        TimeSpan timeDiff = new TimeSpan(DateTime.Now.Ticks - ((DateTime)sourceReasonsList[sourceReason]).Ticks);
                        // The test is strict, so a repeat exactly secondsToWait later counts as
                        // expired and re-stamps the entry.
                        if (timeDiff < new TimeSpan(0, 0, secondsToWait))
                        {
                            return true;
                        }
                        else
                        {
                            sourceReasonsList[sourceReason] = DateTime.Now;
                            return false;
                        }
                    }
                    else
                    {

                        // Expired keys are collected first because removing entries while
                        // enumerating Keys would invalidate the enumeration. Only entries older
                        // than secondsToWait are purged, and only when an unseen reason arrives.
                        List<Object> delList = new List<object>();
                        foreach (String s in sourceReasonsList.Keys)
                        {
                            if (sourceReasonsList[s] != null)
                            {
                                if (new TimeSpan(DateTime.Now.Ticks - ((DateTime)sourceReasonsList[s]).Ticks) > new TimeSpan(0, 0, secondsToWait))
                                {
                                    delList.Add(s);
                                }
                            }
                        }
                        foreach (Object o in delList)
                        {
                            sourceReasonsList.Remove(o);
                        }
                        sourceReasonsList.Add(sourceReason, DateTime.Now);
                        return false;
                    }
                }
            }
        }
        /// <summary>
        /// The reason is checked here only; the overload it calls receives an empty reason, so the
        /// reason stored by this check does not stop the switch.
        /// </summary>
        internal bool switchToView(string viewName, int scrIndex, bool storeActualView, bool resetNewSelectedView, bool onlyStoreConfigurationView, int timeToShow, string sourceReason, bool playSound)
        {
            if (checkIsInSourceReason(sourceReason))
            {
                return true;
            }

            // The reason is already stamped before the name lookup, so an unknown view returns
            // false, yet a retry with the same reason within the window returns true without
            // switching.
            VideoOS.Platform.Item viewItem = getViewItemByName(viewName);
            if (viewItem == null)
            {
                return false;
            }
            return switchToView(viewItem, scrIndex, storeActualView, resetNewSelectedView, onlyStoreConfigurationView, timeToShow, string.Empty, playSound);
        }

        /// <summary>
        /// Order matters here. The source-reason check runs first, then the monitor's current view
        /// is optionally stored, then the per-screen reset timer is armed or disarmed, and only
        /// then is the view switched on the main window (index below 1) or sent to another screen.
        /// </summary>
        internal bool switchToView(VideoOS.Platform.Item viewItem, int scrIndex, bool storeActualView, bool resetNewSelectedView, bool onlyStoreConfigurationView, int timeToShow, string sourceReason, bool playSound)
        {
            if (checkIsInSourceReason(sourceReason))
            {
                return true;
            }

            // A timed show always stores the monitor's current view, even when storeActualView is
            // false.
            if (storeActualView || timeToShow > 0)
            {
                VideoOS.Platform.Client.ViewAndLayoutItem viewToStore = getMonitorInfo(scrIndex);
                storeActualViewOfMonitor(scrIndex, viewToStore, onlyStoreConfigurationView);
            }
            // Each screen has one one-shot System.Threading.Timer in resetTimerList, due after
            // timeToShow ms with period -1. Example: 30000 calls resetViewTimerCallback once with
            // scrIndex after 30 s. A repeated timed switch re-arms the existing timer instead of
            // adding a second one.
            if (timeToShow > 0)
            {
                if (resetTimerList.ContainsKey(scrIndex))
                {
                    Timer ti = resetTimerList[scrIndex] as Timer;
                    ti.Change(timeToShow, -1);
                }
                else
                {
                    Timer tim = new Timer(new TimerCallback(resetViewTimerCallback), scrIndex, timeToShow, -1);
                    resetTimerList.Add(scrIndex, tim);
                }
            }
            else
            {
                // An untimed switch disarms a pending reset timer with Change(-1,-1), so an
                // earlier timed show cannot fire later over the new view.
                if (resetTimerList.ContainsKey(scrIndex))
                {
                    Timer tim = resetTimerList[scrIndex] as Timer;
                    tim.Change(-1, -1);
                }
            }
            // Index 0 and negative indexes both target the main window.
            if (scrIndex < 1)
            {
                FQID viewFQID = viewItem.FQID;

                List<VideoOS.Platform.Item> windowList = VideoOS.Platform.Configuration.Instance.GetItemsByKind(VideoOS.Platform.Kind.Window);
                FQID windowFQID = new FQID(new ServerId("SC", "", 0, Guid.Empty));

                for (int i = 0; i < windowList.Count; i++)
                {
                    // The main window is taken to be the first window whose Kind GUID text equals
                    // its ObjectId text. If none matches, an FQID with an empty server id is sent.
                    if (windowList[i].FQID.Kind.ToString().Equals(windowList[i].FQID.ObjectId.ToString()))
                    {
                        windowFQID = windowList[i].FQID;
                        break;
                    }
                }
                // The main window is selected before SetViewInWindow is sent. The screen argument
                // is null for this command.
                setMainWindowSelectedCommand();
                bool controlSuccessful = setMultiWindowCommand("SetViewInWindow", null, windowFQID, viewFQID, 0, 0, 0, 0);
                // On the main window, the view reset and the sound only happen after the command
                // succeeds. On other screens the reset runs whatever sendViewTo returns, and
                // sendViewTo handles the sound.
                if (controlSuccessful && resetNewSelectedView)
                {
                    executeResetView(scrIndex, 0);
                }
                if (controlSuccessful && playSound)
                {
                    // `this.` is needed because the bool parameter playSound hides the method of
                    // the same name.
                    this.playSound(string.Empty);
                }
                return controlSuccessful;
            }
            else
            {
                bool controlSuccessful = false;
                controlSuccessful = sendViewTo(viewItem, scrIndex, playSound);

                if (resetNewSelectedView)
                {
                    executeResetView(scrIndex, 0);
                }

                return controlSuccessful;
            }
        }

        internal bool sendViewTo(string viewName, string monitor, bool playSound)
        {
            // An unknown view name returns false before any screen is resolved.
            VideoOS.Platform.Item viewItem = getViewItemByName(viewName);
            if (viewItem == null)
            {
                return false;
            }
            return sendViewTo(viewItem, monitor, playSound);
        }

        /// <summary>
        /// Screen names are matched case-insensitively. An unmatched name passes an FQID with an
        /// empty server id to the FQID overload.
        /// </summary>
        internal bool sendViewTo(VideoOS.Platform.Item viewItem, string monitor, bool playSound)
        {
            List<VideoOS.Platform.Item> screenList = VideoOS.Platform.Configuration.Instance.GetItemsByKind(VideoOS.Platform.Kind.Screen);
            FQID screenFQID = new FQID(new ServerId("SC", "", 0, Guid.Empty));
            for (int i = 0; i < screenList.Count; i++)
            {
                if (screenList[i].Name.ToLower().Equals(monitor.ToLower()))
                {
                    screenFQID = screenList[i].FQID;
                    break;
                }
            }
            return sendViewTo(viewItem, screenFQID, playSound);
        }

        /// <summary>
        /// Index resolution works as in closeWindowOnScreen(int). An index at or beyond the screen
        /// count passes the FQID with an empty server id.
        /// </summary>
        internal bool sendViewTo(VideoOS.Platform.Item viewItem, int scrIndex, bool playSound)
        {
            List<VideoOS.Platform.Item> screenList = VideoOS.Platform.Configuration.Instance.GetItemsByKind(VideoOS.Platform.Kind.Screen);
            FQID screenFQID = new FQID(new ServerId("SC", "", 0, Guid.Empty));
            if (screenList.Count > scrIndex)
            {
                screenFQID = getScreenFQIDOfIndex(scrIndex);

            }
            return sendViewTo(viewItem, screenFQID, playSound);
        }
    }
}
