/*
 * Calls plugin_iibrasil through IPluginSolucao without starting any service. It checks the version
 * string, the production and homologation URLs, and that three operations only write a
 * not-implemented message into the ref string.
 */
using nfsecomum;
using Xunit;

namespace tests
{
	public class PluginTests
	{
		readonly IPluginSolucao plugin = new plugins.plugin_iibrasil();
		
		[Fact]
		public void VersaoRespondeAVersaoDoPlugin()
		{
			string versao = "";
			plugin.Versao(ref versao);
			Assert.Equal("5", versao);
		}
		
		[Fact]
		public void RetornaURLsDeProducaoEHomologacao()
		{
			string producao = "", homologacao = "";
			plugin.RetornaURLs(ref producao, ref homologacao);
			Assert.StartsWith("https://", producao);
			Assert.Contains("homologacao", homologacao);
		}
		
		[Fact]
		public void EnviarLoteRpsSincronoNaoImplementado()
		{
			string resposta = "";
			// Empty URL and null arguments are enough here, because the operation answers with its
			// message without using them.
			plugin.BeltaroEnviarLoteRpsSincrono(new nfsetipos.BeltaroEnviarLoteRpsEnvio(), "", null, 1, 0, ref resposta);
			Assert.Contains("EnviarLoteRpsSincrono não implementada", resposta);
		}
		
		[Fact]
		public void ConsultarNfseNaoImplementado()
		{
			string resposta = "";
			plugin.BeltaroConsultarNfse(new nfsetipos.BeltaroConsultarNfseEnvio(), "", null, ref resposta);
			// BeltaroConsultarNfse answers with a message naming ConsultarNfseFaixa, not
			// ConsultarNfse.
			Assert.Contains("ConsultarNfseFaixa não implementada", resposta);
		}
		
		[Fact]
		public void CancelarNfseNaoImplementado()
		{
			string resposta = "";
			plugin.BeltaroCancelarNfse(new nfsetipos.BeltaroCancelarNfseEnvio(), "", null, ref resposta);
			Assert.Contains("CancelarNfse não implementada", resposta);
		}
	}
}
