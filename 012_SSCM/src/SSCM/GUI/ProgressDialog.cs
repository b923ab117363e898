using System.Windows.Forms;
using SSCMStringLibrary;

namespace SSCM.GUI
{
    /// <summary>
    /// Shows the progress of writing the configuration and download pages (0 to 100).
    /// </summary>
    internal class ProgressDialog : Form
    {
        private System.Windows.Forms.ProgressBar WriteProgressBar;

        public ProgressDialog()
        {
            InitializeComponent();
        }

        public void SetProgress(int progress)
        {
            WriteProgressBar.Value = progress;
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.WriteProgressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // WriteProgressBar
            // 
            this.WriteProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.WriteProgressBar.Location = new System.Drawing.Point(12, 12);
            this.WriteProgressBar.Name = "WriteProgressBar";
            this.WriteProgressBar.Size = new System.Drawing.Size(310, 23);
            this.WriteProgressBar.TabIndex = 0;
            // 
            // ProgressDialog
            // 
            this.ClientSize = new System.Drawing.Size(334, 47);
            this.ControlBox = false;
            this.Controls.Add(this.WriteProgressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ProgressDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = OemResources.ProgramName;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
