// Stand-in for the Fenix COM library's refresh of a sales quotation's addresses after its customer was saved (OrcamentoVenda.oEndereco.Atualizar).
namespace fenix
{
    public partial class EnderecoOrcamentoVenda
    {
        /// <summary>
        /// Takes the customer's addresses anew (true): the quotation keeps no copy of them (ObterListaEndereco reads them
        /// from ENDERECO each time), so the saved ones are what it lists next.
        /// </summary>
        public bool Atualizar() => true;
    }
}
