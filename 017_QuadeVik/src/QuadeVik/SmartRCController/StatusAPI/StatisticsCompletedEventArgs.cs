using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace QuadeVik.SmartRCController.StatusAPI
{
    [GeneratedCode("wsdl", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class GetAudioDeviceStatisticsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetAudioDeviceStatisticsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public AudioDeviceStatistics[] Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (AudioDeviceStatistics[])this.results[0];
            }
        }
    }

    [GeneratedCode("wsdl", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class GetMetadataDeviceStatisticsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetMetadataDeviceStatisticsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public MetadataDeviceStatistics[] Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (MetadataDeviceStatistics[])this.results[0];
            }
        }
    }
}
