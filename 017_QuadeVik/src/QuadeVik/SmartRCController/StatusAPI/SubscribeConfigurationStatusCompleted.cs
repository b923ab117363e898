using System.CodeDom.Compiler;
using System.ComponentModel;

namespace QuadeVik.SmartRCController.StatusAPI
{
    /// <remarks/>
    [GeneratedCodeAttribute( "wsdl", "4.7.3081.0" )]
    public delegate void SubscribeConfigurationStatusCompletedEventHandler( object sender, AsyncCompletedEventArgs e );
}
