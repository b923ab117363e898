using System.CodeDom.Compiler;

namespace QuadeVik.SmartRCController.StatusAPI
{
    /// <remarks/>
    [GeneratedCodeAttribute( "wsdl", "4.7.3081.0" )]
    public delegate void GetVideoDeviceStatisticsCompletedEventHandler( object sender, GetVideoDeviceStatisticsCompletedEventArgs e );
}
