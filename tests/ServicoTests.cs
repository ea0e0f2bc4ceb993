/*
 * Runs the plug-in against a local replacement of the service, set up once by ServicoIiBrasil in a
 * temporary working directory. The tests send lots, query notes and lots, and check the refusals
 * from the service and from the plug-in's own checks made before sending. All tests share the
 * fixture's service, its lotes folder and the log, so each test uses its own RPS numbers. The
 * assembly attribute turns off parallel runs, since the fixture changes the process-wide current
 * directory.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml.Serialization;
using nfsecomum;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
	// Starts the replacement of iiBrasil's service and gives the plug-in a working directory with its configurador.ini,
	// where the key of 99888777000166 differs from the service's.
	public class ServicoIiBrasil : IDisposable
	{
		public readonly string Url;
		/// <summary>
		/// Field initializers run before the constructor body, so this records the directory from
		/// before the change to the temporary folder.
		/// </summary>
		readonly string anterior = Directory.GetCurrentDirectory();
		
		public ServicoIiBrasil()
		{
			// A random folder name keeps one run's ini files and lotes apart from any other run's.
			string pasta = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(pasta);
			Directory.SetCurrentDirectory(pasta);
			File.WriteAllText("configurador.ini", "11222333000181=chave-integridade-exemplo\n99888777000166=chave-errada\n");
			// The service reads this file and the plug-in reads configurador.ini. Their mismatch
			// for 99888777000166 is what produces the E160 "Integridade inválida" refusals.
			File.WriteAllText("servico.ini", "11222333000181=chave-integridade-exemplo\n99888777000166=chave-certa\n");
			// Port 0 lets the system pick a free loopback port. The listener is stopped again at
			// once, so the service can bind that port.
			TcpListener livre = new TcpListener(IPAddress.Loopback, 0);
			livre.Start();
			Url = "http://localhost:" + ((IPEndPoint)livre.LocalEndpoint).Port + "/";
			livre.Stop();
			new iibrasil_ws.Servico(Url, "servico.ini");
		}
		
		public void Dispose()
		{
			// Puts back the directory captured in anterior, so that later test classes do not run
			// inside the temporary folder.
			Directory.SetCurrentDirectory(anterior);
		}
	}
	
	/// <summary>
	/// IClassFixture creates one ServicoIiBrasil for all tests in this class. Lots and notes sent
	/// by one test stay visible to the others.
	/// </summary>
	public class ServicoTests : IClassFixture<ServicoIiBrasil>
	{
		readonly IPluginSolucao plugin = new plugins.plugin_iibrasil();
		readonly string url;
		
		public ServicoTests(ServicoIiBrasil servico)
		{
			url = servico.Url;
		}
		
		/// <summary>
		/// Uses the test binaries' BaseDirectory because the fixture has moved the current
		/// directory to the temporary folder, where the template XML files do not exist.
		/// </summary>
		static T Le<T>(string arquivo)
		{
			using (Stream entrada = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, arquivo)))
			{
				return (T)new XmlSerializer(typeof(T)).Deserialize(entrada);
			}
		}
		
		/// <summary>
		/// Sets the same CNPJ on the RPS Prestador and on the lot, then lets altera change the
		/// first RPS before sending. The service's answer comes back as the resposta string.
		/// </summary>
		string EnviarLoteRps(string numero, string cnpj = "11222333000181", Action<nfsetipos.tcInfDeclaracaoPrestacaoServico> altera = null)
		{
			nfsetipos.BeltaroEnviarLoteRpsEnvio envio = Le<nfsetipos.BeltaroEnviarLoteRpsEnvio>("EnviarLoteRps.xml");
			nfsetipos.tcInfDeclaracaoPrestacaoServico rps = envio.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico;
			rps.Rps.IdentificacaoRps.Numero = numero;
			rps.Prestador.CpfCnpj.Item = envio.EnviarLoteRpsEnvio.LoteRps.CpfCnpj.Item = cnpj;
			if (altera != null) altera(rps);
			string resposta = "";
			plugin.BeltaroEnviarLoteRps(envio, url, null, ref resposta);
			return resposta;
		}
		
		string ConsultarNfseRps(string numero, string cnpj = "11222333000181")
		{
			nfsetipos.BeltaroConsultarNfseRpsEnvio envio = Le<nfsetipos.BeltaroConsultarNfseRpsEnvio>("ConsultarNfseRps.xml");
			envio.ConsultarNfseRpsEnvio.IdentificacaoRps.Numero = numero;
			envio.ConsultarNfseRpsEnvio.Prestador.CpfCnpj.Item = cnpj;
			string resposta = "";
			plugin.BeltaroConsultarNfseRps(envio, url, null, ref resposta);
			return resposta;
		}
		
		string ConsultarLoteRps(string protocolo)
		{
			nfsetipos.BeltaroConsultarLoteRpsEnvio envio = Le<nfsetipos.BeltaroConsultarLoteRpsEnvio>("ConsultarLoteRps.xml");
			envio.ConsultarLoteRpsEnvio.Protocolo = protocolo;
			string resposta = "";
			plugin.BeltaroConsultarLoteRps(envio, url, null, ref resposta);
			return resposta;
		}
		
		[Fact]
		public void EnviarLoteRpsEmiteANotaEGuardaOLote()
		{
			string resposta = EnviarLoteRps("10");
			// The protocol is the RPS number and series "A" joined by a dot. The lot is kept under
			// lotes in the current directory, named CNPJ.number.series.
			Assert.Contains("<Protocolo>10.A</Protocolo>", resposta);
			Assert.True(File.Exists(Path.Combine("lotes", "11222333000181.10.A")));
		}
		
		[Fact]
		public void ConsultarNfseRpsDevolveANotaEmitida()
		{
			EnviarLoteRps("20");
			string resposta = ConsultarNfseRps("20");
			// The verification code must be exactly nine uppercase hexadecimal characters.
			Assert.Matches("<CompNfse><Nfse><InfNfse><Numero>[0-9]+</Numero><CodigoVerificacao>[0-9A-F]{9}</CodigoVerificacao>", resposta);
			Assert.Contains("<Numero>20</Numero><Serie>A</Serie>", resposta);
		}
		
		[Fact]
		public void ConsultarLoteRpsDevolveSituacao4ComADataDoLote()
		{
			EnviarLoteRps("30");
			string resposta = ConsultarLoteRps("30.A");
			// The first line of the stored lot file is the date that ConsultarLoteRps must return
			// as DataEmissao.
			string data = File.ReadAllLines(Path.Combine("lotes", "11222333000181.30.A"))[0];
			Assert.Contains("<Situacao>4</Situacao><ListaNfse><CompNfse>", resposta);
			Assert.Contains("<DataEmissao>" + data + "</DataEmissao>", resposta);
		}
		
		[Fact]
		public void RecusasDoServicoVoltamComoListaMensagemRetorno()
		{
			EnviarLoteRps("40");
			// The first send of RPS 40 succeeds, so the second send of the same number is refused
			// with E10.
			Assert.Contains("<ListaMensagemRetorno><MensagemRetorno><Codigo>E10</Codigo>", EnviarLoteRps("40"));
			Assert.Contains("<ListaMensagemRetorno><MensagemRetorno><Codigo>E160</Codigo><Mensagem>Integridade inválida</Mensagem></MensagemRetorno>", EnviarLoteRps("41", "99888777000166"));
			// The integrity check also applies to queries, not only to sends.
			Assert.Contains("<ListaMensagemRetorno><MensagemRetorno><Codigo>E160</Codigo><Mensagem>Integridade inválida</Mensagem>", ConsultarNfseRps("41", "99888777000166"));
		}
		
		[Fact]
		public void RpsNuncaEnviadoVoltaComOCodigoDoServico()
		{
			// RPS 50 is never sent. ConsultarNfseRps answers with L18, and ConsultarLoteRps gives
			// Situacao 3 with the same code.
			Assert.Contains("<ListaMensagemRetorno><MensagemRetorno><Codigo>L18</Codigo>", ConsultarNfseRps("50"));
			Assert.Contains("<Situacao>3</Situacao><ListaMensagemRetorno><MensagemRetorno><Codigo>L18</Codigo>", ConsultarLoteRps("50.A"));
		}
		
		/// <summary>
		/// Returns the text from the last "xml convertido" entry onward, so only the latest send is
		/// inspected. This depends on tests not running in parallel.
		/// </summary>
		static string UltimoXmlConvertido()
		{
			string log = File.ReadAllText(Log.ARQUIVO);
			return log.Substring(log.LastIndexOf("xml convertido"));
		}
		
		[Fact]
		public void ResponsavelRetencaoDoIntegradorSegueNoEnvio()
		{
			// A ResponsavelRetencao set by the integrator, here 2, must reach the converted XML
			// unchanged.
			EnviarLoteRps("70", altera: rps => { rps.Servico.ResponsavelRetencao = 2; rps.Servico.ResponsavelRetencaoSpecified = true; });
			Assert.Contains("<ResponsavelRetencao>2</ResponsavelRetencao>", UltimoXmlConvertido());
			// With ResponsavelRetencao left unset, the converted XML carries 1.
			EnviarLoteRps("71");
			Assert.Contains("<ResponsavelRetencao>1</ResponsavelRetencao>", UltimoXmlConvertido());
		}
		
		[Fact]
		public void TomadorSemContatoEnviadoSemContato()
		{
			Assert.Contains("<Protocolo>80.A</Protocolo>", EnviarLoteRps("80", altera: rps => rps.Tomador.Contato = null));
			Assert.DoesNotContain("<Contato>", UltimoXmlConvertido());
		}
		
		[Fact]
		public void ItemForaDaListaDoIiBrasilRecusadoAntesDoEnvio()
		{
			// The plug-in throws ArgumentException naming the item before anything is sent. The
			// L18 answer for RPS 90 shows that nothing reached the service.
			Exception erro = Assert.Throws<ArgumentException>(() => EnviarLoteRps("90", altera: rps => rps.Servico.ItemListaServico = "01.09"));
			Assert.Contains("01.09", erro.Message);
			Assert.Contains("<Codigo>L18</Codigo>", ConsultarNfseRps("90"));
		}
		
		[Fact]
		public void DiscriminacaoVaziaRecusadaPeloSchemaAntesDoEnvio()
		{
			// Assert.Throws requires the exact Exception type, so the schema check must throw a
			// plain Exception that names Discriminacao. The L18 answer shows that RPS 60 was never
			// sent.
			Exception erro = Assert.Throws<Exception>(() => EnviarLoteRps("60", altera: rps => rps.Servico.Discriminacao = ""));
			Assert.Contains("Discriminacao", erro.Message);
			Assert.Contains("<Codigo>L18</Codigo>", ConsultarNfseRps("60"));
		}
	}
}
