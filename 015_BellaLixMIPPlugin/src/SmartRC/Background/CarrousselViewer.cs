/*
 * Describes a carousel as a list of object arrays and renders it as a <carousel-items> XML string
 * for a SmartRCController. Each item's camera is resolved to a GUID, either directly from its
 * identifier or by looking up its name. The item's time is converted from milliseconds to seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VideoOS.Platform;

namespace BellaLix.MIPPlugin.SmartRC.Background
{
    public class CarrousselViewer
    {
        /// <summary>
        /// Each entry is read as [0] a camera identifier (a GUID or other text), [1] a show time in
        /// milliseconds and [2] a camera name.
        /// </summary>
        private List<object[]> _carrouselItems; 

        public List<object[]> CarrouselItems
        {
            get { return _carrouselItems; }
            set
            {
                _carrouselItems = value;
            }
        }

        /// <summary>
        /// Starts at -1. This class never changes it apart from the DisplayIndex setter.
        /// </summary>
        private int displayIndex = -1;
        private bool keepAspectRatio = true;

        public bool KeepAspectRatio
        {
            get { return keepAspectRatio; }
            set { keepAspectRatio = value; }
        }

        public CarrousselViewer(List<object[]> carrouselItems)
        {
            _carrouselItems = carrouselItems;
        }

        public string CarrousselItemsXml(SmartRCController smartRCController)
        {
            StringBuilder carrouselXml = new StringBuilder();
            carrouselXml.Append("<carousel-items>");

            foreach (object[] item in _carrouselItems)
            {
              carrouselXml.Append("<carousel-item>");
                // Integer division truncates: 2500 ms becomes 2, and anything under 1000 becomes
                // 0. Non-numeric text throws.
                int showTime = int.Parse(item[1].ToString()) / 1000;

                Guid id = Guid.Empty;

                // first try to parse a guid from the camera identifier.
                try {

                    // A non-GUID identifier throws here. The exception is discarded and id stays
                    // Guid.Empty.
                    id = new Guid(item[0].ToString());
                }
                catch (Exception)
                {}
                // not a guid identifier, hence look up the camera definition
                // by the name given as identifier in the keyboard event mappings
                if (id == Guid.Empty)
                {
                    string cameraName = item[2].ToString();
                    // If no camera matches the name, id stays Guid.Empty and the item is still
                    // written with that id.
                    VideoOS.Platform.Item cameraDefinition = smartRCController.getCameraByName(cameraName);
                    if (cameraDefinition != null)
                    {
                        id = cameraDefinition.FQID.ObjectId;    
                    }
                    
                }
                
                // The values are a GUID and an int, so they are appended without XML escaping.
                carrouselXml.Append("<device-id>" + id.ToString() + "</device-id>");

                carrouselXml.Append("<show-time>" + showTime + "</show-time>");
             carrouselXml.Append("</carousel-item>");

            }
            carrouselXml.Append("</carousel-items>");
            return carrouselXml.ToString() ;
        }


        /// <summary>
        /// Returns the raw identifier of the first item, which may be a name rather than a GUID. An
        /// empty list gives Guid.Empty's string.
        /// </summary>
        public string FirstInList
        {
            get {
                if (_carrouselItems.Count > 0)
                {
                    return _carrouselItems[0][0].ToString();
                }
                else
                {
                    return  Guid.Empty.ToString();
                }
            }
        }

        public int DisplayIndex
        {
            get { return displayIndex; }
            set { displayIndex = value; }
        }
    }
}
