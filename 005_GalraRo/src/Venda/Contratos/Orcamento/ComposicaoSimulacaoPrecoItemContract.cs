/*
 * One composition entry of a price simulation item, carrying position, ids, name, a decimal value
 * and an Excluido flag; SimulacaoPrecoItemContract holds a list of these.
 */
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class ComposicaoSimulacaoPrecoItemContract : ContractBase
    {
        public int Index { get; set; }
        public int IdItemCliSimulacaoPreco { get; set; }
        public int Oid { get; set; }
        public int OidTipoPesquisa { get; set; }
        public int OidCalculo { get; set; }
        public string Nome { get; set; }
        public decimal Valor { get; set; }
        public bool Excluido { get; set; }
    }
}
