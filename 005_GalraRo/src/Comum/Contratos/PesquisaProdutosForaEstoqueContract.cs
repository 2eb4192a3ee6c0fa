/*
 * Search filter adding Codigo and Descricao criteria and an Ordem text value to
 * PesquisaPadraoContract.
 */
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class PesquisaProdutosForaEstoqueContract : PesquisaPadraoContract
    {
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public string Ordem { get; set; }
    }
}
