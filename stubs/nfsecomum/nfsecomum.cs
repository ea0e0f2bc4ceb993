// Stand-in for the NFS-e integrator's common library (nfsecomum): the host that loads the plug-ins is not part of this project.
// Only what the plug-in calls is here.
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace nfsecomum
{
	public interface IPluginSolucao
	{
		void Versao(ref string versao);
		void RetornaURLs(ref string producao, ref string homologacao);
		void BeltaroEnviarLoteRps(nfsetipos.BeltaroEnviarLoteRpsEnvio envio, string url, X509Certificate2 certificado, ref string resposta);
		void BeltaroEnviarLoteRpsSincrono(nfsetipos.BeltaroEnviarLoteRpsEnvio envio, string url, X509Certificate2 certificado, int tentativas, int intervalo, ref string resposta);
		void BeltaroConsultarLoteRps(nfsetipos.BeltaroConsultarLoteRpsEnvio envio, string url, X509Certificate2 certificado, ref string resposta);
		void BeltaroConsultarNfseRps(nfsetipos.BeltaroConsultarNfseRpsEnvio envio, string url, X509Certificate2 certificado, ref string resposta);
		void BeltaroConsultarNfse(nfsetipos.BeltaroConsultarNfseEnvio envio, string url, X509Certificate2 certificado, ref string resposta);
		void BeltaroCancelarNfse(nfsetipos.BeltaroCancelarNfseEnvio envio, string url, X509Certificate2 certificado, ref string resposta);
	}
	
	public static class Log
	{
		public const string ARQUIVO = "integrador.log";
		
		public static void WriteLine(string linha)
		{
			File.AppendAllText(ARQUIVO, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + linha + Environment.NewLine);
		}
	}
	
	public static class Rotinas
	{
		public static string OperacaoNaoImplementada(string operacao)
		{
			return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
				"<ListaMensagemRetorno xmlns=\"http://www.abrasf.org.br/nfse.xsd\">" +
				"<MensagemRetorno>" +
				"<Codigo>E998</Codigo>" +
				"<Mensagem>Operação " + operacao + " não implementada pelo provedor</Mensagem>" +
				"<Correcao>Utilize outra operação ou consulte o portal da prefeitura</Correcao>" +
				"</MensagemRetorno>" +
				"</ListaMensagemRetorno>";
		}
	}
	
	public static class ValidadorXml
	{
		public static void ValidaXML(string ns, string arquivoXsd, System.Xml.XmlDocument xml)
		{
			string erros = "";
			xml.Schemas.Add(ns, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, arquivoXsd));
			xml.Validate((sender, e) => erros += e.Message + Environment.NewLine);
			if (erros != "")
			{
				throw new Exception("XML inválido pelo schema " + arquivoXsd + ": " + erros);
			}
		}
	}
}

namespace nfsecomum.Funcoes
{
	public static class FunGenericas
	{
		public const string CONFIGURADOR = "configurador.ini";
		
		public static string BuscaChaveConfigurador(string cnpj)
		{
			if (!File.Exists(CONFIGURADOR)) return "";
			foreach (string linha in File.ReadAllLines(CONFIGURADOR))
			{
				string[] partes = linha.Split(new char[] { '=' }, 2);
				if (partes.Length == 2 && partes[0].Trim() == cnpj) return partes[1].Trim();
			}
			return "";
		}
	}
}
