/*
 * SOAP client proxy with a single operation, GetFarmLicence, sent as a document/literal wrapped
 * call whose only parameter is the key.
 */
namespace RallaVik.Solutions.Provisioning.LicenceCheck.dmfService {
    
    /// <summary>
    ///   Web Reference proxy of the farm's licence service (/_vti_bin/rallavikdmfservice.asmx).
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Web.Services.WebServiceBindingAttribute(Name="MessageService2007Soap", Namespace="http://tempuri.org/")]
    public partial class MessageService2007 : global::System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetFarmLicence", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public global::System.Xml.XmlNode GetFarmLicence(string key) {
            // Invoke serialises the key and posts it to the proxy's Url; if the service returns a
            // fault, it throws a SoapException.
            object[] results = this.Invoke("GetFarmLicence", new object[] {
                        key});
            // The wrapped response carries one value, the returned XML node.
            return ((global::System.Xml.XmlNode)(results[0]));
        }
    }
}
