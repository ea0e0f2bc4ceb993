// SOAP client of iiBrasil's NFS-e web service.
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace proxy_iibrasil
{
	[WebServiceBinding(Name = "NfseWSServiceSoap", Namespace = NfseWSService.NAMESPACE)]
	public class NfseWSService : SoapHttpClientProtocol
	{
		public const string NAMESPACE = "http://www.abrasf.org.br/nfse.xsd";
		
		/// <summary>
		/// Sends a document-style SOAP call whose action is the namespace plus /GerarNfse. The
		/// cabecalho and dados arguments travel as string elements of that namespace, so any XML
		/// inside them is sent as escaped text. The reply's outputXML element is returned as
		/// element 0 of Invoke's result.
		/// </summary>
		[SoapDocumentMethod(NAMESPACE + "/GerarNfse", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
		[return: XmlElement("outputXML")]
		public string GerarNfse(string cabecalho, string dados)
		{
			return (string)Invoke("GerarNfse", new object[] { cabecalho, dados })[0];
		}
		
		/// <summary>
		/// Same call shape as GerarNfse. The endpoint comes from the inherited Url property, which
		/// must be set before calling.
		/// </summary>
		[SoapDocumentMethod(NAMESPACE + "/ConsultarNfsePorRps", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
		[return: XmlElement("outputXML")]
		public string ConsultarNfsePorRps(string cabecalho, string dados)
		{
			return (string)Invoke("ConsultarNfsePorRps", new object[] { cabecalho, dados })[0];
		}
	}
}
