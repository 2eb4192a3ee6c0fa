// Stand-in for the Fenix COM library's delivery of a sales quotation (OrcamentoVenda.oEndereco, .oTransportadora, .oTransportadoraRedespacho, .oFrete, its dates).
using System;

namespace fenix
{
    /// <summary>The quotation's delivery address and route; none until one is chosen.</summary>
    public partial class EnderecoOrcamentoVenda : ClasseNegocio
    {
        public EnderecoOrcamentoVenda(OrcamentoVenda orcamento)
        {
        }

        /// <summary>The delivery address's code (ENDERECO.OID); 0 while none is chosen.</summary>
        public int Codigo { get; private set; }
        public string CodigoRoteiroEntrega { get; private set; }

        public string ObterRoteiroEntrega() => CodigoRoteiroEntrega;
    }

    /// <summary>The quotation's carrier; none until one is defined.</summary>
    public partial class TransportadoraOrcamentoVenda : ClasseNegocio
    {
        public TransportadoraOrcamentoVenda(OrcamentoVenda orcamento)
        {
        }

        public string Codigo { get; private set; }
        public string Nome { get; private set; }
        public string TipoTransportadora { get; private set; }

        public string ObterCodigo() => Codigo;

        public string ObterNome() => Nome;

        public string ObterTipoTransportadora() => TipoTransportadora;
    }

    /// <summary>The carrier that takes the goods on from the first one; none until one is defined.</summary>
    public partial class TransportadoraRedespachoOrcamentoVenda : TransportadoraOrcamentoVenda
    {
        public TransportadoraRedespachoOrcamentoVenda(OrcamentoVenda orcamento) : base(orcamento)
        {
        }
    }

    /// <summary>The quotation's freight: its kind, class and cost, none until a carrier is defined.</summary>
    public partial class FreteOrcamentoVenda : ClasseNegocio
    {
        private readonly OrcamentoVenda _orcamento;

        public FreteOrcamentoVenda(OrcamentoVenda orcamento) => _orcamento = orcamento;

        public string Tipo { get; private set; }
        public string Classificacao { get; private set; }
        public double ValorCusto { get; private set; }

        public string ObterTipo() => Tipo;

        public string ObterClassificacao() => Classificacao;

        public double ObterValorCusto() => ValorCusto;

        /// <summary>The freight's cost may be edited once the quotation has a carrier.</summary>
        public bool HabilitarEdicaoCustoFrete() => _orcamento.oTransportadora.Codigo != null;

        /// <summary>A carrier without the freight's cost leaves it pending.</summary>
        public bool ObterCustoFretePendente() => _orcamento.oTransportadora.Codigo != null && ValorCusto == 0;
    }

    /// <summary>The quotation's delivery dates, shift, later delivery and express dispatch, as the quotation's members keep them.</summary>
    public class DatasEntregaOrcamentoVenda : ClasseNegocio
    {
        public DatasEntregaOrcamentoVenda(OrcamentoVenda orcamento)
        {
        }

        internal DateTime? Previsao { get; set; }
        internal DateTime? Marcada { get; set; }
        internal string Turno { get; set; }
        internal int EntregaPosterior { get; set; }
        internal int ExpedicaoExpressa { get; set; }
        internal int ControleExpedicaoExpressa { get; set; }
    }
}
