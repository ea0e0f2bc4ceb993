// Stand-in for the NFS-e integrator's standard ABRASF types (nfsetipos), which the host hands to its plug-ins.
// Only the types and members that the plug-in reads or writes are here.
using System;
using System.Xml.Serialization;

namespace nfsetipos
{
	public class BeltaroEnviarLoteRpsEnvio
	{
		public EnviarLoteRpsEnvio EnviarLoteRpsEnvio;
		[XmlElement("ComplementoRps")]
		public tcComplementoRps[] ComplementoRps;
	}
	
	public class tcComplementoRps
	{
		public tcIdentificacaoRps IdentificacaoRps;
		public string Observacao;
	}
	
	public class BeltaroConsultarLoteRpsEnvio
	{
		public int Ambiente;
		public ConsultarLoteRpsEnvio ConsultarLoteRpsEnvio;
		public tcCredenciais Credenciais;
	}
	
	public class BeltaroConsultarNfseRpsEnvio
	{
		public int Ambiente;
		public ConsultarNfseRpsEnvio ConsultarNfseRpsEnvio;
		public tcCredenciais Credenciais;
	}
	
	public class BeltaroConsultarNfseEnvio
	{
	}
	
	public class BeltaroCancelarNfseEnvio
	{
	}
	
	public class tcCredenciais
	{
		public string Usuario;
		public string Senha;
	}
	
	public class EnviarLoteRpsEnvio
	{
		public tcLoteRps LoteRps;
	}
	
	public class tcLoteRps
	{
		[XmlAttribute]
		public string Id;
		public string NumeroLote;
		public tcCpfCnpj CpfCnpj;
		[XmlArrayItem("Rps")]
		public tcDeclaracaoPrestacaoServico[] ListaRps;
	}
	
	public class ConsultarLoteRpsEnvio
	{
		public tcIdentificacaoPrestador Prestador;
		public string Protocolo;
	}
	
	public class ConsultarNfseRpsEnvio
	{
		public tcIdentificacaoRps IdentificacaoRps;
		public tcIdentificacaoPrestador Prestador;
	}
	
	public class ConsultarNfseRpsResposta
	{
		[XmlElement("CompNfse", typeof(tcCompNfse))]
		[XmlElement("ListaMensagemRetorno", typeof(ListaMensagemRetorno))]
		public object Item;
	}
	
	public class ListaMensagemRetorno
	{
		[XmlElement("MensagemRetorno")]
		public tcMensagemRetorno[] MensagemRetorno;
	}
	
	public class tcMensagemRetorno
	{
		public string Codigo;
		public string Mensagem;
		public string Correcao;
	}
	
	public class tcCompNfse
	{
		public tcNfse Nfse;
	}
	
	public class tcNfse
	{
		public tcInfNfse InfNfse;
	}
	
	public class tcInfNfse
	{
		[XmlAttribute]
		public string Id;
		public string Numero;
		public string CodigoVerificacao;
		public DateTime DataEmissao;
		public string NfseSubstituida;
		public string OutrasInformacoes;
		public tcValoresNfse ValoresNfse;
		public decimal ValorCredito;
		[XmlIgnore]
		public bool ValorCreditoSpecified;
		public tcEndereco EnderecoPrestadorServico;
		public tcIdentificacaoOrgaoGerador OrgaoGerador;
		public tcDeclaracaoPrestacaoServico DeclaracaoPrestacaoServico;
	}
	
	public class tcValoresNfse
	{
		public decimal BaseCalculo;
		[XmlIgnore]
		public bool BaseCalculoSpecified;
		public decimal Aliquota;
		[XmlIgnore]
		public bool AliquotaSpecified;
		public decimal ValorIss;
		[XmlIgnore]
		public bool ValorIssSpecified;
		public decimal ValorLiquidoNfse;
	}
	
	public class tcIdentificacaoOrgaoGerador
	{
		public int CodigoMunicipio;
		public string Uf;
	}
	
	public class tcDeclaracaoPrestacaoServico
	{
		public tcInfDeclaracaoPrestacaoServico InfDeclaracaoPrestacaoServico;
	}
	
	public class tcInfDeclaracaoPrestacaoServico
	{
		public tcInfRps Rps;
		[XmlElement(DataType = "date")]
		public DateTime Competencia;
		public tcDadosServico Servico;
		public tcIdentificacaoPrestador Prestador;
		public tcDadosTomador Tomador;
		public tcDadosIntermediario Intermediario;
		public tcDadosConstrucaoCivil ConstrucaoCivil;
		public sbyte RegimeEspecialTributacao;
		[XmlIgnore]
		public bool RegimeEspecialTributacaoSpecified;
	}
	
	public class tcInfRps
	{
		public tcIdentificacaoRps IdentificacaoRps;
		[XmlElement(DataType = "date")]
		public DateTime DataEmissao;
		public sbyte Status;
		public tcIdentificacaoRps RpsSubstituido;
	}
	
	public class tcIdentificacaoRps
	{
		public string Numero;
		public string Serie;
		public sbyte Tipo;
	}
	
	public class tcDadosServico
	{
		public tcValoresDeclaracaoServico Valores;
		public sbyte IssRetido;
		public sbyte ResponsavelRetencao;
		[XmlIgnore]
		public bool ResponsavelRetencaoSpecified;
		public string ItemListaServico;
		public int CodigoCnae;
		[XmlIgnore]
		public bool CodigoCnaeSpecified;
		public string CodigoTributacaoMunicipio;
		public string Discriminacao;
		public int CodigoMunicipio;
		public string CodigoPais;
		public int MunicipioIncidencia;
		[XmlIgnore]
		public bool MunicipioIncidenciaSpecified;
		public string NumeroProcesso;
	}
	
	public class tcValoresDeclaracaoServico
	{
		public decimal ValorServicos;
		public decimal ValorDeducoes;
		[XmlIgnore]
		public bool ValorDeducoesSpecified;
		public decimal ValorPis;
		[XmlIgnore]
		public bool ValorPisSpecified;
		public decimal ValorCofins;
		[XmlIgnore]
		public bool ValorCofinsSpecified;
		public decimal ValorInss;
		[XmlIgnore]
		public bool ValorInssSpecified;
		public decimal ValorIr;
		[XmlIgnore]
		public bool ValorIrSpecified;
		public decimal ValorCsll;
		[XmlIgnore]
		public bool ValorCsllSpecified;
		public decimal OutrasRetencoes;
		[XmlIgnore]
		public bool OutrasRetencoesSpecified;
		public decimal ValorIss;
		[XmlIgnore]
		public bool ValorIssSpecified;
		public decimal Aliquota;
		[XmlIgnore]
		public bool AliquotaSpecified;
		public decimal DescontoIncondicionado;
		[XmlIgnore]
		public bool DescontoIncondicionadoSpecified;
		public decimal DescontoCondicionado;
		[XmlIgnore]
		public bool DescontoCondicionadoSpecified;
	}
	
	public class tcCpfCnpj
	{
		[XmlElement("Cnpj", typeof(string))]
		[XmlElement("Cpf", typeof(string))]
		[XmlChoiceIdentifier("ItemElementName")]
		public string Item;
		[XmlIgnore]
		public ItemChoiceType ItemElementName;
	}
	
	public enum ItemChoiceType
	{
		Cnpj,
		Cpf,
	}
	
	public class tcIdentificacaoPrestador
	{
		public tcCpfCnpj CpfCnpj;
		public string InscricaoMunicipal;
	}
	
	public class tcDadosTomador
	{
		public tcIdentificacaoTomador IdentificacaoTomador;
		public string RazaoSocial;
		public tcEndereco Endereco;
		public tcContato Contato;
	}
	
	public class tcIdentificacaoTomador
	{
		public tcCpfCnpj CpfCnpj;
		public string InscricaoMunicipal;
	}
	
	public class tcEndereco
	{
		public string Endereco;
		public string Numero;
		public string Complemento;
		public string Bairro;
		public int CodigoMunicipio;
		[XmlIgnore]
		public bool CodigoMunicipioSpecified;
		public string Uf;
		public string CodigoPais;
		[XmlIgnore]
		public bool CodigoPaisSpecified;
		public string Cep;
	}
	
	public class tcContato
	{
		public string Telefone;
		public string Email;
	}
	
	public class tcDadosIntermediario
	{
		public tcIdentificacaoIntermediario IdentificacaoIntermediario;
		public string RazaoSocial;
	}
	
	public class tcIdentificacaoIntermediario
	{
		public tcCpfCnpj CpfCnpj;
		public string InscricaoMunicipal;
	}
	
	public class tcDadosConstrucaoCivil
	{
	}
}
