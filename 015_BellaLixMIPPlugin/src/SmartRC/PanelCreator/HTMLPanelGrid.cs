/*
 * Describes a titled grid of buttons, with a column count that defaults to 3 and the id of the
 * frame that shows responses.
 */
using System;
using System.Collections.Generic;

namespace BellaLix.MIPPlugin.SmartRC.PanelCreator
{
    public class HTMLPanelGrid
    {
        /// <summary>
        /// The default id is "responseframe_" plus a number from 50 to 499, since Next excludes its
        /// upper bound; the full constructor replaces it.
        /// </summary>
        private string _ResponseFrameId = "responseframe_" + new Random().Next(50, 500);
        private string _PanelTitle = string.Empty;
        private int _Columns = 3;
        private List<HTMLButton> _ButtonList = new List<HTMLButton>();


        public HTMLPanelGrid()
        {

        }

        public HTMLPanelGrid(string responseFrameId, string panelTitle, List<HTMLButton> buttonList, int columns)
        {
            _ResponseFrameId = responseFrameId;
            _PanelTitle = panelTitle;
            _Columns = columns;
            // Stores the given list itself, not a copy.
            _ButtonList = buttonList;
        }

        public string ResponseFrameId { get => _ResponseFrameId; set => _ResponseFrameId = value; }
        public string PanelTitle { get => _PanelTitle; set => _PanelTitle = value; }
        public List<HTMLButton> ButtonList { get => _ButtonList; set => _ButtonList = value; }
        public int Columns { get => _Columns; set => _Columns = value; }
    }
}
