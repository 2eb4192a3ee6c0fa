// Stand-in for the Fenix COM library's delivery of a sales quotation (OrcamentoVenda.oEndereco, .oTransportadora, .oTransportadoraRedespacho and the carriers they list, .oFrete, its dates).
using System;
using System.Collections.Generic;
using System.Linq;

namespace fenix
{
    /// <summary>The quotation's delivery, billing and invoicing addresses and its route; none until one is chosen.</summary>
    public partial class EnderecoOrcamentoVenda : ClasseNegocio
    {
        public EnderecoOrcamentoVenda(OrcamentoVenda orcamento)
        {
        }

        /// <summary>The delivery address's code (ENDERECO.OID); 0 while none is chosen. Likewise the billing and invoicing ones.</summary>
        public int Codigo { get; private set; }
        public int Cobranca { get; private set; }
        public int Faturamento { get; private set; }
        public string CodigoRoteiroEntrega { get; private set; }

        /// <summary>The route the quotation takes while none is chosen (TABROTECAD.CODROTE).</summary>
        public string cRoteiroDefault { get; set; }

        public string ObterRoteiroEntrega() => CodigoRoteiroEntrega ?? cRoteiroDefault;

        public object DefinirEnderecoEntrega(int codigo) => Codigo = codigo;
        public object DefinirEnderecoCobranca(int codigo) => Cobranca = codigo;
        public object DefinirEnderecoFaturamento(int codigo) => Faturamento = codigo;
        public int ObterEnderecoEntrega() => Codigo;
        public int ObterEnderecoCobranca() => Cobranca;
        public int ObterEnderecoFaturamento() => Faturamento;

        /// <summary>Takes the delivery route of that code (true); one TABROTECAD does not hold is refused in Log.</summary>
        public bool DefinirRoteiroEntrega(string codigo, bool importacaoMarketPlace)
        {
            if (BancoFenix.Valor(StringConexao, "select codrote from tabrotecad where codrote = @p0", codigo) == null)
            {
                Log = $"Roteiro de entrega {codigo} não cadastrado.";
                return false;
            }
            CodigoRoteiroEntrega = codigo;
            return true;
        }

        /// <summary>The delivery routes (TABROTECAD) as the program's RoteiroEntrega reads them; empty when there are none.</summary>
        public string ObterListaRoteiroEntrega() => Listar("select codrote as codigo, descrot as roteiro from tabrotecad", null, "codigo");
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

        /// <summary>Takes the carrier of that code (TABTRANFAT) (true); none clears it, an unknown one is refused in Log.</summary>
        public bool DefinirValor(string codigo)
        {
            var transportadora = string.IsNullOrEmpty(codigo) ? null
                : BancoFenix.Ler(StringConexao, "select codtran, nome, tipotransportadora from tabtranfat where codtran = @p0", codigo).FirstOrDefault();
            if (transportadora == null && !string.IsNullOrEmpty(codigo))
            {
                Log = $"Transportadora {codigo} não cadastrada.";
                return false;
            }
            Codigo = (string)transportadora?["codtran"];
            Nome = (string)transportadora?["nome"];
            TipoTransportadora = transportadora?["tipotransportadora"]?.ToString();
            return true;
        }

        public string ObterCodigo() => Codigo;

        public string ObterNome() => Nome;

        public string ObterTipoTransportadora() => TipoTransportadora;

        /// <summary>The carriers the quotation may take (TABTRANFAT), by name, as the program's Transportadora reads them (BuscarLista).</summary>
        protected override string ConsultaLista =>
            "select codtran as codigo, nome, placa as \"Placa\", tipotransportadora as \"TipoTransportadora\", cgccpf as \"CpfCnpj\" from tabtranfat";

        protected override string OrdemLista => "q.nome, q.codigo";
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
        public double ValorCusto { get; internal set; }

        /// <summary>The freight's value, which the quotation's total takes.</summary>
        internal double Valor { get; private set; }

        public bool DefinirValor(double valor)
        {
            Valor = valor;
            return true;
        }

        /// <summary>The freight value and ticket given to each load (keyed as ObterListaFretePorCarga names the loads).</summary>
        internal Dictionary<string, double> Valores { get; } = new Dictionary<string, double>();
        internal Dictionary<string, string> Tickets { get; } = new Dictionary<string, string>();

        /// <summary>The freight's kind (who pays it: "0" the sender, "1" the receiver ...).</summary>
        public object DefinirTipo(string tipo) => Tipo = tipo;

        public object DefinirValorCarga(string carga, double valor) => Valores[carga ?? ""] = valor;

        public object DefinirTicketCarga(string carga, string ticket) => Tickets[carga ?? ""] = ticket;

        public double ObterValorCarga(string carga) => Valores.TryGetValue(carga ?? "", out var valor) ? valor : 0;

        public string ObterTicketCarga(string carga) => Tickets.TryGetValue(carga ?? "", out var ticket) ? ticket : null;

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
