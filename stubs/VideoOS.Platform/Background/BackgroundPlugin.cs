// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform.Background
{
    /// <summary>Runs in the environments it names; the host calls Init once and Close on exit.</summary>
    public abstract class BackgroundPlugin : PropertyClass
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract List<EnvironmentType> TargetEnvironments { get; }
        public abstract void Init();
        public abstract void Close();

        internal override Guid PropertiesId
        {
            get { return Id; }
        }

        public virtual void ConfigurationChangedByServer()
        {
        }
    }
}
