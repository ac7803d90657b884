//------------------------------------------------------------------------------
// Web service client for the platform's second SMS service (SOAP 1.1, document/literal).
// The service address is the app setting SMSClient_JSMSService_SMSWebServiceService.
//------------------------------------------------------------------------------
using System;
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace SMSClient.JSMSService
{
    [WebServiceBinding(Name = "SMSWebServiceSoapBinding", Namespace = "http://tempuri.org/")]
    public partial class SMSWebServiceService : SoapHttpClientProtocol
    {
        /// <summary>
        /// The endpoint comes only from configuration; if the app setting is absent, AppSettings
        /// yields null and Url stays unset until a caller assigns it.
        /// </summary>
        public SMSWebServiceService()
        {
            this.Url = ConfigurationManager.AppSettings["SMSClient_JSMSService_SMSWebServiceService"];
        }

        /// <summary>
        /// Each method here sends an empty SOAPAction and uses the wrapped literal style: the
        /// arguments become child elements of an element named after the operation in the tempuri
        /// namespace, and the reply's single wrapped value comes back as the first item of Invoke's
        /// result array.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public respAccountInfo userLogin(string account, string password, string appKey)
        {
            // Invoke matches the array to the operation's parameters by position, so the order
            // must follow the signature: account, password, then appKey. A SOAP fault surfaces as
            // a SoapException from this call, not as a result value.
            object[] results = this.Invoke("userLogin", new object[] { account, password, appKey });
            return ((respAccountInfo)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int changePassword(string account, string password, string newPassword)
        {
            // The service answers with a bare integer status; this client class does not interpret
            // its codes.
            object[] results = this.Invoke("changePassword", new object[] { account, password, newPassword });
            return ((int)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int repUserInfo(string account, string password)
        {
            object[] results = this.Invoke("repUserInfo", new object[] { account, password });
            return ((int)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public respSubmitSMS sendBatchMessage(string account, string password, string content, string time, string nums, string taskId)
        {
            // Time and nums go out as plain strings, exactly as the caller formatted them; nothing
            // here parses or checks them before sending.
            object[] results = this.Invoke("sendBatchMessage", new object[] { account, password, content, time, nums, taskId });
            return ((respSubmitSMS)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public receiveSms[] receivedSms(string account, string password)
        {
            object[] results = this.Invoke("receivedSms", new object[] { account, password });
            // The cast expects the array of receiveSms that the XML serializer built from the
            // wrapped reply.
            return ((receiveSms[])(results[0]));
        }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class respAccountInfo
    {
        /// <summary>
        /// The XML serializer fills these public fields by matching element names in the response;
        /// a missing element leaves its field at the default, such as 0 for result.
        /// </summary>
        public int result;
        public user user;
        public gate ydGate;
        public gate ltGate;
        public gate dxGate;
        public int lastOpenNum;
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class user
    {
        public int id;
        public int openNum;
        public int useNum;
        public int getAddressBook;
        public int mmsBalance;
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class gate
    {
        public string channelName;
        public int msgLength;
        public int chargeLength;
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class respSubmitSMS
    {
        public int result;
        public int leftNum;
        public string msgStr;
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class receiveSms
    {
        public string smsContent;
        public string phone;
        /// <summary>
        /// Parsed as xs:dateTime; text that the serializer cannot read as a date fails
        /// deserialization of the whole reply.
        /// </summary>
        public DateTime receiveTime;
    }
}
