using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace QuadeVik.SmartRCController.StatusAPI
{

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute( Namespace = "http://videoos.net/2/XProtectCSRecorderStatus2" )]
    [GeneratedCodeAttribute( "wsdl", "4.7.3081.0" )]
    [SerializableAttribute]
    public enum IOState
    {

        /// <remarks/>
        Activated,

        /// <remarks/>
        Deactivated,

        /// <remarks/>
        NotAvailable,
    }
}
