/*
 * Search criteria for open quotes, adding a code, branch code, date range and a Revenda flag to
 * the inherited PesquisaPadraoContract fields.
 */
using System;
using GalraRo.Comum.Contratos;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class PesquisaOrcamentoAbertoContract : PesquisaPadraoContract
    {
        public int Codigo { get; set; }
        public string CodigoFilial { get; set; }
        public DateTime DataFinal { get; set; }
        public DateTime DataInicial { get; set; }
        public bool Revenda { get; set; }
    }
}
