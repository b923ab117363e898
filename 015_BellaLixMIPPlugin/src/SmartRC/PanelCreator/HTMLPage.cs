/*
 * Describes one generated page: its title and the panel grids on it, with the page's file name
 * derived from the title.
 */
using System;
using System.Collections.Generic;

namespace BellaLix.MIPPlugin.SmartRC.PanelCreator
{
    public class HTMLPage
    {
        private string _PageTitle = string.Empty;
        private List<HTMLPanelGrid> _HTMLPanelGrids = new List<HTMLPanelGrid>();



        public HTMLPage()
        {

        }

        public HTMLPage(string pageTitle, List<HTMLPanelGrid> hTMLPanelGrids)
        {
            _PageTitle = pageTitle;
            // Stores the given list itself, not a copy.
            _HTMLPanelGrids = hTMLPanelGrids;
        }

        public string PageTitle { get => _PageTitle; set => _PageTitle = value; }
        public List<HTMLPanelGrid> HTMLPanelGrids { get => _HTMLPanelGrids; set => _HTMLPanelGrids = value; }

        public string PageUrl
        {
            get
            {
                // Lowercases the title and turns spaces into underscores: "Main Page" gives
                // "main_page.html". Other characters are kept as they are.
                return this._PageTitle.ToLower().Replace(" ", "_") + ".html";
            }
        }
    }
}
