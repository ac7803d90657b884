//------------------------------------------------------------------------------
// Web service client for the platform's MMS service (SOAP 1.1, document/literal).
// The service address is the app setting SMSClient_MMSService_MmsService.
//------------------------------------------------------------------------------
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace SMSClient.MMSService
{
    [WebServiceBinding(Name = "MmsServiceSoapBinding", Namespace = "http://tempuri.org/")]
    public partial class MmsService : SoapHttpClientProtocol
    {
        /// <summary>
        /// As with the other service clients, the endpoint is read from app settings when the proxy
        /// is constructed, and a missing key leaves Url null.
        /// </summary>
        public MmsService()
        {
            this.Url = ConfigurationManager.AppSettings["SMSClient_MMSService_MmsService"];
        }

        /// <summary>
        /// The zip bytes travel inline as base64 text, so a 3000-byte archive becomes 4000
        /// characters in the request body.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public info submitMms(string account, string password, string nums, string title, [XmlElement(DataType = "base64Binary")] byte[] zip, string time, string taskId)
        {
            // Arguments are matched to the operation's parts by position, so this array must keep
            // the signature's order.
            object[] results = this.Invoke("submitMms", new object[] { account, password, nums, title, zip, time, taskId });
            return ((info)(results[0]));
        }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class info
    {
        /// <summary>
        /// Both values come from response elements with the same names; an absent element leaves 0.
        /// </summary>
        public int result;
        public int balance;
    }
}
