// Stand-in for fenix.OrcamentoOutraSaida and fenix.OrcamentoTransferencia, the Fenix COM library's quotations of goods that leave otherwise than sold: kept and stored as the sales quotation is, with their invoicing data.
namespace fenix
{
    /// <summary>A quotation of goods leaving for another purpose (a loan, a repair, a gift ...), with the data its invoice takes.</summary>
    public class OrcamentoOutraSaida : OrcamentoVenda
    {
        protected override int Tipo => 1;

        /// <summary>Whether the goods come back, whether the operation is taxed, the tax message's code and the deposit they go to.</summary>
        public bool lMercadoriaComRetorno { get; set; }
        public bool lOperacaoTributada { get; set; }
        public string cCodigoMensagemTributaria { get; set; }
        public string cCodigoDepositoDestino { get; set; }
    }

    /// <summary>A quotation of goods sent to another of the company's branches.</summary>
    public class OrcamentoTransferencia : OrcamentoVenda
    {
        protected override int Tipo => 2;

        /// <summary>The code of the branch the goods go to (FILIALCAD.FILIAL).</summary>
        public string cCodigoFilialDestino { get; set; }

        /// <summary>The destination branch as the program's Cliente reads it (its oid, name and CNPJ); empty while none is given.</summary>
        public string ObterFilialDestino() =>
            LerObjeto("select oid as \"Codigo\", nome as \"Nome\", nome as \"RazaoSocial\", cgc as \"CpfCnpj\" from filialcad where filial = @p0", cCodigoFilialDestino);
    }
}
