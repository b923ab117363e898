using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace QuadeVik.SmartRCController.StatusAPI
{
    /// <remarks/>
    [GeneratedCodeAttribute( "wsdl", "4.7.3081.0" )]
    public delegate void GetStatusCompletedEventHandler( object sender, GetStatusCompletedEventArgs e );
}
