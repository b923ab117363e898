/*
 * Lets an administrator build and edit a library of icon sets, each pairing a normal and an
 * activated image under a name. The constructor loads the shared IconLibraryConfiguration and
 * binds its list to the grid through _IconSetList, so rows added, replaced or cleared here show in
 * the grid at once. New sets are built from two PNGs previewed on the load buttons, resized to 64
 * or 512 pixels, and appended. Clicking an image cell of an already selected row replaces that
 * image, and the import and export buttons read or write the whole list as XML.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using VideoOS.Platform;
using QuadeVik.AbstractItem.Configuration;
using QuadeVik.AbstractItem.IconHelper;
using QuadeVik.SmartRCController.SystemItems;
using System.IO;
using System.Reflection;
using System.Xml;

namespace QuadeVik.AbstractItem.Admin
{
    /// <summary>
    /// Implements a Configuration window for handling the icon library.
    /// </summary>
    public partial class IconLibraryConfigurationForm : Form
    {
        #region Variables

        /// <summary>
        /// Grid data source; the constructor replaces this initial empty list with one built from
        /// the configuration's list, and every add, edit and import goes through it.
        /// </summary>
        private BindingList<IconHelper.IconSet> _IconSetList = new BindingList<IconHelper.IconSet>();
        /// <summary>
        /// Edge length in pixels for the next resize, reassigned to 512 or 64 right before each use
        /// by the add and cell-edit handlers.
        /// </summary>
        private int size = 64;
        /// <summary>
        /// Index of the last single selected row, -1 until one is selected; the cell handler edits
        /// an image only when the clicked row equals this value.
        /// </summary>
        private int selectedRow = -1;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for IconLibraryConfigurationForm
        /// </summary>
        public IconLibraryConfigurationForm()
        {
            InitializeComponent();

            // The configuration is loaded before its list is read on the next line.
            IconLibraryConfiguration.Instance.LoadIconConfiguration(false);
            _IconSetList = new BindingList<IconHelper.IconSet>(IconLibraryConfiguration.Instance.IconSetList);
            // Must follow InitializeComponent, which creates the grid.
            _DataGridIconSets.DataSource = _IconSetList;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Request new normal icon
        /// </summary>
        private void _BtnLoadNormal_Click(object sender, EventArgs e)
        {
            // The chosen image is only kept as the button's background, which serves as both
            // preview and the source the add handler reads; if loading fails the button keeps its
            // previous state.
            if (openPNGFile.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    Image img = Image.FromFile(openPNGFile.FileName);
                    _BtnLoadNormal.BackgroundImage = img;
                    _BtnLoadNormal.BackgroundImageLayout = ImageLayout.Zoom;
                    _BtnLoadNormal.Text = "";
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Request new activated icon
        /// </summary>
        private void _BtnLoadActive_Click(object sender, EventArgs e)
        {
            // Same as the normal icon loader, but fills the activated icon button.
            if (openPNGFile.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    Image img = Image.FromFile(openPNGFile.FileName);
                    _BtnLoadActive.BackgroundImage = img;
                    _BtnLoadActive.BackgroundImageLayout = ImageLayout.Zoom;
                    _BtnLoadActive.Text = "";
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Add new set of icons to the library
        /// </summary>
        private void _BtnAddIconSet_Click(object sender, EventArgs e)
        {
            // All three checks run before deciding, so every missing input is coloured orange in
            // one pass instead of only the first.
            bool TxtOk = true;

            if (_TxtIconSetName.Text.Equals(string.Empty))
            {
                _TxtIconSetName.BackColor = System.Drawing.Color.Orange;
                TxtOk = false;
            }
            else
            {
                _TxtIconSetName.BackColor = System.Drawing.Color.White;
            }

            if (_BtnLoadActive.BackgroundImage == null)
            {
                _BtnLoadActive.BackColor = System.Drawing.Color.Orange;
                TxtOk = false;
            }
            else
            {
                _BtnLoadActive.BackColor = System.Drawing.Color.Black;
            }

            if (_BtnLoadNormal.BackgroundImage == null)
            {
                _BtnLoadNormal.BackColor = System.Drawing.Color.Orange;
                TxtOk = false;
            }
            else
            {
                _BtnLoadNormal.BackColor = System.Drawing.Color.Black;
            }

            if (TxtOk)
            {
                // With the box checked both images become 512x512, otherwise 64x64, whatever size
                // the loaded PNGs had.
                if (_ChkHigherResolution.Checked)
                {
                    size = 512;
                }
                else
                {
                    size = 64;
                }
                Image imgA = ImagingHelper.ResizeImage(_BtnLoadNormal.BackgroundImage, size, size);
                Image imgB = ImagingHelper.ResizeImage(_BtnLoadActive.BackgroundImage, size, size);

                // Each image gets its own new Guid, so two sets built from identical files still
                // have distinct identifiers.
                IconHelper.IconSet iconSet = new IconHelper.IconSet(_TxtIconSetName.Text, Guid.NewGuid(), imgA, Guid.NewGuid(), imgB);
                _IconSetList.Add(iconSet);
                // Clearing the name and both backgrounds means the next add fails validation until
                // new images and a name are supplied.
                _TxtIconSetName.Text = "";
                _BtnLoadActive.Text = "Click to load activated icon";
                _BtnLoadNormal.Text = "Click to load normal icon";
                _BtnLoadActive.BackgroundImage = null;
                _BtnLoadNormal.BackgroundImage = null;
            }
        }

        private void _DataGridIconSets_SelectionChanged(object sender, EventArgs e)
        {
            // MultiSelect is off, so this records the row whenever a row is selected and leaves
            // the old value when the selection becomes empty.
            if (_DataGridIconSets.SelectedRows.Count == 1)
            {
                selectedRow = _DataGridIconSets.SelectedRows[0].Index;
            }
        }
        private void _DataGridIconSets_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            //
            // Highlighted by a previous click, now update an image
            //
            if (_DataGridIconSets.SelectedRows.Count == 1 && selectedRow == e.RowIndex)
            {
                // Column 1 holds the normal image and column 2 the activated one; other columns do
                // nothing here.
                if (e.ColumnIndex == 1)
                {
                    IconHelper.IconSet iconSet = _IconSetList[e.RowIndex];
                    if (iconSet != null && openPNGFile.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            // Keeps the set's existing resolution: an old image 512 high makes the
                            // new one 512x512, one 64 high makes it 64x64.
                            if (iconSet.ImageNormal.Height > 100)
                            {
                                size = 512;
                            }
                            else
                            {
                                size = 64;
                            }
                            Image img = Image.FromFile(openPNGFile.FileName);
                            iconSet.ImageNormal = ImagingHelper.ResizeImage(img, size, size);
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
                else if (e.ColumnIndex == 2)
                {
                    IconHelper.IconSet iconSet = _IconSetList[e.RowIndex];
                    if (iconSet != null && openPNGFile.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            // Same resolution rule as the normal image, decided from the current
                            // activated image.
                            if (iconSet.ImageActivated.Height > 100)
                            {
                                size = 512;
                            }
                            else
                            {
                                size = 64;
                            }
                            Image img = Image.FromFile(openPNGFile.FileName);
                            iconSet.ImageActivated = ImagingHelper.ResizeImage(img, size, size);
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Import Icon library from XML-file
        /// </summary>
        private void _BtnImport_Click(object sender, EventArgs e)
        {
            //set the folder to open the file from
            openImportFile.RestoreDirectory = true;
            // The designer leaves the relative name "IconSets"; the first import turns it into an
            // absolute folder beside the assembly, and later imports skip this because the value
            // no longer matches.
            if (openImportFile.InitialDirectory.Equals("IconSets"))
            {
                openImportFile.InitialDirectory = AssemblyDirectory + "\\IconSets";
            }

            if (openImportFile.ShowDialog() == DialogResult.OK)
            {
                XmlDocument XmlDoc = new XmlDocument();
                try
                {
                    XmlDoc.Load(openImportFile.FileName);
                }
                catch (Exception)
                {
                    // An unreadable or malformed file ends the import here with the list
                    // unchanged.
                    MessageBox.Show(this, "No icons found or error occured loading the specified file.\nPlease choose another file.", "No Icons loaded", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return;
                }
                XmlNode ConfigNode = null;

                //which xml root tag do we find?
                if (XmlDoc.SelectSingleNode("IconLibraryConfiguration") != null)
                {
                    ConfigNode = XmlDoc.SelectSingleNode("IconLibraryConfiguration");
                }
                // Three root names are accepted and the first one found wins; the later lookups
                // only run while ConfigNode is still null.
                if (ConfigNode == null)
                {
                    ConfigNode = XmlDoc.SelectSingleNode("MoxaIconLibraryConfiguration");
                }
                if (ConfigNode == null)
                {
                    ConfigNode = XmlDoc.SelectSingleNode("IOMapVizIconLibraryConfiguration");
                }

                List<IconHelper.IconSet> newIconSetList = IconLibraryConfiguration.createIconLibraryFromXml(ConfigNode);

                // An empty result, whether no icons or a failed parse, leaves the list untouched
                // and shows a warning instead.
                if (newIconSetList.Count > 0)
                {
                    DialogResult result = MessageBox.Show(this, "Overwrite the existing Icon Library or add them to the existing Library? \n\nClick yes to overwrite or no to add", "Overwrite or add", System.Windows.Forms.MessageBoxButtons.YesNoCancel);

                    // Yes clears the list and then adds, No appends the imported sets after the
                    // existing ones without comparing them, and Cancel changes nothing.
                    if (result != System.Windows.Forms.DialogResult.Cancel)
                    {                        
                        if (result == System.Windows.Forms.DialogResult.Yes)
                        {
                            _IconSetList.Clear();
                        }
                        foreach (IconSet iconSet in newIconSetList)
                        {
                            _IconSetList.Add(iconSet);
                        }
                    }
                }
                else
                {
                    MessageBox.Show(this, "No icons found or error occured loading the specified file.\nPlease choose another file.", "No Icons loaded", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Assembly Directory
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }

        /// <summary>
        /// Export Icon library to XML-file
        /// </summary>
        private void _BtnExport_Click(object sender, EventArgs e)
        {
            if (saveExportFile.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // The bound list is copied into a plain List for serialization; an error from
                    // building or saving is shown with its message and nothing is written.
                    XmlDocument newIconConfigurationDocument = IconLibraryConfiguration.getIconConfigurationXml(new List<IconSet>(_IconSetList));
                    newIconConfigurationDocument.Save(saveExportFile.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, "The icon library could not be exported.\n" + ex.Message, "Export failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }
        }
        #endregion

    }
}
