/*
 * Translates the program's common NFS-e request types into the ABRASF 2.04 message types of
 * nfse_iibrasil and exchanges them as XML strings with the proxy_iibrasil SOAP service. Sending
 * converts only the first RPS of a lot into a GerarNfseEnvio and serializes it. It then strips the
 * XML declaration and the xsd/xsi namespace declarations, sets Integridade to a lowercase SHA-512
 * hex digest, validates the request against nfse_iibrasil.xsd and calls GerarNfse. The reply is
 * rebuilt by string concatenation into an EnviarLoteRpsResposta whose protocol is "RPS
 * number.series", and a file under "lotes" records when it was received. A lot query splits that
 * protocol back into an RPS identification and hands it to the RPS query, which reads the stored
 * time back as the emission date. Synchronous sending, range query and cancellation only return
 * the shared not-implemented response.
 */
using System;
using System.IO;
using nfsecomum;
using nfse_iibrasil;


namespace plugins
{
	/// <summary>
	/// Every public Beltaro* method delivers its result as XML text through the ref resposta
	/// parameter instead of a return value, and each one starts by logging its name together with
	/// VERSAO.
	/// </summary>
	public class plugin_iibrasil : IPluginSolucao
	{
		/// <summary>
		/// Value handed out by Versao; VERSAO below is only ever written into log lines.
		/// </summary>
		const string VERSAONOVA = "5";
		const string VERSAO = "v5 19/05/2025";
		/// <summary>
		/// Target namespace passed to ValidadorXml.ValidaXML together with the schema file name
		/// when the send request is checked.
		/// </summary>
		const string NAMESPACE = "http://www.abrasf.org.br/nfse.xsd";
		/// <summary>
		/// Sent as the header argument of every SOAP call in this class, both GerarNfse and
		/// ConsultarNfsePorRps; it declares both the header version and the data version as 2.04.
		/// </summary>
		const string CABECALHO = "<cabecalho xmlns=\"http://www.abrasf.org.br/nfse.xsd\" versao=\"2.04\"><versaoDados>2.04</versaoDados></cabecalho>";
		
		  
		/// <summary>
		/// Reports VERSAONOVA through the ref argument; the VERSAO text is not what gets returned
		/// here.
		/// </summary>
		public void Versao(ref string versao)
		{
			versao = VERSAONOVA;
		}
		
		/// <summary>
		/// Fills both fixed endpoints through the ref arguments. The send and query methods below
		/// do not read these values; they use whatever url argument they are given.
		/// </summary>
		public void RetornaURLs(ref string producao, ref string homologacao)
		{
			producao = "https://limeira.iibrasil.com.br/api/soap/notafiscal.php?wsdl";
			homologacao = "https://limeira.iibrasil.com.br/api/soap/homologacao_notafiscal.php?wsdl";
		}
		
		/// <summary>
		/// Has the RemoteCertificateValidationCallback signature. It logs the server certificate's
		/// name and accepts it only when SslPolicyErrors is None, so any name mismatch, chain
		/// problem or missing certificate makes it return false.
		/// </summary>
		private static bool ValidaCertificado(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
		{
			Log.WriteLine("Validando certificado: "+certificate.GetName());
			return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
		}
		
		/// <summary>
		/// Hashes the UTF-8 bytes of the text with SHA-512 and returns them as hex. The 64-byte
		/// digest becomes 128 uppercase hex characters; both callers lower-case the result before
		/// storing it in Integridade.
		/// </summary>
		public static string GeraSHA512(string xmlToken)
        {
            System.Security.Cryptography.SHA512 sha512 = System.Security.Cryptography.SHA512.Create();
            byte[] xmlBytes = System.Text.Encoding.UTF8.GetBytes(xmlToken);
            byte[] hashBytes = sha512.ComputeHash(xmlBytes);
            // BitConverter.ToString writes each byte as two uppercase hex digits joined by dashes,
            // such as "3F-A0-..."; removing the dashes leaves "3FA0...".
            return BitConverter.ToString(hashBytes).Replace("-", String.Empty);
        }
		
		/// <summary>
		/// Sends only ListaRps[0] of the lot to GerarNfse and turns the reply into an
		/// EnviarLoteRpsResposta. Conversion, Integridade calculation, schema validation and the
		/// SOAP call all run outside the try block, so failures there (an unknown service item, an
		/// empty ListaRps, a missing ComplementoRps array, a network error) propagate to the
		/// caller. Only reading the reply is caught and reported as E99. On success it also writes
		/// the receive time to a file in "lotes", which BeltaroConsultarNfseRps reads back later.
		/// </summary>
		public void BeltaroEnviarLoteRps(nfsetipos.BeltaroEnviarLoteRpsEnvio envio, string url, System.Security.Cryptography.X509Certificates.X509Certificate2 certificado, ref string resposta)
		{
			Log.WriteLine("plugin_iibrasil BeltaroEnviarLoteRps "+VERSAO);
			
			// The second argument is needed because the converter reads ComplementoRps from the
			// outer envelope to fill InformacoesComplementares.
			nfse_iibrasil.GerarNfseEnvio objeto = ConverteGerarNfseEnvio(envio.EnviarLoteRpsEnvio, envio);
			
			// 512000 is only the stream's initial capacity; a MemoryStream grows past it if the
			// serialized request is larger.
			Stream xmlSerial = new MemoryStream(512000);
			System.Xml.Serialization.XmlSerializer ser;
			ser = new System.Xml.Serialization.XmlSerializer(typeof(nfse_iibrasil.GerarNfseEnvio));
			ser.Serialize(xmlSerial, objeto);

			// The serializer leaves the position at the end of the stream; without rewinding, Read
			// would copy nothing and xmlEnvio would be empty.
			xmlSerial.Seek(0, System.IO.SeekOrigin.Begin);
			Byte[] ByteArr = new Byte[xmlSerial.Length];
			// A single Read is enough here because a MemoryStream returns everything it holds up
			// to the requested count.
			xmlSerial.Read(ByteArr, 0, (int)xmlSerial.Length);
			string xmlEnvio = System.Text.Encoding.UTF8.GetString(ByteArr);
			
			// Exact text match: only a declaration written exactly in this form is removed, and
			// any other form stays in the string.
			xmlEnvio = xmlEnvio.Replace("<?xml version=\"1.0\"?>","");
			
			// The serializer may write the xsi and xsd declarations in either order, so both
			// orders are replaced; either way only the default ABRASF namespace remains on the
			// root element.
			xmlEnvio = xmlEnvio.Replace("<GerarNfseEnvio xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\">","<GerarNfseEnvio xmlns=\"http://www.abrasf.org.br/nfse.xsd\">");
			xmlEnvio = xmlEnvio.Replace("<GerarNfseEnvio xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\">"  ,"<GerarNfseEnvio xmlns=\"http://www.abrasf.org.br/nfse.xsd\">");
			
			
			Log.WriteLine("ENVIO convertido\r\n" + xmlEnvio);
			
			// The text is loaded into a DOM so that the Rps and Integridade elements can be found
			// by name and the hash written into the request.
			System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
			xml.LoadXml(xmlEnvio);
			
			
			
			// The "*" namespace argument matches the elements in any namespace; only item [0] of
			// each list is used, so the request must contain at least one Rps and one Integridade
			// element.
			System.Xml.XmlNodeList listaRps = xml.GetElementsByTagName("Rps", "*");
			System.Xml.XmlNodeList listaIntegridade = xml.GetElementsByTagName("Integridade", "*");
			
			
			// The key is looked up by the CPF/CNPJ of the lot, not the one inside the RPS, and is
			// appended to the hashed text after normalization, so it never goes through the
			// filters below.
			string chave = nfsecomum.Funcoes.FunGenericas.BuscaChaveConfigurador(envio.EnviarLoteRpsEnvio.LoteRps.CpfCnpj.Item);
			
			// InnerXml of a node taken out of its document repeats the default namespace
			// declaration on the top-level child elements; the wrapper tag is added by hand, so
			// the outer Rps tag carries no attributes.
			string rpsChave = "<Rps>" + listaRps[0].InnerXml + "</Rps>";
			
			// Removes every default namespace declaration but leaves the space that preceded it,
			// which the space filter below then drops.
			rpsChave = rpsChave.Replace("xmlns=\"http://www.abrasf.org.br/nfse.xsd\"", "");
			rpsChave = rpsChave.Replace("<InfDeclaracaoPrestacaoServico Id=\"1\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\">","<InfDeclaracaoPrestacaoServico Id=\"1\">");

				
			// Drops every run of characters outside printable ASCII 0x20–0x7E: line breaks, tabs
			// and accented letters alike, so "Serviço" is hashed as "Servio".
			rpsChave = System.Text.RegularExpressions.Regex.Replace(rpsChave, @"[^\x20-\x7E]+", string.Empty);

			//Elimina os espaços  entre tags
			rpsChave = System.Text.RegularExpressions.Regex.Replace(rpsChave, @"[ ]+", string.Empty);

			
			// The hash covers the normalized Rps text followed directly by the key. It replaces
			// the single space that the converter put into Integridade; only the first Integridade
			// element is changed.
			listaIntegridade[0].InnerText = (GeraSHA512(rpsChave + chave)).ToLower();
			
			// Serializing the DOM again is what carries the new Integridade value into the text
			// that is validated and sent.
			xmlEnvio = xml.OuterXml;
			
			Log.WriteLine("xml convertido\r\n"+xmlEnvio);
			
			// Reloading from the final text means ValidaXML checks exactly the string that
			// GerarNfse will receive.
			xml.LoadXml(xmlEnvio);
			
			// Runs before the web service object is created, so schema checking happens before any
			// network call.
			ValidadorXml.ValidaXML(NAMESPACE, "nfse_iibrasil.xsd", xml);
			
			// A new proxy is created for every call, and the endpoint comes only from the url
			// argument.
			proxy_iibrasil.NfseWSService ws = new proxy_iibrasil.NfseWSService();
			ws.Url = url;
			
			// ServicePointManager settings are process-wide, so turning off Expect: 100-continue
			// and choosing the allowed protocol list here also changes every later HTTP request in
			// the same process.
			System.Net.ServicePointManager.Expect100Continue = false;
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Ssl3 | System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;

			// The client certificate is attached only when the URL starts with "https"; on that
			// path certificado must not be null, because its properties are read for logging
			// before it is added.
			if (url.StartsWith("https"))
			{
				Log.WriteLine("certificado versao: "+certificado.Version);
				
				Log.WriteLine("certificado expira: "+certificado.GetExpirationDateString());
				
				ws.ClientCertificates.Add( certificado );
			}
				
			// Both the header and the request travel as XML strings; the reply also comes back as
			// one string and is parsed below.
			string respostaXmlString = ws.GerarNfse(CABECALHO, xmlEnvio);

			Log.WriteLine("RESPOSTA\r\n"+ respostaXmlString);
			
			//Coloca a resposta no formato padrao do sistema
			try {
				
				// From here on, any exception (an unparsable reply, or NumeroRps/SerieRps missing
				// when InformacoesNfse is present) is turned into the E99 response in the catch
				// block.
				xml.LoadXml(respostaXmlString);				
				
				
				// Success is decided by the presence of InformacoesNfse anywhere in the reply;
				// MensagemRetorno is looked at only when InformacoesNfse is absent.
				System.Xml.XmlNodeList informacoesNfse = xml.GetElementsByTagName("InformacoesNfse","*");
				System.Xml.XmlNodeList mensagemRetorno = xml.GetElementsByTagName("MensagemRetorno","*");
				
				System.Xml.XmlNodeList numeroRPS = xml.GetElementsByTagName("NumeroRps","*");
				System.Xml.XmlNodeList serieRPS = xml.GetElementsByTagName("SerieRps","*");
				
				
				// Local time with no offset; the literal T is copied as is because it is not a
				// format specifier. The same text is returned as DataRecebimento and stored in the
				// lot file.
				string dataRecebimento = System.DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
				
				// When the reply has neither InformacoesNfse nor MensagemRetorno, neither branch
				// runs and resposta keeps the value it had on entry.
				if(informacoesNfse != null && informacoesNfse.Count > 0)
				{
					
					
					// The protocol is "NumeroRps.SerieRps" from the first matches in the reply,
					// for example "15.A". BeltaroConsultarLoteRps later splits this value on '.'
					// to rebuild the RPS identification.
					resposta = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
						"<EnviarLoteRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\">"+
						
						"<NumeroLote>"+envio.EnviarLoteRpsEnvio.LoteRps.NumeroLote+"</NumeroLote>" +
						"<DataRecebimento>"+dataRecebimento+"</DataRecebimento>" +
						"<Protocolo>"+numeroRPS[0].InnerText+"."+serieRPS[0].InnerText+"</Protocolo>"+
						"</EnviarLoteRpsResposta>";
					
					
					// "lotes" is a relative path, so the folder is created under the process's
					// current working directory.
					if(!Directory.Exists("lotes")){
						Directory.CreateDirectory("lotes");
					}
					
				
					// File name is CPF/CNPJ.number.series, for example lotes\123.15.A.
					// BeltaroConsultarNfseRps builds the same name from its own request to find
					// the stored time, so number and series must match what the reply returned
					// here.
					string nomeLote = envio.EnviarLoteRpsEnvio.LoteRps.CpfCnpj.Item+"."+numeroRPS[0].InnerText+"."+serieRPS[0].InnerText;
					
					// StreamWriter(path) replaces any existing file of that name, so sending the
					// same RPS again overwrites the stored time.
					StreamWriter writer = new StreamWriter("lotes\\"+nomeLote);
					writer.WriteLine(dataRecebimento);
					writer.Close();
				}else if(mensagemRetorno != null && mensagemRetorno.Count > 0)
				{
					// The variable now holds the rebuilt message list instead of the raw reply.
					respostaXmlString = "";
					foreach(System.Xml.XmlNode no in mensagemRetorno)
					{
						// Fields are taken by child position: the first child becomes Codigo, the
						// second Mensagem and a third, when present, Correcao. LoadXml drops
						// insignificant whitespace by default, so indentation in the reply does
						// not shift these positions.
						respostaXmlString += "<MensagemRetorno><Codigo>"+no.ChildNodes.Item(0).InnerText+"</Codigo><Mensagem>"+no.ChildNodes.Item(1).InnerText+"</Mensagem>"+(no.ChildNodes.Count > 2 ? "<Correcao>"+no.ChildNodes.Item(2).InnerText+"</Correcao>" : "")+"</MensagemRetorno>";
					}
					// Rewrapped in the system's response format; unlike the success branch, no
					// NumeroLote or Protocolo is included.
					resposta =	"<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
								"<EnviarLoteRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\">"+
								"<ListaMensagemRetorno>"+respostaXmlString+"</ListaMensagemRetorno>"+
							"</EnviarLoteRpsResposta>";
				}
				
				
			
			}catch(Exception ex)
            {
				// The exception text goes into Correcao so the caller sees the cause without
				// opening the log.
				Log.WriteLine("Nota com erro 2: catch: " + ex.Message);
                resposta = "<EnviarLoteRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\">" +
                "<ListaMensagemRetorno>" +
                "<MensagemRetorno>" +
                "<Codigo>E99</Codigo>" +
                "<Mensagem>Verficiar Log do integrador para identificar erro</Mensagem>" +
                "<Correcao>"+ex.Message+"</Correcao>"+
                "</MensagemRetorno>" +
                "</ListaMensagemRetorno>" +
                "</EnviarLoteRpsResposta>";
            }
			
		}
		
		
		/// <summary>
		/// Returns the shared not-implemented response from Rotinas for "EnviarLoteRpsSincrono";
		/// nothing is sent to the service.
		/// </summary>
		public void BeltaroEnviarLoteRpsSincrono(nfsetipos.BeltaroEnviarLoteRpsEnvio envio, string url, System.Security.Cryptography.X509Certificates.X509Certificate2 certificado, int tentativas, int intervalo, ref string resposta)
		{
			Log.WriteLine("plugin_iibrasil BeltaroEnviarLoteRpsSincrono "+VERSAO);
			
			resposta = Rotinas.OperacaoNaoImplementada("EnviarLoteRpsSincrono");			

		}
		
		/// <summary>
		/// The service has no lot query of its own here, so the lot protocol is turned back into an
		/// RPS identification and BeltaroConsultarNfseRps does the work. Its response is then
		/// renamed and given a Situacao element chosen by text matching.
		/// </summary>
		public void BeltaroConsultarLoteRps(nfsetipos.BeltaroConsultarLoteRpsEnvio envio, string url, System.Security.Cryptography.X509Certificates.X509Certificate2 certificado, ref string resposta)
		{
			Log.WriteLine("plugin_iibrasil BeltaroConsultarLoteRps "+VERSAO);
			
			nfsetipos.BeltaroConsultarNfseRpsEnvio novoEnvioConsultarNfseRps = new nfsetipos.BeltaroConsultarNfseRpsEnvio();
			novoEnvioConsultarNfseRps.Ambiente = envio.Ambiente;
			novoEnvioConsultarNfseRps.ConsultarNfseRpsEnvio = new nfsetipos.ConsultarNfseRpsEnvio();
			novoEnvioConsultarNfseRps.ConsultarNfseRpsEnvio.IdentificacaoRps = new nfsetipos.tcIdentificacaoRps();
			
			// The protocol must have at least two dot-separated parts, or indexing rps[1] throws
			// IndexOutOfRangeException, which is not caught here. "15.A" gives number 15, series A
			// and Tipo 1; "15.A.2" gives Tipo 2.
			string[] rps = envio.ConsultarLoteRpsEnvio.Protocolo.Split('.');
			
			novoEnvioConsultarNfseRps.ConsultarNfseRpsEnvio.IdentificacaoRps.Numero = rps[0];
			novoEnvioConsultarNfseRps.ConsultarNfseRpsEnvio.IdentificacaoRps.Serie = rps[1];
			if(rps.Length > 2){
				// SByte.Parse throws on a non-numeric third part or on values outside -128..127.
				novoEnvioConsultarNfseRps.ConsultarNfseRpsEnvio.IdentificacaoRps.Tipo = SByte.Parse(rps[2]);
			}else{
				novoEnvioConsultarNfseRps.ConsultarNfseRpsEnvio.IdentificacaoRps.Tipo = 1;
			}
			novoEnvioConsultarNfseRps.ConsultarNfseRpsEnvio.Prestador = new nfsetipos.tcIdentificacaoPrestador();
			novoEnvioConsultarNfseRps.ConsultarNfseRpsEnvio.Prestador.CpfCnpj = new nfsetipos.tcCpfCnpj();
			novoEnvioConsultarNfseRps.ConsultarNfseRpsEnvio.Prestador.CpfCnpj.Item = envio.ConsultarLoteRpsEnvio.Prestador.CpfCnpj.Item;
			novoEnvioConsultarNfseRps.ConsultarNfseRpsEnvio.Prestador.CpfCnpj.ItemElementName = envio.ConsultarLoteRpsEnvio.Prestador.CpfCnpj.ItemElementName;
			novoEnvioConsultarNfseRps.ConsultarNfseRpsEnvio.Prestador.InscricaoMunicipal = envio.ConsultarLoteRpsEnvio.Prestador.InscricaoMunicipal;
			novoEnvioConsultarNfseRps.Credenciais = new nfsetipos.tcCredenciais();
			// envio.Credenciais must not be null, because its user and password are copied into
			// the new request.
			novoEnvioConsultarNfseRps.Credenciais.Usuario = envio.Credenciais.Usuario;
			novoEnvioConsultarNfseRps.Credenciais.Senha = envio.Credenciais.Senha;
			
			// The RPS query always assigns resposta: a success document, an error list, or the E99
			// document from its catch.
			BeltaroConsultarNfseRps(novoEnvioConsultarNfseRps,url,certificado,ref resposta);
			// Renames every occurrence of the text, opening and closing root tags alike, so the
			// caller receives a ConsultarLoteRpsResposta.
			resposta = resposta.Replace("ConsultarNfseRpsResposta","ConsultarLoteRpsResposta");
			
			// Success is recognized by the text "CodigoVerificacao" appearing anywhere in the
			// response. The single CompNfse is then wrapped in ListaNfse, and Situacao 4 is put
			// right before it.
			if(resposta.Contains("CodigoVerificacao")){
				resposta = resposta.Replace("<CompNfse>","<Situacao>4</Situacao><ListaNfse><CompNfse>");
				resposta = resposta.Replace("</CompNfse>","</CompNfse></ListaNfse>");
			}else{
				// Each error document built by BeltaroConsultarNfseRps contains
				// <ListaMensagemRetorno>, so the chosen Situacao, 2 when Situacao2 finds "E92" and
				// 3 otherwise, is placed just before that list.
				if(Situacao2(resposta)){
					resposta = resposta.Replace("<ListaMensagemRetorno>","<Situacao>2</Situacao><ListaMensagemRetorno>");
				}else{
					resposta = resposta.Replace("<ListaMensagemRetorno>","<Situacao>3</Situacao><ListaMensagemRetorno>");
				}
			}
				
		}
		
		
		/// <summary>
		/// Queries one RPS through ConsultarNfsePorRps and rebuilds the reply by concatenation into
		/// a ConsultarNfseRpsResposta. As with sending, serialization, hashing and the SOAP call
		/// run outside the try block, and only reply handling falls back to the E99 response. The
		/// emission date is read from the file that BeltaroEnviarLoteRps wrote; if that file is
		/// missing, the current time is used instead.
		/// </summary>
		public void BeltaroConsultarNfseRps(nfsetipos.BeltaroConsultarNfseRpsEnvio envio, string url, System.Security.Cryptography.X509Certificates.X509Certificate2 certificado, ref string resposta)
		{
			Log.WriteLine("plugin_iibrasil BeltaroConsultarNfseRps "+VERSAO);
			
			// The converter copies only the provider and the RPS identification, and gives
			// Integridade a value so that the element is written.
			nfse_iibrasil.ConsultarNfseRpsEnvio objeto = ConverteConsultarNfseRpsEnvio(envio.ConsultarNfseRpsEnvio);
			
			Stream xmlSerial = new MemoryStream(512000);
			System.Xml.Serialization.XmlSerializer ser;
			ser = new System.Xml.Serialization.XmlSerializer(typeof(nfse_iibrasil.ConsultarNfseRpsEnvio));
			ser.Serialize(xmlSerial, objeto);

			xmlSerial.Seek(0, System.IO.SeekOrigin.Begin);
			Byte[] ByteArr = new Byte[xmlSerial.Length];
			xmlSerial.Read(ByteArr, 0, (int)xmlSerial.Length);
			string xmlEnvio = System.Text.Encoding.UTF8.GetString(ByteArr);
			
			// Both attribute orders of the xsd/xsi declarations are collapsed to the default
			// namespace only; the declaration is removed afterwards, and because the two
			// replacements do not overlap, their order does not matter.
			xmlEnvio = xmlEnvio.Replace("<ConsultarNfseRpsEnvio xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\">","<ConsultarNfseRpsEnvio xmlns=\"http://www.abrasf.org.br/nfse.xsd\">");
			xmlEnvio = xmlEnvio.Replace("<ConsultarNfseRpsEnvio xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\">"  ,"<ConsultarNfseRpsEnvio xmlns=\"http://www.abrasf.org.br/nfse.xsd\">");
			xmlEnvio = xmlEnvio.Replace("<?xml version=\"1.0\"?>","");
			
			Log.WriteLine("ENVIO convertido\r\n" + xmlEnvio);
			
			System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
			xml.LoadXml(xmlEnvio);
			
			// Only the first match of each element is used, and all three must exist or the
			// indexing below throws.
			System.Xml.XmlNodeList listaIdentificacaoRps = xml.GetElementsByTagName("IdentificacaoRps", "*");
			System.Xml.XmlNodeList listaPrestador = xml.GetElementsByTagName("Prestador", "*");
			System.Xml.XmlNodeList listaIntegridade = xml.GetElementsByTagName("Integridade", "*");
			
			// The key is looked up by the provider CPF/CNPJ of this request.
			string chave = nfsecomum.Funcoes.FunGenericas.BuscaChaveConfigurador(envio.ConsultarNfseRpsEnvio.Prestador.CpfCnpj.Item);
			
			// Same wrapping as on the send path: the hand-written outer tag has no attributes, and
			// the next replace strips the namespace declarations from the inner elements.
			string rpsChave = "<IdentificacaoRps>" + listaIdentificacaoRps[0].InnerXml + "</IdentificacaoRps>";
			
			rpsChave = rpsChave.Replace("xmlns=\"http://www.abrasf.org.br/nfse.xsd\"", "");
			
			string prestadorChave = "<Prestador>" + listaPrestador[0].InnerXml + "</Prestador>";
			
			prestadorChave = prestadorChave.Replace("xmlns=\"http://www.abrasf.org.br/nfse.xsd\"", "");
			
			// Both parts are normalized the same way as the Rps on the send path: characters
			// outside printable ASCII are dropped, then every space is dropped.
			rpsChave = System.Text.RegularExpressions.Regex.Replace(rpsChave, @"[^\x20-\x7E]+", string.Empty);

			//Elimina os espaços  entre tags
			rpsChave = System.Text.RegularExpressions.Regex.Replace(rpsChave, @"[ ]+", string.Empty);
			
			prestadorChave = System.Text.RegularExpressions.Regex.Replace(prestadorChave, @"[^\x20-\x7E]+", string.Empty);
			
			//Elimina os espaços  entre tags
			prestadorChave = System.Text.RegularExpressions.Regex.Replace(prestadorChave, @"[ ]+", string.Empty);
			
			// The order of the pieces matters for the digest: IdentificacaoRps text, then
			// Prestador text, then the key, for example
			// "<IdentificacaoRps><Numero>15</Numero>...</IdentificacaoRps><Prestador>...</Prestador>"
			// followed by the key.
			listaIntegridade[0].InnerText = (GeraSHA512(rpsChave + prestadorChave + chave)).ToLower();
			
			xmlEnvio = xml.OuterXml;
			
			Log.WriteLine("xml convertido\r\n"+xmlEnvio);
			
			// The same XmlDocument is reused further down to parse the reply, which replaces this
			// content.
			xml.LoadXml(xmlEnvio);
			
			
			
			proxy_iibrasil.NfseWSService ws = new proxy_iibrasil.NfseWSService();
			ws.Url = url;
			
			System.Net.ServicePointManager.Expect100Continue = false;
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Ssl3 | System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;

			// The certificate is attached only for https endpoints.
			if (url.StartsWith("https"))
			{
				ws.ClientCertificates.Add( certificado );
			}
				
			// Exceptions from the call itself, such as network or SOAP faults, are not caught in
			// this method.
			string respostaXmlString = ws.ConsultarNfsePorRps(CABECALHO, xmlEnvio);

			Log.WriteLine("RESPOSTA\r\n"+ respostaXmlString);

			try
			{
				
			// Parse failures and missing elements from here on lead to the E99 response in the
			// outer catch.
			xml.LoadXml(respostaXmlString);
		
			// Each lookup searches the whole reply in any namespace, and only the first match is
			// used where a value is read.
			System.Xml.XmlNodeList numeroNfse = xml.GetElementsByTagName("NumeroNfse", "*");
			System.Xml.XmlNodeList numeroRps = xml.GetElementsByTagName("NumeroRps", "*");
			System.Xml.XmlNodeList serieRps = xml.GetElementsByTagName("SerieRps", "*");
			System.Xml.XmlNodeList codigoVerificacao = xml.GetElementsByTagName("CodigoVerificacao", "*");
			
			// Rebuilds the file name written by BeltaroEnviarLoteRps from this request's CPF/CNPJ,
			// number and series, for example lotes\123.15.A.
			string chaveRps = envio.ConsultarNfseRpsEnvio.Prestador.CpfCnpj.Item+"."+envio.ConsultarNfseRpsEnvio.IdentificacaoRps.Numero+"."+envio.ConsultarNfseRpsEnvio.IdentificacaoRps.Serie;
			string dataEmissao = System.DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");

			// The inner try keeps a missing or unreadable file from turning the whole answer into
			// E99; in that case the current time, already in dataEmissao, is kept.
			try{
				StreamReader reader = new StreamReader("lotes\\"+chaveRps);
				dataEmissao = reader.ReadLine();
				reader.Close();
			}catch(Exception ex){
				Log.WriteLine("Erro: "+ex.Message+" Não foi possível consultar a data da emissão, foram adicionadas data e hora atuais!");
			}

			
			
			// Success when the reply holds a NumeroNfse. CodigoVerificacao, NumeroRps and SerieRps
			// must then exist too, or indexing throws and the catch answers E99. The stored time
			// fills both DataEmissao fields and Competencia, while Tipo and Status are fixed at 1.
			if(numeroNfse != null && numeroNfse.Count > 0)
			{
				resposta = "<ConsultarNfseRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\">" +
					"<CompNfse>" +
					"<Nfse>" +
					"<InfNfse>" +
					"<Numero>"+numeroNfse[0].InnerText+"</Numero>" +
					"<CodigoVerificacao>"+ codigoVerificacao[0].InnerText  + "</CodigoVerificacao>" +
					"<DataEmissao>"+ dataEmissao + "</DataEmissao>" +
					"<DeclaracaoPrestacaoServico>" +
					"<InfDeclaracaoPrestacaoServico>" +
					"<Rps>" +
					"<IdentificacaoRps>" +
					"<Numero>"+numeroRps[0].InnerText+"</Numero>" +
					"<Serie>"+serieRps[0].InnerText+"</Serie>" +
					"<Tipo>1</Tipo>" +
					"</IdentificacaoRps>" +
					"<DataEmissao>"+ dataEmissao + "</DataEmissao>" +
					"<Status>1</Status>" +
					"</Rps>" +
					"<Competencia>"+dataEmissao+"</Competencia>" +
					"</InfDeclaracaoPrestacaoServico>" +
					"</DeclaracaoPrestacaoServico>" +
					"</InfNfse>" +
					"</Nfse>" +
					"</CompNfse>" +
					"</ConsultarNfseRpsResposta>";
				
			}else
			{
				if(numeroNfse == null || numeroNfse.Count == 0)
				{
					// When the reply has no MensagemRetornoLote, an E999 "empty reply" message is
					// put first, but any Codigo/Mensagem pairs in the reply are still appended
					// after it.
					System.Xml.XmlNodeList mensagemRetornoLote = xml.GetElementsByTagName("MensagemRetornoLote","*");
					respostaXmlString = "";
					if(mensagemRetornoLote.Count==0){
						respostaXmlString = "<MensagemRetorno><Codigo>E999</Codigo><Mensagem>Resposta da Prefeitura retornada vazia</Mensagem><Correcao>Verefique se os campos enviados estão com o número corretos de caracteres a ser enviados!</Correcao></MensagemRetorno>";
					}
					// Codigo and Mensagem elements are paired by index; if the reply has more
					// Codigo than Mensagem elements, indexing throws and the catch answers E99.
					System.Xml.XmlNodeList codigoErro = xml.GetElementsByTagName("Codigo","*");
					System.Xml.XmlNodeList mensagemErro = xml.GetElementsByTagName("Mensagem","*");
					for(int i = 0;i<codigoErro.Count;i++){
						respostaXmlString += "<MensagemRetorno><Codigo>"+codigoErro[i].InnerText+"</Codigo><Mensagem>"+mensagemErro[i].InnerText+"</Mensagem></MensagemRetorno>";
						Log.WriteLine("RESP "+respostaXmlString);
					}
				}else{
					respostaXmlString = "<MensagemRetorno><Codigo>E999</Codigo><Mensagem>Lote ainda não processado.</Mensagem><Correcao>Realize a Consulta do Lote mais tarde!</Correcao></MensagemRetorno>";
				}
				
				// The error list always ends up inside ListaMensagemRetorno, which
				// BeltaroConsultarLoteRps relies on when it inserts Situacao.
				resposta = "<ConsultarNfseRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\">" +
				"<ListaMensagemRetorno>" +
				respostaXmlString +
				"</ListaMensagemRetorno>" +
				"</ConsultarNfseRpsResposta>";
			}
			
			}catch(Exception ex)
            {
				// Unlike the send path, the exception text goes only to the log and not into the
				// response.
				Log.WriteLine("Nota com erro 2: catch "+ ex.Message);
                resposta = "<ConsultarNfseRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\">" +
                "<ListaMensagemRetorno>" +
                "<MensagemRetorno>" +
                "<Codigo>E99</Codigo>" +
                "<Mensagem>Erro de exceção no plugin_iibrasil :</Mensagem>" +
                "<Correcao>Verficiar Log do integrador para identificar erro.</Correcao>" +
                "</MensagemRetorno>" +
                "</ListaMensagemRetorno>" +
                "</ConsultarNfseRpsResposta>";
            }
				
			
		}
		
		/// <summary>
		/// Returns the not-implemented response for "ConsultarNfseFaixa" without contacting the
		/// service.
		/// </summary>
		public void BeltaroConsultarNfse(nfsetipos.BeltaroConsultarNfseEnvio envio, string url, System.Security.Cryptography.X509Certificates.X509Certificate2 certificado, ref string resposta)
		{
			Log.WriteLine("plugin_iibrasil BeltaroConsultarNfse "+VERSAO);
			
			resposta = Rotinas.OperacaoNaoImplementada("ConsultarNfseFaixa");
		}
		
		/// <summary>
		/// Returns the not-implemented response for "CancelarNfse" without contacting the service.
		/// </summary>
		public void BeltaroCancelarNfse(nfsetipos.BeltaroCancelarNfseEnvio envio, string url, System.Security.Cryptography.X509Certificates.X509Certificate2 certificado, ref string resposta)
		{
			Log.WriteLine("plugin_iibrasil BeltaroCancelarNfse "+VERSAO);
			
			resposta = Rotinas.OperacaoNaoImplementada("CancelarNfse");
		}
		
		/// <summary>
		/// Builds the GerarNfseEnvio from ListaRps[0] only, which must exist. envio.ComplementoRps
		/// must be a non-null array, because it is scanned for the RPS's observation. An item code
		/// unknown to RetornItemLista throws ArgumentException from here, before any request is
		/// made.
		/// </summary>
		private nfse_iibrasil.GerarNfseEnvio ConverteGerarNfseEnvio(nfsetipos.EnviarLoteRpsEnvio orig, nfsetipos.BeltaroEnviarLoteRpsEnvio envio)
		{
			nfse_iibrasil.GerarNfseEnvio dest = new nfse_iibrasil.GerarNfseEnvio();
			
			// A non-null value makes the serializer write the Integridade element;
			// BeltaroEnviarLoteRps overwrites its text with the hash afterwards.
			dest.Integridade = " ";

			dest.Rps = new nfse_iibrasil.tcDeclaracaoPrestacaoServico();
			dest.Rps.InfDeclaracaoPrestacaoServico = new nfse_iibrasil.tcInfDeclaracaoPrestacaoServico();
			
			// The Id comes from the lot, not from the RPS, and is placed on
			// InfDeclaracaoPrestacaoServico.
			dest.Rps.InfDeclaracaoPrestacaoServico.Id = orig.LoteRps.Id;
			
			nfse_iibrasil.tcInfDeclaracaoPrestacaoServico infDest = dest.Rps.InfDeclaracaoPrestacaoServico;
			
			infDest.Rps = new nfse_iibrasil.tcInfRps();
			nfse_iibrasil.tcInfRps rpsDest = infDest.Rps;
			
			nfsetipos.tcInfRps rpsOrig = orig.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Rps;
			nfsetipos.tcInfDeclaracaoPrestacaoServico infOrig = orig.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico;
			
			infDest.Servico = new nfse_iibrasil.tcDadosServico();
			nfse_iibrasil.tcDadosServico servicoDest = infDest.Servico;
			
			nfsetipos.tcDadosServico servicoOrig = infOrig.Servico;
			
			rpsDest.IdentificacaoRps = new nfse_iibrasil.tcIdentificacaoRps();
			
			rpsDest.IdentificacaoRps.Numero = rpsOrig.IdentificacaoRps.Numero;
			rpsDest.IdentificacaoRps.Serie = rpsOrig.IdentificacaoRps.Serie;
			rpsDest.IdentificacaoRps.Tipo = rpsOrig.IdentificacaoRps.Tipo;
			rpsDest.DataEmissao = rpsOrig.DataEmissao;
			
			// Competencia is filled with the RPS emission date.
			dest.Rps.InfDeclaracaoPrestacaoServico.Competencia = rpsOrig.DataEmissao;
			
			// With the Specified flag false, the serializer leaves MunicipioIncidencia out of the
			// XML.
			servicoDest.MunicipioIncidenciaSpecified = false;

			rpsDest.Status = rpsOrig.Status;
			
			// RpsSubstituido is created only when the source has one, so it is omitted otherwise.
			if(rpsOrig.RpsSubstituido !=null){
				rpsDest.RpsSubstituido = new nfse_iibrasil.tcIdentificacaoRps();
				rpsDest.RpsSubstituido.Numero = rpsOrig.RpsSubstituido.Numero;
				rpsDest.RpsSubstituido.Serie = rpsOrig.RpsSubstituido.Serie;
				rpsDest.RpsSubstituido.Tipo = rpsOrig.RpsSubstituido.Tipo;
			}
			
			
			servicoDest.Valores = new nfse_iibrasil.tcValoresDeclaracaoServico();
			nfse_iibrasil.tcValoresDeclaracaoServico valoresDest = servicoDest.Valores;
			
			nfsetipos.tcValoresDeclaracaoServico valoresOrig = servicoOrig.Valores;
			
			// Each optional amount is copied together with its Specified flag; the serializer
			// writes an optional value field only when that flag is true, so amounts absent in the
			// source stay absent.
			valoresDest.ValorServicos = valoresOrig.ValorServicos;
			valoresDest.ValorDeducoes = valoresOrig.ValorDeducoes;
			valoresDest.ValorDeducoesSpecified = valoresOrig.ValorDeducoesSpecified;
			valoresDest.ValorPis = valoresOrig.ValorPis;
			valoresDest.ValorPisSpecified = valoresOrig.ValorPisSpecified;
			valoresDest.ValorCofins = valoresOrig.ValorCofins;
			valoresDest.ValorCofinsSpecified = valoresOrig.ValorCofinsSpecified;
			valoresDest.ValorInss = valoresOrig.ValorInss;
			valoresDest.ValorInssSpecified = valoresOrig.ValorInssSpecified;
			valoresDest.ValorIr = valoresOrig.ValorIr;
			valoresDest.ValorIrSpecified = valoresOrig.ValorIrSpecified;
			valoresDest.ValorCsll = valoresOrig.ValorCsll;
			valoresDest.ValorCsllSpecified = valoresOrig.ValorCsllSpecified;
			valoresDest.OutrasRetencoes = valoresOrig.OutrasRetencoes;
			valoresDest.OutrasRetencoesSpecified = valoresOrig.OutrasRetencoesSpecified;
			
			servicoDest.IssRetido = servicoOrig.IssRetido;
			
			valoresDest.DescontoCondicionado = valoresOrig.DescontoCondicionado;
			
			//Correção para problema de arredondamento com valor como 345,07263542
			valoresDest.DescontoCondicionado = Convert.ToDecimal(valoresOrig.DescontoCondicionado.ToString("n2"));
			// Both discounts are always marked as present, so they are written even when they are
			// zero.
			valoresDest.DescontoCondicionadoSpecified = true;
			
			valoresDest.DescontoIncondicionado = Convert.ToDecimal(valoresOrig.DescontoIncondicionado.ToString("n2"));			
			valoresDest.DescontoIncondicionadoSpecified = true;
			valoresDest.AliquotaSpecified = valoresOrig.AliquotaSpecified;
			
			// The format keeps two decimal places, so 3.14159 becomes 3.14; the rate is always
			// rounded, but it is written only when the copied AliquotaSpecified is true.
			valoresDest.Aliquota = decimal.Parse(valoresOrig.Aliquota.ToString("########0.00"));
			
			// A ResponsavelRetencao of 0 is replaced by 1 and marked present; any other value is
			// copied together with its own Specified flag.
			if(servicoOrig.ResponsavelRetencao == 0) { servicoDest.ResponsavelRetencao = 1; servicoDest.ResponsavelRetencaoSpecified = true; }else{servicoDest.ResponsavelRetencaoSpecified = servicoOrig.ResponsavelRetencaoSpecified; servicoDest.ResponsavelRetencao = servicoOrig.ResponsavelRetencao; }
			servicoDest.ItemListaServico = RetornItemLista(servicoOrig.ItemListaServico); //Aqui eu tenho que converter a string de uma enum com numeros no padrão que eu preciso
			servicoDest.CodigoTributacaoMunicipio = servicoOrig.CodigoTributacaoMunicipio;
			servicoDest.Discriminacao = servicoOrig.Discriminacao;
			servicoDest.CodigoMunicipio = servicoOrig.CodigoMunicipio;
			
			// The Prestador CPF/CNPJ type is mapped with Cnpj staying Cnpj and any other value
			// becoming Cpf; the same rule is used for the tomador below.
			infDest.Prestador = new nfse_iibrasil.tcIdentificacaoPessoaEmpresa();
			infDest.Prestador.CpfCnpj = new nfse_iibrasil.tcCpfCnpj();
			
			infDest.Prestador.CpfCnpj.ItemElementName = infOrig.Prestador.CpfCnpj.ItemElementName == nfsetipos.ItemChoiceType.Cnpj ? nfse_iibrasil.ItemChoiceType.Cnpj : nfse_iibrasil.ItemChoiceType.Cpf;
			infDest.Prestador.CpfCnpj.Item = infOrig.Prestador.CpfCnpj.Item;
			infDest.Prestador.InscricaoMunicipal = infOrig.Prestador.InscricaoMunicipal;
			
			// The whole tomador block is skipped when the source has none, so no TomadorServico
			// element is written.
			if(infOrig.Tomador != null)
			{
				infDest.TomadorServico = new nfse_iibrasil.tcDadosTomador();
				
				nfse_iibrasil.tcDadosTomador tomDest = infDest.TomadorServico;
				nfsetipos.tcDadosTomador tomOrig = infOrig.Tomador;
				
				tomDest.IdentificacaoTomador = new nfse_iibrasil.tcIdentificacaoPessoaEmpresa();
				
				// Without a source CpfCnpj, the tomador identification carries only the municipal
				// registration.
				if(tomOrig.IdentificacaoTomador.CpfCnpj != null)
				{
					tomDest.IdentificacaoTomador.CpfCnpj = new nfse_iibrasil.tcCpfCnpj();
					
					tomDest.IdentificacaoTomador.CpfCnpj.ItemElementName = tomOrig.IdentificacaoTomador.CpfCnpj.ItemElementName == nfsetipos.ItemChoiceType.Cnpj ? nfse_iibrasil.ItemChoiceType.Cnpj : nfse_iibrasil.ItemChoiceType.Cpf;
					tomDest.IdentificacaoTomador.CpfCnpj.Item = tomOrig.IdentificacaoTomador.CpfCnpj.Item;
				}
				
				tomDest.IdentificacaoTomador.InscricaoMunicipal = tomOrig.IdentificacaoTomador.InscricaoMunicipal;
				
				tomDest.RazaoSocial = tomOrig.RazaoSocial;
				
				// AtualizaTomador is always set to 2, whatever the input.
				tomDest.AtualizaTomador = 2;
				
				if(tomOrig.Endereco !=null)
				{
					
					// Uf must not be null, since Equals is called on it. "EX" or an empty Uf sets
					// TomadorExterior to 1, any other value sets it to 2; those two values also
					// fall to the DF default in SelecionaUF.
					if(tomOrig.Endereco.Uf.Equals("EX") || tomOrig.Endereco.Uf.Equals("")) {
						tomDest.TomadorExterior = 1; } else { tomDest.TomadorExterior = 2;
					};
					
					tomDest.Item = new nfse_iibrasil.tcEndereco();
					// Item is filled with a tcEndereco and cast back so its fields can be set.
					nfse_iibrasil.tcEndereco enderecoTomDest = (nfse_iibrasil.tcEndereco)tomDest.Item;
					
					enderecoTomDest.Endereco = tomOrig.Endereco.Endereco;
					enderecoTomDest.Numero = tomOrig.Endereco.Numero;
					enderecoTomDest.Complemento = tomOrig.Endereco.Complemento;
					enderecoTomDest.Bairro = tomOrig.Endereco.Bairro;
					enderecoTomDest.CodigoMunicipio = tomOrig.Endereco.CodigoMunicipio;
					enderecoTomDest.Uf = SelecionaUF(tomOrig.Endereco.Uf);
					enderecoTomDest.Cep = tomOrig.Endereco.Cep;
				}
				
				// contagem counts the phone and email values that are present (0, 1 or 2) and
				// decides the size of the parallel arrays below.
				int contagem =0 ;
				
				if(tomOrig.Contato == null || (tomOrig.Contato.Telefone == null && tomOrig.Contato.Email == null)){
				}else if(tomOrig.Contato.Telefone != null && tomOrig.Contato.Email != null){
					contagem = 2;
				}else{
					contagem = 1;
				}
				
				if(contagem!=0)
				{
					tomDest.Contato = new nfse_iibrasil.tcContato();
					// Items and ItemsElementName are parallel arrays. The phone goes to slot 0 and
					// the email to the last slot, so both give [Telefone, Email] and an email
					// alone lands in slot 0.
					tomDest.Contato.Items = new string[contagem];
					tomDest.Contato.ItemsElementName = new nfse_iibrasil.ItemsChoiceType[contagem];
					
					if(tomOrig.Contato.Telefone != null){
						tomDest.Contato.ItemsElementName[0] = nfse_iibrasil.ItemsChoiceType.Telefone;
						tomDest.Contato.Items[0] = tomOrig.Contato.Telefone;
					}
					if(tomOrig.Contato.Email != null){
						tomDest.Contato.ItemsElementName[contagem - 1] = nfse_iibrasil.ItemsChoiceType.Email;
						tomDest.Contato.Items[contagem - 1] = tomOrig.Contato.Email;
					}
				}
			}
			
			// Looks for a complement whose series and number match the RPS; when several match,
			// the last one with a non-empty Observacao wins.
			for(int i = 0; i < envio.ComplementoRps.Length; i++){
				if(envio.ComplementoRps[i].IdentificacaoRps.Serie == rpsOrig.IdentificacaoRps.Serie && envio.ComplementoRps[i].IdentificacaoRps.Numero == rpsOrig.IdentificacaoRps.Numero){
					if(envio.ComplementoRps[i].Observacao != null && envio.ComplementoRps[i].Observacao != ""){
						infDest.InformacoesComplementares = envio.ComplementoRps[i].Observacao;
					}
				}
			}
			

			return dest;
		}

		
		/// <summary>
		/// Copies only the provider and the RPS identification into the service's RPS query; the
		/// provider CPF/CNPJ type maps Cnpj to Cnpj and anything else to Cpf.
		/// </summary>
		public nfse_iibrasil.ConsultarNfseRpsEnvio ConverteConsultarNfseRpsEnvio(nfsetipos.ConsultarNfseRpsEnvio orig)
		{
			nfse_iibrasil.ConsultarNfseRpsEnvio dest = new nfse_iibrasil.ConsultarNfseRpsEnvio();
			
			// A non-null value makes Integridade serialize so that BeltaroConsultarNfseRps can
			// fill in the hash later.
			dest.Integridade = " ";

			dest.Prestador = new nfse_iibrasil.tcIdentificacaoPessoaEmpresa();
			dest.Prestador.CpfCnpj = new nfse_iibrasil.tcCpfCnpj();
			
			dest.Prestador.CpfCnpj.ItemElementName = orig.Prestador.CpfCnpj.ItemElementName == nfsetipos.ItemChoiceType.Cnpj ? nfse_iibrasil.ItemChoiceType.Cnpj : nfse_iibrasil.ItemChoiceType.Cpf;
			dest.Prestador.CpfCnpj.Item = orig.Prestador.CpfCnpj.Item;
			dest.Prestador.InscricaoMunicipal = orig.Prestador.InscricaoMunicipal;
			dest.IdentificacaoRps = new nfse_iibrasil.tcIdentificacaoRps();
			dest.IdentificacaoRps.Numero = orig.IdentificacaoRps.Numero;
			dest.IdentificacaoRps.Serie = orig.IdentificacaoRps.Serie;
			dest.IdentificacaoRps.Tipo = orig.IdentificacaoRps.Tipo;
			
			return dest;
		}

		/// <summary>
		/// Converts a typed RPS query reply back into the program's type. orig.Item must not be
		/// null, and GetType() is compared exactly, so a subclass of either type matches neither
		/// branch and dest.Item stays null.
		/// </summary>
		public nfsetipos.ConsultarNfseRpsResposta ConverteConsultarNfseRpsResposta(nfse_iibrasil.ConsultarNfseRpsResposta orig)
		{
			nfsetipos.ConsultarNfseRpsResposta dest = new nfsetipos.ConsultarNfseRpsResposta();

			if (orig.Item.GetType() == typeof(nfse_iibrasil.ListaMensagemRetorno))
			{
				dest.Item = new nfsetipos.ListaMensagemRetorno();
				ConverteListaMensagemRetorno((nfse_iibrasil.ListaMensagemRetorno)orig.Item, (nfsetipos.ListaMensagemRetorno)dest.Item);
			}
			if (orig.Item.GetType() == typeof(nfse_iibrasil.tcCompNfse))
			{
				
				nfsetipos.tcCompNfse compDest = new nfsetipos.tcCompNfse();
				compDest.Nfse = new nfsetipos.tcNfse();
				compDest.Nfse.InfNfse = new nfsetipos.tcInfNfse();
				
				nfse_iibrasil.tcInfNfse origInfNfse = ((nfse_iibrasil.tcCompNfse)orig.Item).Nfse.InfNfse;
				nfsetipos.tcInfNfse destInfNfse = compDest.Nfse.InfNfse;
				
				ConverteNfse(origInfNfse,destInfNfse);
				
				dest.Item = compDest;
			}
			return dest;
		}

		/// <summary>
		/// A null or empty source list returns early and leaves dest.MensagemRetorno unset;
		/// otherwise Codigo, Mensagem and Correcao are copied one by one.
		/// </summary>
		private void ConverteListaMensagemRetorno(nfse_iibrasil.ListaMensagemRetorno orig, nfsetipos.ListaMensagemRetorno dest)
		{
			if ((orig.MensagemRetorno == null) || (orig.MensagemRetorno.Length == 0)) return;
			dest.MensagemRetorno = new nfsetipos.tcMensagemRetorno[orig.MensagemRetorno.Length];

			for (int i = 0; i < orig.MensagemRetorno.Length; i++)
			{
				dest.MensagemRetorno[i] = new nfsetipos.tcMensagemRetorno();
				dest.MensagemRetorno[i].Codigo = orig.MensagemRetorno[i].Codigo;
				dest.MensagemRetorno[i].Mensagem = orig.MensagemRetorno[i].Mensagem;
				dest.MensagemRetorno[i].Correcao = orig.MensagemRetorno[i].Correcao;
			}
		}
		
		/// <summary>
		/// Copies one issued NFS-e into the program's type. Most optional parts are cleared or
		/// marked unspecified instead of copied. The source's DeclaracaoPrestacaoServico, its Rps
		/// and its Servico must be non-null, and so must the service item code, which is read
		/// without a check.
		/// </summary>
		private void ConverteNfse(nfse_iibrasil.tcInfNfse nfseOrig, nfsetipos.tcInfNfse nfseDest){
			
			nfseDest.Id = nfseOrig.Id;
			nfseDest.Numero = nfseOrig.Numero;
			nfseDest.CodigoVerificacao = nfseOrig.CodigoVerificacao;
			nfseDest.DataEmissao = nfseOrig.DataEmissao;
			nfseDest.NfseSubstituida = null;
			nfseDest.OutrasInformacoes = null;
			
			// The net value is ValorServicos minus each retention whose Specified flag is set.
			// With 1000 in services, PIS 6.50 specified, COFINS 30 not specified and IR 15
			// specified, the result is 1000 − 6.50 − 15 = 978.50.
			if (nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico != null && nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Servico.Valores != null)
			{
				nfseDest.ValoresNfse = new nfsetipos.tcValoresNfse();
				// Base, rate and ISS value are left unspecified, so only the computed net value is
				// written.
				nfseDest.ValoresNfse.BaseCalculoSpecified = false;
				nfseDest.ValoresNfse.AliquotaSpecified = false;
				nfseDest.ValoresNfse.ValorIssSpecified = false;
				nfseDest.ValoresNfse.ValorLiquidoNfse = nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Servico.Valores.ValorServicos - (nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Servico.Valores.ValorPisSpecified ? nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Servico.Valores.ValorPis : 0) - (nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Servico.Valores.ValorCofinsSpecified ? nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Servico.Valores.ValorCofins : 0) - (nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Servico.Valores.ValorInssSpecified ? nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Servico.Valores.ValorInss : 0) - (nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Servico.Valores.ValorIrSpecified ? nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Servico.Valores.ValorIr : 0) - (nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Servico.Valores.ValorCsllSpecified ? nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Servico.Valores.ValorCsll : 0);
			}
			
			nfseDest.ValorCreditoSpecified = false;
			
			if (nfseOrig.PrestadorServico != null && nfseOrig.PrestadorServico.Endereco != null)
			{
				nfseDest.EnderecoPrestadorServico = new nfsetipos.tcEndereco();
				nfseDest.EnderecoPrestadorServico.Endereco = nfseOrig.PrestadorServico.Endereco.Endereco;
				nfseDest.EnderecoPrestadorServico.Numero = nfseOrig.PrestadorServico.Endereco.Numero;
				nfseDest.EnderecoPrestadorServico.Complemento = nfseOrig.PrestadorServico.Endereco.Complemento;
				nfseDest.EnderecoPrestadorServico.Bairro = nfseOrig.PrestadorServico.Endereco.Bairro;
				nfseDest.EnderecoPrestadorServico.CodigoMunicipio = nfseOrig.PrestadorServico.Endereco.CodigoMunicipio;
				// Uf is an enum, so ToString gives its name: tsUf.SP becomes "SP".
				nfseDest.EnderecoPrestadorServico.Uf = nfseOrig.PrestadorServico.Endereco.Uf.ToString();
				nfseDest.EnderecoPrestadorServico.CodigoPaisSpecified = false;
				nfseDest.EnderecoPrestadorServico.Cep = nfseOrig.PrestadorServico.Endereco.Cep.ToString();
			}
			if (nfseOrig.OrgaoGerador != null)
			{
				nfseDest.OrgaoGerador = new nfsetipos.tcIdentificacaoOrgaoGerador();
				nfseDest.OrgaoGerador.CodigoMunicipio = nfseOrig.OrgaoGerador.CodigoMunicipio;
				nfseDest.OrgaoGerador.Uf = nfseOrig.OrgaoGerador.Uf.ToString();
			}
			
			
			nfseDest.DeclaracaoPrestacaoServico = new nfsetipos.tcDeclaracaoPrestacaoServico();
			nfseDest.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico = new nfsetipos.tcInfDeclaracaoPrestacaoServico();
			
			nfsetipos.tcInfDeclaracaoPrestacaoServico infDest = nfseDest.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico;
			
			
			
			
			// Rps is always created; its identification is copied when present, its Status is
			// fixed at 1, and no substituted RPS is carried over.
			infDest.Rps = new nfsetipos.tcInfRps();
			
			if(nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps != null)
			{
				infDest.Rps.IdentificacaoRps = new nfsetipos.tcIdentificacaoRps();
				
				infDest.Rps.IdentificacaoRps.Numero = nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Numero;
				infDest.Rps.IdentificacaoRps.Serie = nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Serie;
				infDest.Rps.IdentificacaoRps.Tipo = nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Rps.IdentificacaoRps.Tipo;
			}
			
			infDest.Rps.DataEmissao = nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Rps.DataEmissao;
					
			infDest.Rps.Status = 1;
			
			infDest.Rps.RpsSubstituido = null;
			
			
			infDest.Competencia = nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Competencia;
			
			infDest.Servico = new nfsetipos.tcDadosServico();
			
			nfse_iibrasil.tcDadosServico servicoOrig = nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Servico;
			nfsetipos.tcDadosServico servicoDest = infDest.Servico;
			
			// Only ValorServicos is carried over and every other amount is marked unspecified;
			// IssRetido is copied only when Valores exists.
			if(servicoOrig.Valores != null)
			{
				infDest.Servico.Valores = new nfsetipos.tcValoresDeclaracaoServico();
				
				nfse_iibrasil.tcValoresDeclaracaoServico valoresOrig = servicoOrig.Valores;
				nfsetipos.tcValoresDeclaracaoServico valoresDest = servicoDest.Valores;
				
				valoresDest.ValorServicos = valoresOrig.ValorServicos;
				valoresDest.ValorDeducoesSpecified = false;
				valoresDest.ValorPisSpecified = false;
				valoresDest.ValorCofinsSpecified = false;
				valoresDest.ValorInssSpecified = false;
				valoresDest.ValorIrSpecified = false;
				valoresDest.ValorCsllSpecified = false;
				valoresDest.OutrasRetencoesSpecified = false;
				valoresDest.ValorIssSpecified = false;
				valoresDest.AliquotaSpecified = false;
				valoresDest.DescontoIncondicionadoSpecified = false;
				valoresDest.DescontoCondicionadoSpecified = false;
				servicoDest.IssRetido = servicoOrig.IssRetido;
			}
			
			servicoDest.ResponsavelRetencaoSpecified = false;
			// Enum names have the form "Item" plus four digits, so Item0101 gives "0101" after
			// Substring(4) and "01.01" after Insert(2, "."), the same form RetornItemLista
			// accepts.
			servicoDest.ItemListaServico = servicoOrig.ItemListaServico.ToString().Substring(4).Insert(2, ".");
			servicoDest.CodigoCnaeSpecified = servicoOrig.CodigoCnaeSpecified;
			servicoDest.CodigoCnae = servicoOrig.CodigoCnae;
			servicoDest.CodigoTributacaoMunicipio = servicoOrig.CodigoTributacaoMunicipio;
			servicoDest.Discriminacao = servicoOrig.Discriminacao;
			servicoDest.CodigoMunicipio = servicoOrig.CodigoMunicipio;
			// CodigoPais is always set to this fixed value, whatever the source contains.
			servicoDest.CodigoPais = "1058";
			servicoDest.MunicipioIncidenciaSpecified = false;
			servicoDest.NumeroProcesso = null;
			
			// The check is on PrestadorServico, but the CPF/CNPJ and municipal registration are
			// read from the declaration's Prestador, which must then be non-null.
			if(nfseOrig.PrestadorServico != null)
			{
				infDest.Prestador = new nfsetipos.tcIdentificacaoPrestador();
				infDest.Prestador.CpfCnpj = new nfsetipos.tcCpfCnpj();
				
				// Cnpj stays Cnpj and any other value becomes Cpf.
				infDest.Prestador.CpfCnpj.ItemElementName = nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Prestador.CpfCnpj.ItemElementName == nfse_iibrasil.ItemChoiceType.Cnpj ? nfsetipos.ItemChoiceType.Cnpj : nfsetipos.ItemChoiceType.Cpf;
				infDest.Prestador.CpfCnpj.Item = nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Prestador.CpfCnpj.Item;
				
				infDest.Prestador.InscricaoMunicipal = nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Prestador.InscricaoMunicipal;
			}
			
			if(nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.TomadorServico != null)
			{
				infDest.Tomador = new nfsetipos.tcDadosTomador();
				infDest.Tomador.IdentificacaoTomador = new nfsetipos.tcIdentificacaoTomador();
				infDest.Tomador.IdentificacaoTomador.CpfCnpj = new nfsetipos.tcCpfCnpj();
				
				infDest.Tomador.IdentificacaoTomador.CpfCnpj.ItemElementName = nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.TomadorServico.IdentificacaoTomador.CpfCnpj.ItemElementName == nfse_iibrasil.ItemChoiceType.Cnpj ? nfsetipos.ItemChoiceType.Cnpj : nfsetipos.ItemChoiceType.Cpf;
				
				infDest.Tomador.IdentificacaoTomador.CpfCnpj.Item = nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.TomadorServico.IdentificacaoTomador.CpfCnpj.Item;
				infDest.Tomador.IdentificacaoTomador.InscricaoMunicipal = nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.TomadorServico.IdentificacaoTomador.InscricaoMunicipal;
				
				infDest.Tomador.RazaoSocial = nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.TomadorServico.RazaoSocial;
				
				// A non-null Item is cast to tcEndereco; an Item of another type throws
				// InvalidCastException.
				if(nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.TomadorServico.Item != null)
				{
					nfse_iibrasil.tcEndereco enderecoOrig = (nfse_iibrasil.tcEndereco)nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.TomadorServico.Item;
					infDest.Tomador.Endereco = new nfsetipos.tcEndereco();
					infDest.Tomador.Endereco.Endereco = enderecoOrig.Endereco;
					infDest.Tomador.Endereco.Numero = enderecoOrig.Numero;
					infDest.Tomador.Endereco.Complemento = enderecoOrig.Complemento;
					infDest.Tomador.Endereco.Bairro = enderecoOrig.Bairro;
					infDest.Tomador.Endereco.CodigoMunicipioSpecified = true;
					infDest.Tomador.Endereco.CodigoMunicipio = enderecoOrig.CodigoMunicipio;
					infDest.Tomador.Endereco.Uf = enderecoOrig.Uf.ToString();
					infDest.Tomador.Endereco.CodigoPaisSpecified = false;
					infDest.Tomador.Endereco.Cep = enderecoOrig.Cep;
				}
				if(nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.TomadorServico.Contato != null)
				{
				}
			}
			
			// The intermediary is copied only when present, with the same Cnpj/Cpf mapping as the
			// provider and tomador.
			if(nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Intermediario != null)
			{
				infDest.Intermediario = new nfsetipos.tcDadosIntermediario();
				infDest.Intermediario.IdentificacaoIntermediario = new nfsetipos.tcIdentificacaoIntermediario();
				infDest.Intermediario.IdentificacaoIntermediario.CpfCnpj = new nfsetipos.tcCpfCnpj();
				infDest.Intermediario.IdentificacaoIntermediario.CpfCnpj.ItemElementName = nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Intermediario.IdentificacaoIntermediario.CpfCnpj.ItemElementName == nfse_iibrasil.ItemChoiceType.Cnpj ? nfsetipos.ItemChoiceType.Cnpj : nfsetipos.ItemChoiceType.Cpf;
				infDest.Intermediario.IdentificacaoIntermediario.CpfCnpj.Item = nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Intermediario.IdentificacaoIntermediario.CpfCnpj.Item;
				infDest.Intermediario.IdentificacaoIntermediario.InscricaoMunicipal = nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Intermediario.IdentificacaoIntermediario.InscricaoMunicipal;
				infDest.Intermediario.RazaoSocial = nfseOrig.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Intermediario.RazaoSocial;
			}
			
			// ConstrucaoCivil is cleared and the special tax regime is marked unspecified, so
			// neither appears in the result.
			infDest.ConstrucaoCivil = null;
			
			infDest.RegimeEspecialTributacaoSpecified = false;
		}
		
		/// <summary>
		/// Matches the 27 two-letter codes exactly and case-sensitively. Anything else, such as
		/// "sp", "EX", an empty string or null (a null string switch falls to default), returns DF.
		/// </summary>
		public nfse_iibrasil.tsUf SelecionaUF(string estado){
			switch(estado) {
				case "AC":
					return tsUf.AC;
				case "AL":
					return tsUf.AL;
				case "AM":
					return tsUf.AM;
				case "AP":
					return tsUf.AP;
				case "BA":
					return tsUf.BA;
				case "CE":
					return tsUf.CE;
				case "DF":
					return tsUf.DF;
				case "ES":
					return tsUf.ES;
				case "GO":
					return tsUf.GO;
				case "MA":
					return tsUf.MA;
				case "MG":
					return tsUf.MG;
				case "MS":
					return tsUf.MS;
				case "MT":
					return tsUf.MT;
				case "PA":
					return tsUf.PA;
				case "PB":
					return tsUf.PB;
				case "PE":
					return tsUf.PE;
				case "PI":
					return tsUf.PI;
				case "PR":
					return tsUf.PR;
				case "RJ":
					return tsUf.RJ;
				case "RN":
					return tsUf.RN;
				case "RO":
					return tsUf.RO;
				case "RR":
					return tsUf.RR;
				case "RS":
					return tsUf.RS;
				case "SC":
					return tsUf.SC;
				case "SE":
					return tsUf.SE;
				case "SP":
					return tsUf.SP;
				case "TO":
					return tsUf.TO;
				default :
					return tsUf.DF;
			}
		}
		//Retorna item da lista padrão IIBRASIL para padrão Abrasf 2.04
		public nfse_iibrasil.tsItemListaServico RetornItemLista(string itemlista){
			
			// Needs the "NN.NN" form exactly: "07.02" gives Item0702, while "0702" or "7.02" reach
			// the default and throw. Codes left out of the table, such as "03.01", "07.14",
			// "07.15", "13.01" and "17.07", throw as well.
			switch (itemlista) {
                case "01.01":
                    return nfse_iibrasil.tsItemListaServico.Item0101;
                case "01.02":
                    return nfse_iibrasil.tsItemListaServico.Item0102;
                case "01.03":
                    return nfse_iibrasil.tsItemListaServico.Item0103;
                case "01.04":
                    return nfse_iibrasil.tsItemListaServico.Item0104;
                case "01.05":
                    return nfse_iibrasil.tsItemListaServico.Item0105;
                case "01.06":
                    return nfse_iibrasil.tsItemListaServico.Item0106;
                case "01.07":
                    return nfse_iibrasil.tsItemListaServico.Item0107;
                case "01.08":
                    return nfse_iibrasil.tsItemListaServico.Item0108;
                case "02.01":
                    return nfse_iibrasil.tsItemListaServico.Item0201;
                case "03.02":
                    return nfse_iibrasil.tsItemListaServico.Item0302;
                case "03.03":
                    return nfse_iibrasil.tsItemListaServico.Item0303;
                case "03.04":
                    return nfse_iibrasil.tsItemListaServico.Item0304;
                case "03.05":
                    return nfse_iibrasil.tsItemListaServico.Item0305;
                case "04.01":
                    return nfse_iibrasil.tsItemListaServico.Item0401;
                case "04.02":
                    return nfse_iibrasil.tsItemListaServico.Item0402;
                case "04.03":
                    return nfse_iibrasil.tsItemListaServico.Item0403;
                case "04.04":
                    return nfse_iibrasil.tsItemListaServico.Item0404;
                case "04.05":
                    return nfse_iibrasil.tsItemListaServico.Item0405;
                case "04.06":
                    return nfse_iibrasil.tsItemListaServico.Item0406;
                case "04.07":
                    return nfse_iibrasil.tsItemListaServico.Item0407;
                case "04.08":
                    return nfse_iibrasil.tsItemListaServico.Item0408;
                case "04.09":
                    return nfse_iibrasil.tsItemListaServico.Item0409;
                case "04.10":
                    return nfse_iibrasil.tsItemListaServico.Item0410;
                case "04.11":
                    return nfse_iibrasil.tsItemListaServico.Item0411;
                case "04.12":
                    return nfse_iibrasil.tsItemListaServico.Item0412;
                case "04.13":
                    return nfse_iibrasil.tsItemListaServico.Item0413;
                case "04.14":
                    return nfse_iibrasil.tsItemListaServico.Item0414;
                case "04.15":
                    return nfse_iibrasil.tsItemListaServico.Item0415;
                case "04.16":
                    return nfse_iibrasil.tsItemListaServico.Item0416;
                case "04.17":
                    return nfse_iibrasil.tsItemListaServico.Item0417;
                case "04.18":
                    return nfse_iibrasil.tsItemListaServico.Item0418;
                case "04.19":
                    return nfse_iibrasil.tsItemListaServico.Item0419;
                case "04.20":
                    return nfse_iibrasil.tsItemListaServico.Item0420;
                case "04.21":
                    return nfse_iibrasil.tsItemListaServico.Item0421;
                case "04.22":
                    return nfse_iibrasil.tsItemListaServico.Item0422;
                case "04.23":
                    return nfse_iibrasil.tsItemListaServico.Item0423;
                case "05.01":
                    return nfse_iibrasil.tsItemListaServico.Item0501;
                case "05.02":
                    return nfse_iibrasil.tsItemListaServico.Item0502;
                case "05.03":
                    return nfse_iibrasil.tsItemListaServico.Item0503;
                case "05.04":
                    return nfse_iibrasil.tsItemListaServico.Item0504;
                case "05.05":
                    return nfse_iibrasil.tsItemListaServico.Item0505;
                case "05.06":
                    return nfse_iibrasil.tsItemListaServico.Item0506;
                case "05.07":
                    return nfse_iibrasil.tsItemListaServico.Item0507;
                case "05.08":
                    return nfse_iibrasil.tsItemListaServico.Item0508;
                case "05.09":
                    return nfse_iibrasil.tsItemListaServico.Item0509;
                case "06.01":
                    return nfse_iibrasil.tsItemListaServico.Item0601;
                case "06.02":
                    return nfse_iibrasil.tsItemListaServico.Item0602;
                case "06.03":
                    return nfse_iibrasil.tsItemListaServico.Item0603;
                case "06.04":
                    return nfse_iibrasil.tsItemListaServico.Item0604;
                case "06.05":
                    return nfse_iibrasil.tsItemListaServico.Item0605;
                case "07.01":
                    return nfse_iibrasil.tsItemListaServico.Item0701;
                case "07.02":
                    return nfse_iibrasil.tsItemListaServico.Item0702;
                case "07.03":
                    return nfse_iibrasil.tsItemListaServico.Item0703;
                case "07.04":
                    return nfse_iibrasil.tsItemListaServico.Item0704;
                case "07.05":
                    return nfse_iibrasil.tsItemListaServico.Item0705;
                case "07.06":
                    return nfse_iibrasil.tsItemListaServico.Item0706;
                case "07.07":
                    return nfse_iibrasil.tsItemListaServico.Item0707;
                case "07.08":
                    return nfse_iibrasil.tsItemListaServico.Item0708;
                case "07.09":
                    return nfse_iibrasil.tsItemListaServico.Item0709;
                case "07.10":
                    return nfse_iibrasil.tsItemListaServico.Item0710;
                case "07.11":
                    return nfse_iibrasil.tsItemListaServico.Item0711;
                case "07.12":
                    return nfse_iibrasil.tsItemListaServico.Item0712;
                case "07.13":
                    return nfse_iibrasil.tsItemListaServico.Item0713;
                case "07.16":
                    return nfse_iibrasil.tsItemListaServico.Item0716;
                case "07.17":
                    return nfse_iibrasil.tsItemListaServico.Item0717;
                case "07.18":
                    return nfse_iibrasil.tsItemListaServico.Item0718;
                case "07.19":
                    return nfse_iibrasil.tsItemListaServico.Item0719;
                case "07.20":
                    return nfse_iibrasil.tsItemListaServico.Item0720;
                case "07.21":
                    return nfse_iibrasil.tsItemListaServico.Item0721;
                case "07.22":
                    return nfse_iibrasil.tsItemListaServico.Item0722;
                case "08.01":
                    return nfse_iibrasil.tsItemListaServico.Item0801;
                case "08.02":
                    return nfse_iibrasil.tsItemListaServico.Item0802;
                case "09.01":
                    return nfse_iibrasil.tsItemListaServico.Item0901;
                case "09.02":
                    return nfse_iibrasil.tsItemListaServico.Item0902;
                case "09.03":
                    return nfse_iibrasil.tsItemListaServico.Item0903;
                case "10.01":
                    return nfse_iibrasil.tsItemListaServico.Item1001;
                case "10.02":
                    return nfse_iibrasil.tsItemListaServico.Item1002;
                case "10.03":
                    return nfse_iibrasil.tsItemListaServico.Item1003;
                case "10.04":
                    return nfse_iibrasil.tsItemListaServico.Item1004;
                case "10.05":
                    return nfse_iibrasil.tsItemListaServico.Item1005;
                case "10.06":
                    return nfse_iibrasil.tsItemListaServico.Item1006;
                case "10.07":
                    return nfse_iibrasil.tsItemListaServico.Item1007;
                case "10.08":
                    return nfse_iibrasil.tsItemListaServico.Item1008;
                case "10.09":
                    return nfse_iibrasil.tsItemListaServico.Item1009;
                case "10.10":
                    return nfse_iibrasil.tsItemListaServico.Item1010 ;
                case "11.01":
                    return nfse_iibrasil.tsItemListaServico.Item1101;
                case "11.02":
                    return nfse_iibrasil.tsItemListaServico.Item1102;
                case "11.03":
                    return nfse_iibrasil.tsItemListaServico.Item1103;
                case "11.04":
                    return nfse_iibrasil.tsItemListaServico.Item1104;
                case "12.01":
                    return nfse_iibrasil.tsItemListaServico.Item1201;
                case "12.02":
                    return nfse_iibrasil.tsItemListaServico.Item1202;
                case "12.03":
                    return nfse_iibrasil.tsItemListaServico.Item1203;
                case "12.04":
                    return nfse_iibrasil.tsItemListaServico.Item1204;
                case "12.05":
                    return nfse_iibrasil.tsItemListaServico.Item1205;
                case "12.06":
                    return nfse_iibrasil.tsItemListaServico.Item1206;
                case "12.07":
                    return nfse_iibrasil.tsItemListaServico.Item1207;
                case "12.08":
                    return nfse_iibrasil.tsItemListaServico.Item1208;
                case "12.09":
                    return nfse_iibrasil.tsItemListaServico.Item1209;
                case "12.10":
                    return nfse_iibrasil.tsItemListaServico.Item1210;
                case "12.11":
                    return nfse_iibrasil.tsItemListaServico.Item1211;
                case "12.12":
                    return nfse_iibrasil.tsItemListaServico.Item1212;
                case "12.13":
                    return nfse_iibrasil.tsItemListaServico.Item1213;
                case "12.14":
                    return nfse_iibrasil.tsItemListaServico.Item1214;
                case "12.15":
                    return nfse_iibrasil.tsItemListaServico.Item1215;
				case "12.16":
                    return nfse_iibrasil.tsItemListaServico.Item1216;
                case "12.17":
                    return nfse_iibrasil.tsItemListaServico.Item1217;
                case "13.02":
                    return nfse_iibrasil.tsItemListaServico.Item1302;
                case "13.03":
                    return nfse_iibrasil.tsItemListaServico.Item1303;
				case "13.04":
                    return nfse_iibrasil.tsItemListaServico.Item1304;
                case "13.05":
                    return nfse_iibrasil.tsItemListaServico.Item1305;
                case "14.01":
                    return nfse_iibrasil.tsItemListaServico.Item1401;
                case "14.02":
                    return nfse_iibrasil.tsItemListaServico.Item1402;
                case "14.03":
                    return nfse_iibrasil.tsItemListaServico.Item1403;
                case "14.04":
                    return nfse_iibrasil.tsItemListaServico.Item1404;
                case "14.05":
                    return nfse_iibrasil.tsItemListaServico.Item1405;
                case "14.06":
                    return nfse_iibrasil.tsItemListaServico.Item1406;
                case "14.07":
                    return nfse_iibrasil.tsItemListaServico.Item1407;
                case "14.08":
                    return nfse_iibrasil.tsItemListaServico.Item1408;
				case "14.09":
                    return nfse_iibrasil.tsItemListaServico.Item1409;
                case "14.10":
                    return nfse_iibrasil.tsItemListaServico.Item1410;
                case "14.11":
                    return nfse_iibrasil.tsItemListaServico.Item1411;
                case "14.12":
                    return nfse_iibrasil.tsItemListaServico.Item1412;
				case "14.13":
                    return nfse_iibrasil.tsItemListaServico.Item1413;
                case "15.01":
                    return nfse_iibrasil.tsItemListaServico.Item1501;
                case "15.02":
                    return nfse_iibrasil.tsItemListaServico.Item1502;
                case "15.03":
                    return nfse_iibrasil.tsItemListaServico.Item1503;
                case "15.04":
                    return nfse_iibrasil.tsItemListaServico.Item1504;
                case "15.05":
                    return nfse_iibrasil.tsItemListaServico.Item1505;
                case "15.06":
                    return nfse_iibrasil.tsItemListaServico.Item1506;
                case "15.07":
                    return nfse_iibrasil.tsItemListaServico.Item1507;
                case "15.08":
                    return nfse_iibrasil.tsItemListaServico.Item1508;
                case "15.09":
                    return nfse_iibrasil.tsItemListaServico.Item1509;
                case "15.10":
                    return nfse_iibrasil.tsItemListaServico.Item1510;
                case "15.11":
                    return nfse_iibrasil.tsItemListaServico.Item1511;
                case "15.12":
                    return nfse_iibrasil.tsItemListaServico.Item1512;
                case "15.13":
                    return nfse_iibrasil.tsItemListaServico.Item1513;
                case "15.14":
                    return nfse_iibrasil.tsItemListaServico.Item1514;
				case "15.15":
                    return nfse_iibrasil.tsItemListaServico.Item1515;
				case "15.16":
                    return nfse_iibrasil.tsItemListaServico.Item1516;
                case "15.17":
                    return nfse_iibrasil.tsItemListaServico.Item1517;
                case "15.18":
                    return nfse_iibrasil.tsItemListaServico.Item1518;
                case "16.01":
                    return nfse_iibrasil.tsItemListaServico.Item1601;
                case "17.01":
                    return nfse_iibrasil.tsItemListaServico.Item1701;
                case "17.02":
                    return nfse_iibrasil.tsItemListaServico.Item1702;
                case "17.03":
                    return nfse_iibrasil.tsItemListaServico.Item1703;
                case "17.04":
                    return nfse_iibrasil.tsItemListaServico.Item1704;
                case "17.05":
                    return nfse_iibrasil.tsItemListaServico.Item1705;
                case "17.06":
                    return nfse_iibrasil.tsItemListaServico.Item1706;
                case "17.08":
                    return nfse_iibrasil.tsItemListaServico.Item1708;
				case "17.09":
                    return nfse_iibrasil.tsItemListaServico.Item1709;
                case "17.10":
                    return nfse_iibrasil.tsItemListaServico.Item1710;
                case "17.11":
                    return nfse_iibrasil.tsItemListaServico.Item1711;
                case "17.12":
                    return nfse_iibrasil.tsItemListaServico.Item1712;
                case "17.13":
                    return nfse_iibrasil.tsItemListaServico.Item1713;
                case "17.14":
                    return nfse_iibrasil.tsItemListaServico.Item1714;
                case "17.15":
                    return nfse_iibrasil.tsItemListaServico.Item1715;
                case "17.16":
                    return nfse_iibrasil.tsItemListaServico.Item1716;
                case "17.17":
                    return nfse_iibrasil.tsItemListaServico.Item1717;
                case "17.18":
                    return nfse_iibrasil.tsItemListaServico.Item1718;
                case "17.19":
                    return nfse_iibrasil.tsItemListaServico.Item1719;
                case "17.20":
                    return nfse_iibrasil.tsItemListaServico.Item1720;
                case "17.21":
                    return nfse_iibrasil.tsItemListaServico.Item1721;
                case "17.22":
                    return nfse_iibrasil.tsItemListaServico.Item1722;
                case "17.23":
                    return nfse_iibrasil.tsItemListaServico.Item1723;
                case "17.24":
                    return nfse_iibrasil.tsItemListaServico.Item1724;
                case "18.01":
                    return nfse_iibrasil.tsItemListaServico.Item1801;
                case "19.01":
                    return nfse_iibrasil.tsItemListaServico.Item1901;
                case "20.01":
                    return nfse_iibrasil.tsItemListaServico.Item2001;
                case "20.02":
                    return nfse_iibrasil.tsItemListaServico.Item2002;
                case "20.03":
                    return nfse_iibrasil.tsItemListaServico.Item2003;
                case "21.01":
                    return nfse_iibrasil.tsItemListaServico.Item2101;
                case "22.01":
                    return nfse_iibrasil.tsItemListaServico.Item2201;
                case "23.01":
                    return nfse_iibrasil.tsItemListaServico.Item2301;
                case "24.01":
                    return nfse_iibrasil.tsItemListaServico.Item2401;
                case "25.01":
                    return nfse_iibrasil.tsItemListaServico.Item2501;
                case "25.02":
                    return nfse_iibrasil.tsItemListaServico.Item2502;
                case "25.03":
                    return nfse_iibrasil.tsItemListaServico.Item2503;
                case "25.04":
                    return nfse_iibrasil.tsItemListaServico.Item2504;
                case "26.01":
                    return nfse_iibrasil.tsItemListaServico.Item2601;
                case "27.01":
                    return nfse_iibrasil.tsItemListaServico.Item2701;
                case "28.01":
                    return nfse_iibrasil.tsItemListaServico.Item2801;
                case "29.01":
                    return nfse_iibrasil.tsItemListaServico.Item2901;
                case "30.01":
                    return nfse_iibrasil.tsItemListaServico.Item3001;
                case "31.01":
                    return nfse_iibrasil.tsItemListaServico.Item3101;
                case "32.01":
                    return nfse_iibrasil.tsItemListaServico.Item3201;
                case "33.01":
                    return nfse_iibrasil.tsItemListaServico.Item3301;
                case "34.01":
                    return nfse_iibrasil.tsItemListaServico.Item3401;
                case "35.01":
                    return nfse_iibrasil.tsItemListaServico.Item3501;
                case "36.01":
                    return nfse_iibrasil.tsItemListaServico.Item3601;
                case "37.01":
                    return nfse_iibrasil.tsItemListaServico.Item3701;
                case "38.01":
                    return nfse_iibrasil.tsItemListaServico.Item3801;
                case "39.01":
                    return nfse_iibrasil.tsItemListaServico.Item3901;
                case "40.01":
                    return nfse_iibrasil.tsItemListaServico.Item4001;
				// Thrown while ConverteGerarNfseEnvio runs, before any request is made, and not
				// caught in BeltaroEnviarLoteRps, so it reaches that method's caller.
				default:
					throw new ArgumentException("Item da lista de serviço "+itemlista+" não consta na lista do iiBrasil");
			}
			
			
		}
		
		/// <summary>
		/// True when "E92" occurs anywhere in the response text, whether as a code or inside
		/// message text; BeltaroConsultarLoteRps then uses Situacao 2 instead of 3.
		/// </summary>
		private bool Situacao2(string resp)
		{
			return resp.Contains("E92");
		}
	}
}
