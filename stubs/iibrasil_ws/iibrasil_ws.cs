// Replaces iiBrasil's NFS-e web service for trying and testing the plug-in: a SOAP server on HttpListener that answers
// GerarNfse and ConsultarNfsePorRps, checks each request's Integridade with the taxpayer's key from configurador.ini
// (CNPJ=chave a line) and keeps the notes it issues in memory while it runs. Its Integridade refusals leave out the optional
// parts, as a service may: Correcao on GerarNfse, the RPS's NumeroRps and SerieRps on ConsultarNfsePorRps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

namespace iibrasil_ws
{
	public class Servico
	{
		const string NAMESPACE = "http://www.abrasf.org.br/nfse.xsd";
		
		readonly Dictionary<string, string> chaves = new Dictionary<string, string>();
		readonly Dictionary<string, string[]> notas = new Dictionary<string, string[]>();
		readonly Dictionary<string, int> ultimaNfse = new Dictionary<string, int>();
		readonly HttpListener listener = new HttpListener();
		
		static void Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("uso: iibrasil_ws.exe <prefixo> [configurador.ini]");
				return;
			}
			new Servico(args[0], args.Length > 1 ? args[1] : "configurador.ini");
			Console.WriteLine("iibrasil_ws ouvindo em " + args[0]);
			Thread.Sleep(Timeout.Infinite);
		}
		
		public Servico(string prefixo, string configurador)
		{
			foreach (string linha in File.ReadAllLines(configurador))
			{
				string[] partes = linha.Split(new char[] { '=' }, 2);
				if (partes.Length == 2) chaves[partes[0].Trim()] = partes[1].Trim();
			}
			listener.Prefixes.Add(prefixo);
			listener.Start();
			new Thread(() => { while (true) Atende(listener.GetContext()); }) { IsBackground = true }.Start();
		}
		
		void Atende(HttpListenerContext contexto)
		{
			XmlDocument soap = new XmlDocument();
			soap.Load(contexto.Request.InputStream);
			XmlNode operacao = soap.GetElementsByTagName("Body", "*")[0].FirstChild;
			XmlDocument dados = new XmlDocument();
			dados.LoadXml(operacao["dados", NAMESPACE].InnerText);
			
			string resposta = operacao.LocalName == "GerarNfse" ? GerarNfse(dados) : ConsultarNfsePorRps(dados);
			
			byte[] corpo = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
				"<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
				"<" + operacao.LocalName + "Response xmlns=\"" + NAMESPACE + "\"><outputXML>" + SecurityElement.Escape(resposta) + "</outputXML></" + operacao.LocalName + "Response>" +
				"</soap:Body></soap:Envelope>");
			contexto.Response.ContentType = "text/xml; charset=utf-8";
			contexto.Response.OutputStream.Write(corpo, 0, corpo.Length);
			contexto.Response.Close();
		}
		
		string GerarNfse(XmlDocument dados)
		{
			string cnpj = Texto(dados, "CpfCnpj");
			string numero = Texto(dados, "Numero");
			string serie = Texto(dados, "Serie");
			string rps = Parte(dados, "Rps");
			
			string chaveRps = cnpj + "." + numero + "." + serie;
			string conteudo;
			if (!IntegridadeConfere(dados, cnpj, rps))
			{
				conteudo = MensagemRetorno("E160", "Integridade inválida", null);
			}
			else if (notas.ContainsKey(chaveRps))
			{
				conteudo = MensagemRetorno("E10", "RPS " + numero + " série " + serie + " já informado", "Envie um RPS de outro número");
			}
			else
			{
				int numeroNfse;
				ultimaNfse.TryGetValue(cnpj, out numeroNfse);
				ultimaNfse[cnpj] = ++numeroNfse;
				string codigoVerificacao = Sha512(cnpj + numeroNfse + rps).Substring(0, 9).ToUpper();
				notas[chaveRps] = new string[] { numeroNfse.ToString(), codigoVerificacao, numero, serie };
				conteudo = InformacoesNfse(notas[chaveRps]);
			}
			return "<GerarNfseResposta xmlns=\"" + NAMESPACE + "\">" + conteudo + "</GerarNfseResposta>";
		}
		
		string ConsultarNfsePorRps(XmlDocument dados)
		{
			string cnpj = Texto(dados, "CpfCnpj");
			string numero = Texto(dados, "Numero");
			string serie = Texto(dados, "Serie");
			string[] nota;
			
			string erro = null;
			if (!IntegridadeConfere(dados, cnpj, Parte(dados, "IdentificacaoRps") + Parte(dados, "Prestador")))
			{
				erro = "<Codigo>E160</Codigo><Mensagem>Integridade inválida</Mensagem>";
			}
			else if (!notas.TryGetValue(cnpj + "." + numero + "." + serie, out nota))
			{
				erro = Rps(numero, serie) + "<Codigo>L18</Codigo><Mensagem>RPS " + numero + " série " + serie + " não encontrado</Mensagem>";
			}
			else
			{
				return "<ConsultarNfseRpsResposta xmlns=\"" + NAMESPACE + "\">" + InformacoesNfse(nota) + "</ConsultarNfseRpsResposta>";
			}
			return "<ConsultarNfseRpsResposta xmlns=\"" + NAMESPACE + "\"><ListaMensagemRetornoLote><MensagemRetornoLote>" + erro +
				"</MensagemRetornoLote></ListaMensagemRetornoLote></ConsultarNfseRpsResposta>";
		}
		
		bool IntegridadeConfere(XmlDocument dados, string cnpj, string partes)
		{
			string chave;
			return chaves.TryGetValue(cnpj, out chave) && Sha512(partes + chave) == Texto(dados, "Integridade");
		}
		
		// O elemento como o plug-in o assina: sem o namespace, sem caracteres fora do ASCII visível e sem espaços
		static string Parte(XmlDocument dados, string nome)
		{
			string parte = "<" + nome + ">" + dados.GetElementsByTagName(nome, NAMESPACE)[0].InnerXml + "</" + nome + ">";
			parte = parte.Replace("xmlns=\"" + NAMESPACE + "\"", "");
			parte = Regex.Replace(parte, @"[^\x20-\x7E]+", string.Empty);
			return Regex.Replace(parte, @"[ ]+", string.Empty);
		}
		
		static string Texto(XmlDocument dados, string nome)
		{
			return dados.GetElementsByTagName(nome, NAMESPACE)[0].InnerText;
		}
		
		static string Sha512(string texto)
		{
			using (System.Security.Cryptography.SHA512 sha = System.Security.Cryptography.SHA512.Create())
			{
				return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(texto))).Replace("-", string.Empty).ToLower();
			}
		}
		
		static string InformacoesNfse(string[] nota)
		{
			return "<InformacoesNfse><NumeroNfse>" + nota[0] + "</NumeroNfse><CodigoVerificacao>" + nota[1] + "</CodigoVerificacao>" +
				Rps(nota[2], nota[3]) + "</InformacoesNfse>";
		}
		
		static string Rps(string numero, string serie)
		{
			return "<NumeroRps>" + SecurityElement.Escape(numero) + "</NumeroRps><SerieRps>" + SecurityElement.Escape(serie) + "</SerieRps>";
		}
		
		static string MensagemRetorno(string codigo, string mensagem, string correcao)
		{
			return "<ListaMensagemRetorno><MensagemRetorno><Codigo>" + codigo + "</Codigo><Mensagem>" + SecurityElement.Escape(mensagem) +
				"</Mensagem>" + (correcao == null ? "" : "<Correcao>" + correcao + "</Correcao>") + "</MensagemRetorno></ListaMensagemRetorno>";
		}
	}
}
