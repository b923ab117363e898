using System.Windows;
using System.Windows.Controls;
using VideoOS.Platform.Client;
using VideoOS.Platform.UI;

namespace BellaLix.SmartAbstractItemOverlay
{
    public class SmartAbstractItemOverlayConfigurationUserControl : ConfigurationUserControl
    {
        #region Constructor
        public SmartAbstractItemOverlayConfigurationUserControl()
        {
            // A Grid set here is found directly by FindGridInContent, so that grid is never
            // replaced.
            Content = new Grid();
        }

        #endregion

        #region Internal Properties
        /// <summary>
        /// Returns this same instance.
        /// </summary>
        internal SmartAbstractItemOverlayConfigurationUserControl This => this;
        /// <summary>
        /// Hides FrameworkElement.Tag inside this class with the type name.
        /// </summary>
        private string Tag => GetType().Name;
        #endregion

        #region Public Methods
        /// <summary>
        /// Saves nothing.
        /// </summary>
        public override void Save() { }

        /// <summary>
        /// Content is normally the Grid set in the constructor, so that grid is the one enabled.
        /// </summary>
        public void SetIinitialized() => GetOrCreateGrid().IsEnabled = true;

        #endregion
        #region Private Methods
        /// <summary>
        /// Retrieves the grid control embedded within the content. Creates a new grid if none exists.
        /// </summary>
        /// <returns>The grid control within the content.</returns>
        private Grid GetOrCreateGrid()
        {
            // Attempt to find an existing grid within the content.
            var grid = FindGridInContent();

            // If no grid is found, create a new one and set it as the content.
            if (grid == null)
            {
                // Only a newly made grid starts disabled; an existing grid keeps its current
                // state.
                grid = new Grid()
                {
                    IsEnabled = false // Grid is disabled by default until explicitly enabled.
                };

                // Set the new grid as the content of the user control.
                Content = grid;
            }

            return grid;
        }

        /// <summary>
        /// Finds the grid control nested in the content of the user control, if it exists.
        /// </summary>
        /// <returns>The found grid or null if no grid is found.</returns>
        private Grid FindGridInContent()
        {
            // If the content is a direct grid, return it.
            if (Content is Grid contentGrid)
            {
                // Checked first, so a Grid holding another Grid returns the outer one.
                return contentGrid;
            }

            // If the content contains a grid as its first child, return that child.
            if (Content is Panel panel && panel.Children.Count > 0 && panel.Children[0] is Grid panelGrid)
            {
                // Only the first child is checked, so a Grid at a later index is missed and the
                // content is replaced.
                return panelGrid;
            }

            // No grid found.
            return null;
        }
        #endregion
    }
}
