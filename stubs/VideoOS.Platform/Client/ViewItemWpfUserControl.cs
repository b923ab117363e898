// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Client
{
    public class ViewItemWpfUserControl : System.Windows.Controls.UserControl
    {
        public virtual void Init() { }
        public virtual void Close() { }
        public virtual bool Maximizable { get { return false; } }
        public virtual bool Selectable { get { return false; } }
        public virtual bool ShowToolbar { get { return true; } }
        public virtual bool Maximized { get; set; }
        public virtual bool Selected { get; set; }

        /// <summary>Tells the client the view item was clicked: it becomes the selected one.</summary>
        public void FireClickEvent()
        {
            Selected = true;
        }

        /// <summary>Tells the client the view item was double-clicked: it is maximized, or restored.</summary>
        public void FireDoubleClickEvent()
        {
            Maximized = !Maximized;
        }
    }
}
