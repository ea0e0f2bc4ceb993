/*
 * Turns fixed XML responses into the plug-in's common response types and checks the resulting
 * fields. Each fragment is wrapped in a ConsultarNfseRpsResposta root in the ABRASF namespace,
 * read with XmlSerializer into the nfse_iibrasil type, and handed to
 * plugin_iibrasil.ConverteConsultarNfseRpsResposta. The three tests cover a complete note, a
 * tomador without an address, and a list of return messages.
 */
using System.IO;
using System.Xml.Serialization;
using Xunit;

namespace tests
{
	public class ConversaoTests
	{
		/// <summary>
		/// The namespace on the wrapper root is required: without it, XmlSerializer would not match
		/// the elements to the nfse_iibrasil type.
		/// </summary>
		static nfsetipos.ConsultarNfseRpsResposta Converte(string conteudo)
		{
			XmlSerializer ser = new XmlSerializer(typeof(nfse_iibrasil.ConsultarNfseRpsResposta));
			nfse_iibrasil.ConsultarNfseRpsResposta resposta = (nfse_iibrasil.ConsultarNfseRpsResposta)ser.Deserialize(new StringReader(
				"<ConsultarNfseRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\">" + conteudo + "</ConsultarNfseRpsResposta>"));
			return new plugins.plugin_iibrasil().ConverteConsultarNfseRpsResposta(resposta);
		}
		
		/// <summary>
		/// Builds one fixed note and puts the caller's fragment inside TomadorServico, right after
		/// IdentificacaoTomador. The result's Item is cast to tcCompNfse, so this helper only fits
		/// responses that carry CompNfse.
		/// </summary>
		static nfsetipos.tcInfNfse ConverteCompNfse(string tomador)
		{
			return ((nfsetipos.tcCompNfse)Converte("<CompNfse><Nfse><InfNfse>" +
				"<Numero>7</Numero><CodigoVerificacao>ABC123</CodigoVerificacao><DataEmissao>2026-12-13T10:00:00</DataEmissao>" +
				"<PrestadorServico><Endereco><CodigoMunicipio>3526902</CodigoMunicipio><Uf>SP</Uf><Cep>13480000</Cep></Endereco></PrestadorServico>" +
				"<DeclaracaoPrestacaoServico><InfDeclaracaoPrestacaoServico>" +
				"<Rps><IdentificacaoRps><Numero>1</Numero><Serie>A</Serie><Tipo>1</Tipo></IdentificacaoRps><DataEmissao>2026-12-13</DataEmissao><Status>1</Status></Rps>" +
				"<Competencia>2026-12-13</Competencia>" +
				"<Servico><Valores><ValorServicos>1000</ValorServicos><ValorPis>6.50</ValorPis><ValorCofins>30</ValorCofins></Valores>" +
				"<IssRetido>2</IssRetido><ItemListaServico>01.07</ItemListaServico><Discriminacao>Suporte</Discriminacao><CodigoMunicipio>3526902</CodigoMunicipio></Servico>" +
				"<Prestador><CpfCnpj><Cnpj>11222333000181</Cnpj></CpfCnpj></Prestador>" +
				"<TomadorServico><IdentificacaoTomador><CpfCnpj><Cnpj>44555666000172</Cnpj></CpfCnpj></IdentificacaoTomador>" + tomador + "</TomadorServico>" +
				"</InfDeclaracaoPrestacaoServico></DeclaracaoPrestacaoServico></InfNfse></Nfse></CompNfse>").Item).Nfse.InfNfse;
		}
		
		[Fact]
		public void ConverteACompNfse()
		{
			nfsetipos.tcInfNfse nfse = ConverteCompNfse(
				"<Endereco><Endereco>Rua Barão de Campinas</Endereco><CodigoMunicipio>3526902</CodigoMunicipio><Uf>SP</Uf><Cep>13480000</Cep></Endereco>");
			
			Assert.Equal("7", nfse.Numero);
			Assert.Equal("ABC123", nfse.CodigoVerificacao);
			// CpfCnpj is a choice element, so Item holds the bare Cnpj string.
			Assert.Equal("11222333000181", nfse.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Prestador.CpfCnpj.Item);
			// In the fragment this data sits in TomadorServico, but the converted type exposes it
			// as Tomador.
			nfsetipos.tcDadosTomador tomador = nfse.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Tomador;
			Assert.Equal("44555666000172", tomador.IdentificacaoTomador.CpfCnpj.Item);
			Assert.Equal("Rua Barão de Campinas", tomador.Endereco.Endereco);
			Assert.Equal("SP", tomador.Endereco.Uf);
			// The fragment gives no ValorLiquidoNfse. The asserted 963.50 matches ValorServicos
			// minus ValorPis minus ValorCofins: 1000 − 6.50 − 30.
			Assert.Equal(963.50m, nfse.ValoresNfse.ValorLiquidoNfse);
			Assert.Equal("01.07", nfse.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Servico.ItemListaServico);
		}
		
		[Fact]
		public void ConverteUmTomadorSemEndereco()
		{
			nfsetipos.tcDadosTomador tomador = ConverteCompNfse("<RazaoSocial>Cliente Exemplo Ltda</RazaoSocial>").DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Tomador;
			
			Assert.Equal("44555666000172", tomador.IdentificacaoTomador.CpfCnpj.Item);
			// This fragment has no Endereco element, so the converted tomador must keep Endereco
			// null instead of holding an empty address.
			Assert.Null(tomador.Endereco);
		}
		
		[Fact]
		public void ConverteAListaMensagemRetorno()
		{
			// When the service refuses, the response Item is a ListaMensagemRetorno in place of
			// CompNfse, and the conversion must keep Codigo, Mensagem and Correcao.
			nfsetipos.ListaMensagemRetorno lista = (nfsetipos.ListaMensagemRetorno)Converte("<ListaMensagemRetorno>" +
				"<MensagemRetorno><Codigo>L18</Codigo><Mensagem>RPS não encontrado</Mensagem><Correcao>Confira o RPS</Correcao></MensagemRetorno>" +
				"</ListaMensagemRetorno>").Item;
			
			Assert.Equal("L18", lista.MensagemRetorno[0].Codigo);
			Assert.Equal("RPS não encontrado", lista.MensagemRetorno[0].Mensagem);
			Assert.Equal("Confira o RPS", lista.MensagemRetorno[0].Correcao);
		}
	}
}
