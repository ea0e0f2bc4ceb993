// Layout of iiBrasil's NFS-e service: ABRASF 2.04 plus iiBrasil's Integridade, AtualizaTomador and TomadorExterior.
// Only the members that the plug-in uses.
using System;
using System.Xml.Serialization;

namespace nfse_iibrasil
{
	/// <summary>
	/// Request body of GerarNfse, and XmlSerializer writes Rps before Integridade because it writes
	/// fields in declaration order. The test service in this project compares Integridade with the
	/// SHA-512 of the serialized Rps element followed by the taxpayer's key. Any change to a type
	/// under Rps therefore changes the text being checked.
	/// </summary>
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	[XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	public class GerarNfseEnvio
	{
		public tcDeclaracaoPrestacaoServico Rps;
		public string Integridade;
	}
	
	/// <summary>
	/// Request body of ConsultarNfsePorRps. The test service checks Integridade over the
	/// IdentificacaoRps and Prestador elements joined in that order, which is also the order in
	/// which they are written here.
	/// </summary>
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	[XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	public class ConsultarNfseRpsEnvio
	{
		public tcIdentificacaoRps IdentificacaoRps;
		public tcIdentificacaoPessoaEmpresa Prestador;
		public string Integridade;
	}
	
	/// <summary>
	/// After deserialization Item is a tcCompNfse or a ListaMensagemRetorno, depending on which of
	/// the two elements appears, so readers must test its type. It stays null when neither element
	/// appears.
	/// </summary>
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	[XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	public class ConsultarNfseRpsResposta
	{
		[XmlElement("CompNfse", typeof(tcCompNfse))]
		[XmlElement("ListaMensagemRetorno", typeof(ListaMensagemRetorno))]
		public object Item;
	}
	
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	public class ListaMensagemRetorno
	{
		/// <summary>
		/// Each MensagemRetorno element directly under the list becomes one array entry, with no
		/// wrapper element between them.
		/// </summary>
		[XmlElement("MensagemRetorno")]
		public tcMensagemRetorno[] MensagemRetorno;
	}
	
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	public class tcMensagemRetorno
	{
		public string Codigo;
		public string Mensagem;
		/// <summary>
		/// Correcao is a reference field, so it stays null when the element is absent and is left
		/// out on writing when null.
		/// </summary>
		public string Correcao;
	}
	
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	public class tcCompNfse
	{
		public tcNfse Nfse;
	}
	
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	public class tcNfse
	{
		public tcInfNfse InfNfse;
	}
	
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	public class tcInfNfse
	{
		/// <summary>
		/// Id is written as an attribute of InfNfse, not as a child element.
		/// </summary>
		[XmlAttribute]
		public string Id;
		public string Numero;
		public string CodigoVerificacao;
		/// <summary>
		/// Without a DataType this is an xs:dateTime, so both the date and the time of day are
		/// written. Competencia and the RPS DataEmissao differ: they keep only the date.
		/// </summary>
		public DateTime DataEmissao;
		public tcDadosPrestador PrestadorServico;
		public tcIdentificacaoOrgaoGerador OrgaoGerador;
		public tcDeclaracaoPrestacaoServico DeclaracaoPrestacaoServico;
	}
	
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	public class tcDadosPrestador
	{
		public tcEndereco Endereco;
	}
	
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	public class tcIdentificacaoOrgaoGerador
	{
		public int CodigoMunicipio;
		/// <summary>
		/// Enum values are written by member name, so tsUf.SP becomes SP. Text that names no member
		/// makes deserialization throw.
		/// </summary>
		public tsUf Uf;
	}
	
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	public class tcDeclaracaoPrestacaoServico
	{
		public tcInfDeclaracaoPrestacaoServico InfDeclaracaoPrestacaoServico;
	}
	
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	public class tcInfDeclaracaoPrestacaoServico
	{
		/// <summary>
		/// Id is written as an attribute of InfDeclaracaoPrestacaoServico, not as a child element.
		/// </summary>
		[XmlAttribute]
		public string Id;
		public tcInfRps Rps;
		/// <summary>
		/// DataType date writes only year, month and day; the time part of the DateTime is dropped.
		/// </summary>
		[XmlElement(DataType = "date")]
		public DateTime Competencia;
		public tcDadosServico Servico;
		public tcIdentificacaoPessoaEmpresa Prestador;
		public tcDadosTomador TomadorServico;
		public tcDadosIntermediario Intermediario;
		public string InformacoesComplementares;
	}
	
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	public class tcInfRps
	{
		public tcIdentificacaoRps IdentificacaoRps;
		[XmlElement(DataType = "date")]
		public DateTime DataEmissao;
		/// <summary>
		/// Value-type fields such as Status and Tipo have no Specified flag, so they are always
		/// written, as 0 when unset.
		/// </summary>
		public sbyte Status;
		/// <summary>
		/// A null reference field is left out on writing, so an RPS that replaces no other simply
		/// omits RpsSubstituido.
		/// </summary>
		public tcIdentificacaoRps RpsSubstituido;
	}
	
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	public class tcIdentificacaoRps
	{
		public string Numero;
		public string Serie;
		public sbyte Tipo;
	}
	
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	public class tcDadosServico
	{
		public tcValoresDeclaracaoServico Valores;
		public sbyte IssRetido;
		public sbyte ResponsavelRetencao;
		/// <summary>
		/// XmlSerializer writes ResponsavelRetencao only when this flag is true, and sets the flag
		/// to true when it reads the element. XmlIgnore keeps the flag itself out of the XML. Every
		/// other field ending in Specified below works the same way for the field just above it.
		/// </summary>
		[XmlIgnore]
		public bool ResponsavelRetencaoSpecified;
		/// <summary>
		/// Written as the XmlEnum text of its member, so Item0107 goes out as 01.07. There is no
		/// Specified flag, so an unset field holds Item0101 and is written as 01.01.
		/// </summary>
		public tsItemListaServico ItemListaServico;
		public int CodigoCnae;
		[XmlIgnore]
		public bool CodigoCnaeSpecified;
		public string CodigoTributacaoMunicipio;
		public string Discriminacao;
		/// <summary>
		/// CodigoMunicipio is always written, and an unset value goes out as 0.
		/// </summary>
		public int CodigoMunicipio;
		public int MunicipioIncidencia;
		[XmlIgnore]
		public bool MunicipioIncidenciaSpecified;
	}
	
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	public class tcValoresDeclaracaoServico
	{
		/// <summary>
		/// ValorServicos is always written, while each other value goes out only when its Specified
		/// flag is set. For example, ValorPis = 1.50 with ValorPisSpecified false produces no
		/// ValorPis element.
		/// </summary>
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
	
	/// <summary>
	/// Shared shape of the Prestador, IdentificacaoTomador and IdentificacaoIntermediario elements;
	/// a null CpfCnpj or InscricaoMunicipal is omitted.
	/// </summary>
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	public class tcIdentificacaoPessoaEmpresa
	{
		public tcCpfCnpj CpfCnpj;
		public string InscricaoMunicipal;
	}
	
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	public class tcCpfCnpj
	{
		/// <summary>
		/// The single string goes out under the element name chosen by ItemElementName: Cnpj writes
		/// a Cnpj element and Cpf writes a Cpf element. An unset chooser is Cnpj, its first member.
		/// On reading, the chooser is set from the element that was found.
		/// </summary>
		[XmlElement("Cnpj", typeof(string))]
		[XmlElement("Cpf", typeof(string))]
		[XmlChoiceIdentifier("ItemElementName")]
		public string Item;
		[XmlIgnore]
		public ItemChoiceType ItemElementName;
	}
	
	/// <summary>
	/// Only chooses element names for tcCpfCnpj.Item; IncludeInSchema false keeps it out of any
	/// generated schema.
	/// </summary>
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd", IncludeInSchema = false)]
	public enum ItemChoiceType
	{
		Cnpj,
		Cpf,
	}
	
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	public class tcDadosTomador
	{
		public tcIdentificacaoPessoaEmpresa IdentificacaoTomador;
		public string RazaoSocial;
		/// <summary>
		/// The only allowed element is Endereco, so Item must be null or a tcEndereco. Any other
		/// object makes serialization throw.
		/// </summary>
		[XmlElement("Endereco", typeof(tcEndereco))]
		public object Item;
		public tcContato Contato;
		/// <summary>
		/// AtualizaTomador and TomadorExterior are written after Contato, in declaration order, and
		/// as 0 when unset.
		/// </summary>
		public sbyte AtualizaTomador;
		public sbyte TomadorExterior;
	}
	
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	public class tcEndereco
	{
		public string Endereco;
		public string Numero;
		public string Complemento;
		public string Bairro;
		/// <summary>
		/// CodigoMunicipio and Uf are always written. When unset they go out as 0 and AC, AC being
		/// the first tsUf member.
		/// </summary>
		public int CodigoMunicipio;
		public tsUf Uf;
		public string Cep;
	}
	
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	public class tcContato
	{
		/// <summary>
		/// ItemsElementName[i] names the element for Items[i], so the two arrays must line up index
		/// by index. For example, Items {t, e} with {Telefone, Email} writes a Telefone element and
		/// then an Email element.
		/// </summary>
		[XmlElement("Telefone", typeof(string))]
		[XmlElement("Email", typeof(string))]
		[XmlChoiceIdentifier("ItemsElementName")]
		public string[] Items;
		[XmlIgnore]
		public ItemsChoiceType[] ItemsElementName;
	}
	
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd", IncludeInSchema = false)]
	public enum ItemsChoiceType
	{
		Telefone,
		Email,
	}
	
	[XmlType(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
	public class tcDadosIntermediario
	{
		public tcIdentificacaoPessoaEmpresa IdentificacaoIntermediario;
		public string RazaoSocial;
	}
	
	/// <summary>
	/// There are no XmlEnum names, so each member's own name is its XML text.
	/// </summary>
	public enum tsUf
	{
		AC, AL, AM, AP, BA, CE, DF, ES, GO, MA, MG, MS, MT, PA, PB, PE, PI, PR, RJ, RN, RO, RR, RS, SC, SE, SP, TO,
	}
	
	/// <summary>
	/// Codes are written and read through the XmlEnum text. Codes with no member, such as 03.01,
	/// 07.14, 07.15, 13.01 and 17.07, cannot be represented, and reading one throws.
	/// </summary>
	public enum tsItemListaServico
	{
		[XmlEnum("01.01")] Item0101,
		[XmlEnum("01.02")] Item0102,
		[XmlEnum("01.03")] Item0103,
		[XmlEnum("01.04")] Item0104,
		[XmlEnum("01.05")] Item0105,
		[XmlEnum("01.06")] Item0106,
		[XmlEnum("01.07")] Item0107,
		[XmlEnum("01.08")] Item0108,
		[XmlEnum("02.01")] Item0201,
		[XmlEnum("03.02")] Item0302,
		[XmlEnum("03.03")] Item0303,
		[XmlEnum("03.04")] Item0304,
		[XmlEnum("03.05")] Item0305,
		[XmlEnum("04.01")] Item0401,
		[XmlEnum("04.02")] Item0402,
		[XmlEnum("04.03")] Item0403,
		[XmlEnum("04.04")] Item0404,
		[XmlEnum("04.05")] Item0405,
		[XmlEnum("04.06")] Item0406,
		[XmlEnum("04.07")] Item0407,
		[XmlEnum("04.08")] Item0408,
		[XmlEnum("04.09")] Item0409,
		[XmlEnum("04.10")] Item0410,
		[XmlEnum("04.11")] Item0411,
		[XmlEnum("04.12")] Item0412,
		[XmlEnum("04.13")] Item0413,
		[XmlEnum("04.14")] Item0414,
		[XmlEnum("04.15")] Item0415,
		[XmlEnum("04.16")] Item0416,
		[XmlEnum("04.17")] Item0417,
		[XmlEnum("04.18")] Item0418,
		[XmlEnum("04.19")] Item0419,
		[XmlEnum("04.20")] Item0420,
		[XmlEnum("04.21")] Item0421,
		[XmlEnum("04.22")] Item0422,
		[XmlEnum("04.23")] Item0423,
		[XmlEnum("05.01")] Item0501,
		[XmlEnum("05.02")] Item0502,
		[XmlEnum("05.03")] Item0503,
		[XmlEnum("05.04")] Item0504,
		[XmlEnum("05.05")] Item0505,
		[XmlEnum("05.06")] Item0506,
		[XmlEnum("05.07")] Item0507,
		[XmlEnum("05.08")] Item0508,
		[XmlEnum("05.09")] Item0509,
		[XmlEnum("06.01")] Item0601,
		[XmlEnum("06.02")] Item0602,
		[XmlEnum("06.03")] Item0603,
		[XmlEnum("06.04")] Item0604,
		[XmlEnum("06.05")] Item0605,
		[XmlEnum("07.01")] Item0701,
		[XmlEnum("07.02")] Item0702,
		[XmlEnum("07.03")] Item0703,
		[XmlEnum("07.04")] Item0704,
		[XmlEnum("07.05")] Item0705,
		[XmlEnum("07.06")] Item0706,
		[XmlEnum("07.07")] Item0707,
		[XmlEnum("07.08")] Item0708,
		[XmlEnum("07.09")] Item0709,
		[XmlEnum("07.10")] Item0710,
		[XmlEnum("07.11")] Item0711,
		[XmlEnum("07.12")] Item0712,
		[XmlEnum("07.13")] Item0713,
		[XmlEnum("07.16")] Item0716,
		[XmlEnum("07.17")] Item0717,
		[XmlEnum("07.18")] Item0718,
		[XmlEnum("07.19")] Item0719,
		[XmlEnum("07.20")] Item0720,
		[XmlEnum("07.21")] Item0721,
		[XmlEnum("07.22")] Item0722,
		[XmlEnum("08.01")] Item0801,
		[XmlEnum("08.02")] Item0802,
		[XmlEnum("09.01")] Item0901,
		[XmlEnum("09.02")] Item0902,
		[XmlEnum("09.03")] Item0903,
		[XmlEnum("10.01")] Item1001,
		[XmlEnum("10.02")] Item1002,
		[XmlEnum("10.03")] Item1003,
		[XmlEnum("10.04")] Item1004,
		[XmlEnum("10.05")] Item1005,
		[XmlEnum("10.06")] Item1006,
		[XmlEnum("10.07")] Item1007,
		[XmlEnum("10.08")] Item1008,
		[XmlEnum("10.09")] Item1009,
		[XmlEnum("10.10")] Item1010,
		[XmlEnum("11.01")] Item1101,
		[XmlEnum("11.02")] Item1102,
		[XmlEnum("11.03")] Item1103,
		[XmlEnum("11.04")] Item1104,
		[XmlEnum("12.01")] Item1201,
		[XmlEnum("12.02")] Item1202,
		[XmlEnum("12.03")] Item1203,
		[XmlEnum("12.04")] Item1204,
		[XmlEnum("12.05")] Item1205,
		[XmlEnum("12.06")] Item1206,
		[XmlEnum("12.07")] Item1207,
		[XmlEnum("12.08")] Item1208,
		[XmlEnum("12.09")] Item1209,
		[XmlEnum("12.10")] Item1210,
		[XmlEnum("12.11")] Item1211,
		[XmlEnum("12.12")] Item1212,
		[XmlEnum("12.13")] Item1213,
		[XmlEnum("12.14")] Item1214,
		[XmlEnum("12.15")] Item1215,
		[XmlEnum("12.16")] Item1216,
		[XmlEnum("12.17")] Item1217,
		[XmlEnum("13.02")] Item1302,
		[XmlEnum("13.03")] Item1303,
		[XmlEnum("13.04")] Item1304,
		[XmlEnum("13.05")] Item1305,
		[XmlEnum("14.01")] Item1401,
		[XmlEnum("14.02")] Item1402,
		[XmlEnum("14.03")] Item1403,
		[XmlEnum("14.04")] Item1404,
		[XmlEnum("14.05")] Item1405,
		[XmlEnum("14.06")] Item1406,
		[XmlEnum("14.07")] Item1407,
		[XmlEnum("14.08")] Item1408,
		[XmlEnum("14.09")] Item1409,
		[XmlEnum("14.10")] Item1410,
		[XmlEnum("14.11")] Item1411,
		[XmlEnum("14.12")] Item1412,
		[XmlEnum("14.13")] Item1413,
		[XmlEnum("15.01")] Item1501,
		[XmlEnum("15.02")] Item1502,
		[XmlEnum("15.03")] Item1503,
		[XmlEnum("15.04")] Item1504,
		[XmlEnum("15.05")] Item1505,
		[XmlEnum("15.06")] Item1506,
		[XmlEnum("15.07")] Item1507,
		[XmlEnum("15.08")] Item1508,
		[XmlEnum("15.09")] Item1509,
		[XmlEnum("15.10")] Item1510,
		[XmlEnum("15.11")] Item1511,
		[XmlEnum("15.12")] Item1512,
		[XmlEnum("15.13")] Item1513,
		[XmlEnum("15.14")] Item1514,
		[XmlEnum("15.15")] Item1515,
		[XmlEnum("15.16")] Item1516,
		[XmlEnum("15.17")] Item1517,
		[XmlEnum("15.18")] Item1518,
		[XmlEnum("16.01")] Item1601,
		[XmlEnum("17.01")] Item1701,
		[XmlEnum("17.02")] Item1702,
		[XmlEnum("17.03")] Item1703,
		[XmlEnum("17.04")] Item1704,
		[XmlEnum("17.05")] Item1705,
		[XmlEnum("17.06")] Item1706,
		[XmlEnum("17.08")] Item1708,
		[XmlEnum("17.09")] Item1709,
		[XmlEnum("17.10")] Item1710,
		[XmlEnum("17.11")] Item1711,
		[XmlEnum("17.12")] Item1712,
		[XmlEnum("17.13")] Item1713,
		[XmlEnum("17.14")] Item1714,
		[XmlEnum("17.15")] Item1715,
		[XmlEnum("17.16")] Item1716,
		[XmlEnum("17.17")] Item1717,
		[XmlEnum("17.18")] Item1718,
		[XmlEnum("17.19")] Item1719,
		[XmlEnum("17.20")] Item1720,
		[XmlEnum("17.21")] Item1721,
		[XmlEnum("17.22")] Item1722,
		[XmlEnum("17.23")] Item1723,
		[XmlEnum("17.24")] Item1724,
		[XmlEnum("18.01")] Item1801,
		[XmlEnum("19.01")] Item1901,
		[XmlEnum("20.01")] Item2001,
		[XmlEnum("20.02")] Item2002,
		[XmlEnum("20.03")] Item2003,
		[XmlEnum("21.01")] Item2101,
		[XmlEnum("22.01")] Item2201,
		[XmlEnum("23.01")] Item2301,
		[XmlEnum("24.01")] Item2401,
		[XmlEnum("25.01")] Item2501,
		[XmlEnum("25.02")] Item2502,
		[XmlEnum("25.03")] Item2503,
		[XmlEnum("25.04")] Item2504,
		[XmlEnum("26.01")] Item2601,
		[XmlEnum("27.01")] Item2701,
		[XmlEnum("28.01")] Item2801,
		[XmlEnum("29.01")] Item2901,
		[XmlEnum("30.01")] Item3001,
		[XmlEnum("31.01")] Item3101,
		[XmlEnum("32.01")] Item3201,
		[XmlEnum("33.01")] Item3301,
		[XmlEnum("34.01")] Item3401,
		[XmlEnum("35.01")] Item3501,
		[XmlEnum("36.01")] Item3601,
		[XmlEnum("37.01")] Item3701,
		[XmlEnum("38.01")] Item3801,
		[XmlEnum("39.01")] Item3901,
		[XmlEnum("40.01")] Item4001,
	}
}
