// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform.Client
{
    /// <summary>A page of the Smart Client's options dialog.</summary>
    public abstract class OptionsDialogPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract void Init();
        public abstract void Close();
        public abstract OptionsDialogUserControl GenerateUserControl();
        public abstract bool SaveChanges();

        public virtual string GetLastSaveError()
        {
            return "";
        }
    }
}
