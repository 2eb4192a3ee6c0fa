/*
 * Defines the shared invoice shapes for transfer: the header, its items with their lots, the
 * returned-note reference, and electronic-invoice and XML records. Inbound and outbound contracts
 * elsewhere derive from NotaFiscalContract and ItemNotaFiscalContract. Two description properties
 * are computed on each read from enum values through EnumHelper, so they have no setters and
 * cannot be assigned.
 */
using GalraRo.Core;
using GalraRo.Core.Enums;
using GalraRo.Core.Reflection;
using System;
using System.Collections.Generic;

namespace GalraRo.Fiscal.Contratos.NotaFiscal
{
    /// <summary>
    /// Base item shape, reused by the inbound and outbound item contracts.
    /// </summary>
    public class ItemNotaFiscalContract : ContractBase
    {
        public string Codigo { get; set; }

        /// <summary>
        /// Filled from the Produto.CodigoFabricante path of the source, not a direct member.
        /// </summary>
        [Map("Produto.CodigoFabricante")]
        public string CodigoFabricante { get; set; }
        public string CodigoProduto { get; set; }
        public double DescontoUnitario { get; set; }
        public string Descricao { get; set; }
        public string DescricaoProduto { get; set; }
        public double Preco { get; set; }
        public double PrecoTotal { get; set; }
        public double Quantidade { get; set; }
        /// <summary>
        /// Kept next to Quantidade so the remaining quantity can be derived by subtraction.
        /// </summary>
        public double QuantidadeDevolvida { get; set; }
        public string UnidadeMedida { get; set; }
        /// <summary>
        /// Unlike most properties here, this holds plain lot objects that do not derive from
        /// ContractBase.
        /// </summary>
        public List<LoteItemContract> Lotes { get; set; }
    }

    /// <summary>
    /// One lot line of an item. Tonality and gauge each carry both a numeric code and a
    /// description, and the quantity is a decimal in the first unit.
    /// </summary>
    public class LoteItemContract
    {
        public int Id { get; set; }
        public string Lote { get; set; }
        public string LoteInterno { get; set; }
        public int CodigoTonalidade { get; set; }
        public string DescricaoTonalidade { get; set; }
        public int CodigoBitola { get; set; }
        public string DescricaoBitola { get; set; }
        public string CodigoDeposito { get; set; }
        public decimal QuantidadePrimeiraUnidade { get; set; }
    }

    /// <summary>
    /// Identifies a returned invoice by branch, number and series. The branch code and description
    /// come through the Filial mapping paths.
    /// </summary>
    public class NotaDevolvidaContract : ContractBase
    {
        [Map("Filial.Codigo")]
        public string CodigoFilial { get; set; }

        [Map("Filial.Descricao")]
        public string DescricaoFilial { get; set; }
        public string Numero { get; set; }
        public string Serie { get; set; }
    }

    /// <summary>
    /// Common invoice header. Tipo and SituacaoNFe are enums, and the matching Descricao properties
    /// turn them into display text.
    /// </summary>
    public class NotaFiscalContract : ContractBase
    {
        public string ChaveNFe { get; set; }
        public int Codigo { get; set; }
        public string CpfCnpj { get; set; }
        public bool Confirmada { get; set; }
        public DateTime? DataCancelamento { get; set; }
        public DateTime? DataEmissao { get; set; }

        [Map("Filial.Descricao")]
        public string DescricaoFilial { get; set; }
        /// <summary>
        /// Recomputed on every read: passes the enum type and the member name from ToString to
        /// EnumHelper.GetItemDescription. An undefined value gives a numeric string as the name.
        /// </summary>
        public string DescricaoSituacaoNFe => EnumHelper.GetItemDescription(typeof(SituacaoNFe), this.SituacaoNFe.ToString());
        /// <summary>
        /// Same lookup as above, for TipoNotaFiscal through the Tipo value.
        /// </summary>
        public string DescricaoTipo => EnumHelper.GetItemDescription(typeof(TipoNotaFiscal), Tipo.ToString());

        [Map("TipoOperacao.Descricao")]
        public string DescricaoTpo { get; set; }
        public string NomeFornecedor { get; set; }
        public string NomeCliente { get; set; }
        public string Numero { get; set; }
        public string Observacao { get; set; }
        public string ObservacaoNFEntrada { get; set; }
        public string Serie { get; set; }
        public SituacaoNFe SituacaoNFe { get; set; }
        public TipoNotaFiscal Tipo { get; set; }
        public double ValorDesconto { get; set; }
        public double ValorFrete { get; set; }
        public double ValorSeguro { get; set; }
        public double ValorTotal { get; set; }
    }

    /// <summary>
    /// Electronic invoice data. EmitirGnre is an int flag, not a bool.
    /// </summary>
    public class NotaFiscalEletronicaContract : ContractBase
    {
        public int Codigo { get; set; }
        public string Modelo { get; set; }
        public int EmitirGnre { get; set; }
        public string ReciboGnre { get; set; }
    }

    /// <summary>
    /// Stores an invoice XML document with its access key, file name and content. Every number and
    /// the date are nullable, so partial records can be passed.
    /// </summary>
    public class NotaFiscalEletronicaXMLContract : ContractBase
    {
        public int? Codigo { get; set; }
        public int? TipoOperacao { get; set; }
        public string ChaveSefaz { get; set; }
        public DateTime? Data { get; set; }
        public string NomeArquivo { get; set; }
        public string ConteudoXML { get; set; }
        public int? TipoXml { get; set; }
    }
}
