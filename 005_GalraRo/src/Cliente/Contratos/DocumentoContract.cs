/*
 * One open financial document of a client: amounts as doubles, issue and due dates as strings,
 * plus collection, protest, holder and salesperson details. Instances are listed by
 * PesquisarDocumentosAbertoContract.
 */
namespace GalraRo.Cliente.Contratos
{
    using Core;

    public class DocumentoContract : ContractBase
    {
        #region Properties

        public double Atraso { get; set; }
        public string CartorioProtesto { get; set; }
        public string CodigoCliente { get; set; }
        public double Creditos { get; set; }
        /// <summary>
        /// DataEmissao and Vencimento are strings, so no date parsing or validation happens in this
        /// type.
        /// </summary>
        public string DataEmissao { get; set; }
        public double Desconto { get; set; }
        public string Descricao { get; set; }
        public double Encargos { get; set; }
        public string Historico { get; set; }
        public string LocalPortador { get; set; }
        public string Numero { get; set; }
        public string NumeroOrcamento { get; set; }
        public string SituacaoCobranca { get; set; }
        public int TipoDocumento { get; set; }
        public double Valor { get; set; }
        public double ValorTotal { get; set; }
        public string Vencimento { get; set; }
        public string Vendedor { get; set; }

        #endregion Properties
    }
}
