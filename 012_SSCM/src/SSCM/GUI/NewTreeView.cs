using System.Windows.Forms;

namespace SSCM.GUI
{
    /// <summary>
    /// The tree of systems, pages, languages, groups, versions and elements in the manager form.
    /// </summary>
    internal class NewTreeView : TreeView
    {
    }
}
