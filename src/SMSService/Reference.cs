//------------------------------------------------------------------------------
// Web service client for the platform's SMS interface (SOAP 1.1, document/literal).
// The service address is the app setting SMSClient_SMSService_Interface.
//------------------------------------------------------------------------------
using System;
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace SMSClient.SMSService
{
    [WebServiceBinding(Name = "InterfaceSoap", Namespace = "http://tempuri.org/")]
    [XmlInclude(typeof(SmsReceived))]
    public partial class Interface : SoapHttpClientProtocol
    {
        /// <summary>
        /// The endpoint is read from app settings at construction; a missing key leaves Url null.
        /// </summary>
        public Interface()
        {
            this.Url = ConfigurationManager.AppSettings["SMSClient_SMSService_Interface"];
        }

        /// <summary>
        /// Unlike the second SMS service, each operation here sends a named SOAPAction. Credentials
        /// travel in a Header object inside the message body, not as separate arguments.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/Logon", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Logon_Info Logon(Header header)
        {
            // Invoke writes the Header's Account and PassWord as child elements of the wrapped
            // Logon request, and the single result is the Logon_Info reply.
            object[] results = this.Invoke("Logon", new object[] { header });
            return ((Logon_Info)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/GetBlockWords", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public object[] GetBlockWords(Header header)
        {
            // The reply is typed only as an object array, so callers must check and cast each item
            // themselves.
            object[] results = this.Invoke("GetBlockWords", new object[] { header });
            return ((object[])(results[0]));
        }

        /// <summary>
        /// The new password is sent alongside the current credentials in header; the outcome is
        /// only the integer in Response.Result.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/ChangePassWord", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Response ChangePassWord(Header header, string newPassword)
        {
            object[] results = this.Invoke("ChangePassWord", new object[] { header, newPassword });
            return ((Response)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/ReqAccountInfo", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public AccountInfo ReqAccountInfo(Header header)
        {
            object[] results = this.Invoke("ReqAccountInfo", new object[] { header });
            return ((AccountInfo)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/SubmitSMS", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Response SubmitSMS(Header header, string content, DateTime time, string nums, string taskId)
        {
            // Unlike the second SMS service, time is a DateTime and is serialized as xs:dateTime,
            // while nums and taskId stay plain strings. The array order must match the signature.
            object[] results = this.Invoke("SubmitSMS", new object[] { header, content, time, nums, taskId });
            return ((Response)(results[0]));
        }

        /// <summary>
        /// The XmlInclude on this class registers SmsReceived with the serializer, so reply items
        /// typed as SmsReceived are deserialized into that class. Callers still receive object and
        /// must cast each item.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/GetReceivedSms", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public object[] GetReceivedSms(Header header, string account)
        {
            object[] results = this.Invoke("GetReceivedSms", new object[] { header, account });
            return ((object[])(results[0]));
        }

        /// <summary>
        /// The whole ContactInfo is serialized as one element with a child for each public field;
        /// string fields left null are omitted from the request.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/AddContactInfo", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Response AddContactInfo(Header header, ContactInfo info)
        {
            object[] results = this.Invoke("AddContactInfo", new object[] { header, info });
            return ((Response)(results[0]));
        }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class Header
    {
        /// <summary>
        /// Sent with every call on this client; nothing here checks the values before the
        /// serializer writes them.
        /// </summary>
        public string Account;
        public string PassWord;
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class Logon_Info
    {
        public int Result;
        public string Description;
        public int CompanyID;
        public int OpenNum;
        public int UseNum;
        /// <summary>
        /// ChannelName, GateID, MsgLen and JifeiLen are four separate arrays, and nothing in this
        /// type makes their lengths agree. Indexing them with one counter relies on the service
        /// sending equal lengths.
        /// </summary>
        public string[] ChannelName;
        public int[] GateID;
        public int[] MsgLen;
        public int[] JifeiLen;
        public int PushNum;
        public int GetAddressBook;
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class Response
    {
        /// <summary>
        /// The only content of the replies to ChangePassWord, SubmitSMS and AddContactInfo.
        /// </summary>
        public int Result;
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class AccountInfo
    {
        public int Result;
        public int OpenNum;
        public int UseNum;
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class SmsReceived
    {
        public string smsContent;
        public string phone;
        /// <summary>
        /// Read as xs:dateTime; an unreadable value fails deserialization of the whole reply.
        /// </summary>
        public DateTime ReceivedTime;
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class ContactInfo
    {
        /// <summary>
        /// GrpID and GateID are plain integers sent as given; nothing here ties them to a group or
        /// a channel.
        /// </summary>
        public int GrpID;
        public string Name;
        public int GateID;
        public string Mobile;
        public string CompanyName;
        public string Memo;
        public string Address;
        public string Phone;
        public string PostCode;
        public string Fax;
        public string Email;
    }
}
