/*
 * Stock search filter by branch and product code. It has a flag to return every branch and an int
 * FilialValidaRetiradaTransferencia value.
 */
using GalraRo.Comum.Contratos;

namespace GalraRo.Financeiro.Comum.Pesquisa
{
    public class PesquisaEstoqueContract : PesquisaPadraoContract
    {
        public string CodigoFilial { get; set; }

        public string Codigo { get; set; }

        public bool RetornaTodasAsFiliais { get; set; }

        public int FilialValidaRetiradaTransferencia { get; set; }
    }
}
