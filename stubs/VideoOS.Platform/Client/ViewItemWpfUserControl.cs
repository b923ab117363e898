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
        public WindowInformation WindowInformation { get; set; }

        /// <summary>Raised when the view item tells the client it was clicked or double-clicked.</summary>
        public event System.EventHandler ClickEvent;
        public event System.EventHandler DoubleClickEvent;

        protected void FireClickEvent()
        {
            ClickEvent?.Invoke(this, System.EventArgs.Empty);
        }

        protected void FireDoubleClickEvent()
        {
            DoubleClickEvent?.Invoke(this, System.EventArgs.Empty);
        }
    }
}
