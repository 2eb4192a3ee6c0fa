// Stand-in for the Fenix COM library's payment of a sales quotation (OrcamentoVenda.oParcelamento): form, document type, installments, plan.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace fenix
{
    /// <summary>How the quotation is paid: a payment form and document type with the installments handed in, or a payment plan.</summary>
    public partial class ParcelamentoOrcamentoVenda : ClasseNegocio
    {
        private readonly OrcamentoVenda _orcamento;
        private FormaPagamentoOrcamentoVenda _forma;
        private TipoDocumentoOrcamentoVenda _tipoDocumento;
        private ParcelasOrcamentoVenda _parcelas;
        private ControlePlanoPagamentoOrcamentoVenda _controlePlano;

        public ParcelamentoOrcamentoVenda(OrcamentoVenda orcamento) => _orcamento = orcamento;

        public bool lUsarPlanoDePagamento { get; set; }
        public bool lRecalcularVencimentoNoFaturamento { get; set; }

        public FormaPagamentoOrcamentoVenda oFormaDePagamento => _forma ?? (_forma = _orcamento.Ligar(new FormaPagamentoOrcamentoVenda()));
        public TipoDocumentoOrcamentoVenda oTipoDeDocumento => _tipoDocumento ?? (_tipoDocumento = _orcamento.Ligar(new TipoDocumentoOrcamentoVenda()));
        public ParcelasOrcamentoVenda oParcelas => _parcelas ?? (_parcelas = _orcamento.Ligar(new ParcelasOrcamentoVenda()));
        public ControlePlanoPagamentoOrcamentoVenda oControlePlanodePagamento =>
            _controlePlano ?? (_controlePlano = _orcamento.Ligar(new ControlePlanoPagamentoOrcamentoVenda(_orcamento)));

        public bool ObterRecalcularVencimentoNoFaturamento() => lRecalcularVencimentoNoFaturamento;

        /// <summary>A new installment of the quotation, kept as handed in.</summary>
        public ParcelaOrcamentoVenda InserirParcela(DateTime? vencimento, double valor, int idTipoDocumento, string tipo, int quantidadeParcelasCartao, double valorParcelasCartao)
        {
            var parcela = _orcamento.Ligar(new ParcelaOrcamentoVenda
            {
                dDataVencimento = vencimento,
                nValorParcela = valor,
                nOIDTipoDocumento = idTipoDocumento,
                cTipoParcela = tipo,
                nQtdeParcelasCartao = quantidadeParcelasCartao,
                nValorParcelasCartao = valorParcelasCartao
            });
            oParcelas.Parcelas.Add(parcela);
            return parcela;
        }

        /// <summary>The installment of that code, or null.</summary>
        public ParcelaOrcamentoVenda ObterPorId(int codigo) => oParcelas.Parcelas.FirstOrDefault(p => p.IdObjeto == codigo);

        /// <summary>The payment plan chosen for the quotation, as the program's Parcelamento reads it.</summary>
        public string Ler()
        {
            var plano = oControlePlanodePagamento.oPlanoDePagamento;
            return OrcamentoVenda.Json(new
            {
                CodigoPlanoPagamento = lUsarPlanoDePagamento ? plano.Codigo : 0,
                DescricaoPlanoPagamento = lUsarPlanoDePagamento ? plano.Nome : null,
                ComEntrada = oControlePlanodePagamento.lTemEntrada,
                ValorEntrada = oControlePlanodePagamento.nValorParcelaEntrada
            });
        }
    }

    /// <summary>The quotation's payment form, one of those of the component's payment form class (FORMADEPAGAR_R).</summary>
    public partial class FormaPagamentoOrcamentoVenda : FormaDePagamento
    {
        public int Codigo { get; private set; }
        public string Nome { get; private set; }

        /// <summary>Takes the payment form of that code (true); an unknown one is refused in Log.</summary>
        public bool DefinirValor(int codigo)
        {
            var forma = BancoFenix.Ler(StringConexao, "select oid, nome from formadepagar_r where oid = @p0", codigo).FirstOrDefault();
            if (forma == null)
            {
                Log = $"Forma de pagamento {codigo} não cadastrada.";
                return false;
            }
            Codigo = Convert.ToInt32(forma["oid"]);
            Nome = (string)forma["nome"];
            return true;
        }

        public bool LimparPropriedades()
        {
            Codigo = 0;
            Nome = null;
            return true;
        }

        /// <summary>The quotation's payment form as the program's FormaPagamento reads it; empty while it has none.</summary>
        public string Ler() => Codigo == 0 ? "" : OrcamentoVenda.Json(new[] { new { oid = Codigo, nome = Nome } });
    }

    /// <summary>The quotation's document type (TIPODEDOCUMENTO, named in CATEGORIA_R).</summary>
    public partial class TipoDocumentoOrcamentoVenda : ClasseNegocio
    {
        public int Codigo { get; private set; }
        public string Nome { get; private set; }

        /// <summary>Takes the document type of that code (true); an unknown one is refused in Log.</summary>
        public bool DefinirValor(int codigo)
        {
            var tipo = BancoFenix.Ler(StringConexao,
                "select c.oid, c.nome from tipodedocumento t join categoria_r c on c.oid = t.oid where t.oid = @p0", codigo).FirstOrDefault();
            if (tipo == null)
            {
                Log = $"Tipo de documento {codigo} não cadastrado.";
                return false;
            }
            Codigo = Convert.ToInt32(tipo["oid"]);
            Nome = (string)tipo["nome"];
            return true;
        }

        public bool LimparPropriedades()
        {
            Codigo = 0;
            Nome = null;
            return true;
        }

        /// <summary>The quotation's document type as the program's TipoDocumento reads it; empty while it has none.</summary>
        public string Ler() => Codigo == 0 ? "" : OrcamentoVenda.Json(new[] { new { oid = Codigo, documen = Nome } });
    }

    /// <summary>The installments handed in for the quotation.</summary>
    public partial class ParcelasOrcamentoVenda : ClasseNegocio
    {
        internal List<ParcelaOrcamentoVenda> Parcelas { get; } = new List<ParcelaOrcamentoVenda>();

        /// <summary>The installments as the program's Parcela reads them; empty while there are none.</summary>
        public new string BuscarLista() => Parcelas.Count == 0 ? "" : OrcamentoVenda.Json(Parcelas.Select((p, i) => p.Dados(i + 1)));
    }

    /// <summary>One installment of the quotation.</summary>
    public partial class ParcelaOrcamentoVenda : ClasseNegocio
    {
        public int IdObjeto { get; } = OrcamentoVenda.NovoIdObjeto();
        public DateTime? dDataVencimento { get; set; }
        public double nValorParcela { get; set; }
        public int nOIDTipoDocumento { get; set; }
        public string cTipoParcela { get; set; }
        public string cNumeroDocumento { get; set; }
        public bool? lRecebimentoNaEntrega { get; set; }
        public string cCodigoCMC7 { get; set; }
        public string cNumeroBanco { get; set; }
        public string cNumeroAgencia { get; set; }
        public string cNumeroConta { get; set; }
        public int nContaPortadora { get; set; }
        public int nQtdeParcelasCartao { get; set; }
        public double nValorParcelasCartao { get; set; }

        internal object Dados(int indice) => new
        {
            Codigo = IdObjeto,
            Index = indice,
            Vencimento = dDataVencimento,
            Valor = nValorParcela,
            IdTipoDocumento = nOIDTipoDocumento,
            Tipo = int.TryParse(cTipoParcela, NumberStyles.Integer, CultureInfo.InvariantCulture, out var tipo) ? tipo : 0,
            NumeroDocumento = cNumeroDocumento,
            RecebimentoNaEntrega = lRecebimentoNaEntrega ?? false,
            CodigoCMC7 = cCodigoCMC7,
            NumeroBanco = cNumeroBanco,
            NumeroAgencia = cNumeroAgencia,
            NumeroConta = cNumeroConta,
            ContaPortadora = nContaPortadora == 0 ? (int?)null : nContaPortadora,
            QuantidadeParcelasCartao = nQtdeParcelasCartao,
            ValorParcelasCartao = nValorParcelasCartao
        };
    }

    /// <summary>The payment plan of the quotation: the plan chosen and its down payment.</summary>
    public partial class ControlePlanoPagamentoOrcamentoVenda : ClasseNegocio
    {
        private readonly OrcamentoVenda _orcamento;
        private PlanoPagamentoOrcamentoVenda _plano;
        private ParcelaPlanoOrcamentoVenda _parcelaPlano;

        public ControlePlanoPagamentoOrcamentoVenda(OrcamentoVenda orcamento) => _orcamento = orcamento;

        public bool lTemEntrada { get; set; }
        public double nValorParcelaEntrada { get; set; }

        public PlanoPagamentoOrcamentoVenda oPlanoDePagamento => _plano ?? (_plano = _orcamento.Ligar(new PlanoPagamentoOrcamentoVenda()));
        public ParcelaPlanoOrcamentoVenda oParcelaPlano => _parcelaPlano ?? (_parcelaPlano = _orcamento.Ligar(new ParcelaPlanoOrcamentoVenda()));
    }

    /// <summary>The payment plans (PLANODEPAGAMENTO, named in ITEM) and the one chosen.</summary>
    public partial class PlanoPagamentoOrcamentoVenda : ClasseNegocio
    {
        public int Codigo { get; private set; }
        public string Nome { get; private set; }

        /// <summary>Takes the plan of that code (true); an unknown one is refused in Log.</summary>
        public bool DefinirValor(int codigo)
        {
            var plano = BancoFenix.Ler(StringConexao, "select oid, nome from (" + ConsultaLista + ") q where oid = @p0", codigo).FirstOrDefault();
            if (plano == null)
            {
                Log = $"Plano de pagamento {codigo} não cadastrado.";
                return false;
            }
            Codigo = Convert.ToInt32(plano["oid"]);
            Nome = (string)plano["nome"];
            return true;
        }

        protected override string ConsultaLista => "select p.oid, i.nome from planodepagamento p join item i on i.oid = p.oid";
    }

    /// <summary>The installment options of the payment plans (PARCELAPLANO), filtered by plan.</summary>
    public partial class ParcelaPlanoOrcamentoVenda : ClasseNegocio
    {
        protected override string ConsultaLista => "select oid, rplanodepagamento, nome from parcelaplano";

        protected override string CondicaoFiltro(string filtro) => filtro == EnumFenix.PlanoDePagamento ? "q.rplanodepagamento = {0}" : null;
    }

    public partial class EnumFenix
    {
        internal const string PlanoDePagamento = "PLANODEPAGAMENTO";

        public string ENum_PlanoDePagamento() => PlanoDePagamento;
    }
}
