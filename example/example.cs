// Does the integrator's part for trying the plug-in: loads it as an IPluginSolucao, reads a request
// of the operation (its nfsetipos type, as XmlSerializer writes it), calls it and prints the answer.
using System;
using System.IO;
using System.Xml.Serialization;

namespace example
{
	class Program
	{
		/// <summary>
		/// Runs the one plug-in operation named by args[0] and prints its answer. Exit code 0 means
		/// success and 1 means an unknown or missing operation. Exit code 2 means the plug-in or
		/// the request reading threw, and the message goes to standard error. Every call passes a
		/// null certificate.
		/// </summary>
		static int Main(string[] args)
		{
			nfsecomum.IPluginSolucao plugin = new plugins.plugin_iibrasil();
			string resposta = "";
			// The third argument is optional; an empty string is passed when it is absent.
			string url = args.Length > 2 ? args[2] : "";
			try
			{
				switch (args.Length > 0 ? args[0] : "")
				{
					case "Versao":
						plugin.Versao(ref resposta);
						break;
					case "RetornaURLs":
						string homologacao = "";
						plugin.RetornaURLs(ref resposta, ref homologacao);
						// The production URL comes back in resposta, and the homologation URL is
						// printed on the next line.
						resposta += Environment.NewLine + homologacao;
						break;
					case "EnviarLoteRps":
						plugin.BeltaroEnviarLoteRps(Le<nfsetipos.BeltaroEnviarLoteRpsEnvio>(args), url, null, ref resposta);
						break;
					case "EnviarLoteRpsSincrono":
						// Asks for a single attempt (tentativas 1) with intervalo 0.
						plugin.BeltaroEnviarLoteRpsSincrono(Le<nfsetipos.BeltaroEnviarLoteRpsEnvio>(args), url, null, 1, 0, ref resposta);
						break;
					case "ConsultarLoteRps":
						plugin.BeltaroConsultarLoteRps(Le<nfsetipos.BeltaroConsultarLoteRpsEnvio>(args), url, null, ref resposta);
						break;
					case "ConsultarNfseRps":
						plugin.BeltaroConsultarNfseRps(Le<nfsetipos.BeltaroConsultarNfseRpsEnvio>(args), url, null, ref resposta);
						break;
					case "ConsultarNfse":
						plugin.BeltaroConsultarNfse(Le<nfsetipos.BeltaroConsultarNfseEnvio>(args), url, null, ref resposta);
						break;
					case "CancelarNfse":
						plugin.BeltaroCancelarNfse(Le<nfsetipos.BeltaroCancelarNfseEnvio>(args), url, null, ref resposta);
						break;
					default:
						Console.Error.WriteLine("uso: example.exe <operacao> [request.xml] [url]");
						return 1;
				}
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex.Message);
				return 2;
			}
			Console.WriteLine(resposta);
			return 0;
		}
		
		/// <summary>
		/// Without a second argument it returns a fresh T with every field at its default, so the
		/// operation runs on an empty request. Otherwise it deserializes the file named by args[1],
		/// whose root element must match what XmlSerializer expects for T. A malformed file throws
		/// InvalidOperationException, which Main reports with exit code 2.
		/// </summary>
		static T Le<T>(string[] args) where T : new()
		{
			if (args.Length < 2) return new T();
			using (Stream arquivo = File.OpenRead(args[1]))
			{
				return (T)new XmlSerializer(typeof(T)).Deserialize(arquivo);
			}
		}
	}
}
