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

        /// <summary>The kinds of installment (TipoParcela's codes): at sight, down payment, on term.</summary>
        internal const string Vista = "0", Entrada = "1", Prazo = "2";

        private int _quantidadeParcelasCartao;

        public bool lUsarPlanoDePagamento { get; set; }
        public bool lRecalcularVencimentoNoFaturamento { get; set; }
        public bool lRecalcularParcelas { get; set; }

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
        public ParcelaOrcamentoVenda ObterPorId(int codigo) => oParcelas.ObterPorId(codigo);

        /// <summary>
        /// Makes the installments anew from the payment form's (PARCELA of the form, in order: the days after today, the
        /// share of the total in percent, none sharing equally, and the kind), or one at sight when it has none, of the
        /// quotation's document type, summing to the quotation's total; refused in Log without a payment form.
        /// </summary>
        public bool GerarParcelas()
        {
            if (oFormaDePagamento.Codigo == 0)
            {
                Log = "Forma de pagamento não informada.";
                return false;
            }
            var prazos = BancoFenix.Ler(StringConexao, "select dias, percentual, rtipo from parcela where rformadepagar = @p0 order by ordem, oid", oFormaDePagamento.Codigo)
                .Select(p => (Vencimento: DateTime.Today.AddDays(Convert.ToDouble(p["dias"] ?? 0d)), Percentual: Convert.ToDouble(p["percentual"] ?? 0d),
                    Tipo: Convert.ToInt32(p["rtipo"] ?? 0) == 1159 ? Vista : Convert.ToInt32(p["rtipo"] ?? 0) == 1160 ? Entrada : Prazo)).ToList();
            if (prazos.Count == 0) prazos.Add((DateTime.Today, 100, Vista));
            var iguais = prazos.All(p => p.Percentual == 0);
            oParcelas.Parcelas.Clear();
            Distribuir(_orcamento.ValorTotalComDesconto, prazos.Select(p => (p.Vencimento, iguais ? 1 : p.Percentual, p.Tipo, oTipoDeDocumento.Codigo)).ToList());
            return true;
        }

        /// <summary>
        /// Adds installments sharing the value by their weights (the last takes the cents left), each split in the card
        /// installments given on an import.
        /// </summary>
        internal void Distribuir(double valor, IList<(DateTime Vencimento, double Peso, string Tipo, int Documento)> prazos)
        {
            var pesos = prazos.Sum(p => p.Peso);
            var resto = Math.Round(valor, 2);
            for (var i = 0; i < prazos.Count; i++)
            {
                var parte = i == prazos.Count - 1 ? resto : Math.Round(valor * prazos[i].Peso / pesos, 2);
                resto = Math.Round(resto - parte, 2);
                InserirParcela(prazos[i].Vencimento, parte, prazos[i].Documento, prazos[i].Tipo, _quantidadeParcelasCartao,
                    _quantidadeParcelasCartao > 1 ? Math.Round(parte / _quantidadeParcelasCartao, 2) : 0);
            }
        }

        /// <summary>The card installments of an imported quotation: each installment is split in that many (true).</summary>
        public bool DefinirQtdeParcelasCartaoNaImportacao(int quantidade)
        {
            _quantidadeParcelasCartao = quantidade;
            foreach (var parcela in oParcelas.Parcelas)
            {
                parcela.nQtdeParcelasCartao = quantidade;
                parcela.nValorParcelasCartao = Math.Round(parcela.nValorParcela / quantidade, 2);
            }
            return true;
        }

        /// <summary>Makes the installments on term equal, keeping their sum (the last takes the cents left).</summary>
        public bool IgualarParcelasPrazo()
        {
            var prazo = oParcelas.Parcelas.Where(p => p.cTipoParcela == Prazo).ToList();
            var resto = Math.Round(prazo.Sum(p => p.nValorParcela), 2);
            var parte = prazo.Count == 0 ? 0 : Math.Round(resto / prazo.Count, 2);
            for (var i = 0; i < prazo.Count; i++)
            {
                prazo[i].nValorParcela = i == prazo.Count - 1 ? resto : parte;
                resto = Math.Round(resto - parte, 2);
            }
            return true;
        }

        /// <summary>Takes the installment of that code off (true); an unknown one is refused in Log.</summary>
        public bool RemoverPorID(int codigo)
        {
            if (oParcelas.Parcelas.RemoveAll(p => p.IdObjeto == codigo) > 0) return true;
            Log = $"Parcela {codigo} não encontrada.";
            return false;
        }

        /// <summary>
        /// Checks the quotation's payment (true): its payment form and document type set and, once its installments are made,
        /// each with a due date, summing to the quotation's total; otherwise refused in LogUsuario.
        /// </summary>
        public bool Validar()
        {
            var soma = Math.Round(oParcelas.Parcelas.Sum(p => p.nValorParcela), 2);
            var total = _orcamento.ValorTotalComDesconto;
            if (oFormaDePagamento.Codigo == 0)
                LogUsuario = "Forma de pagamento não informada.";
            else if (oTipoDeDocumento.Codigo == 0)
                LogUsuario = "Tipo de documento não informado.";
            else if (oParcelas.Parcelas.Any(p => p.dDataVencimento == null))
                LogUsuario = "Informe o vencimento de todas as parcelas.";
            else if (oParcelas.Parcelas.Count > 0 && soma != total)
                LogUsuario = string.Format(CultureInfo.InvariantCulture, "A soma das parcelas ({0:0.00}) difere do total do orçamento ({1:0.00}).", soma, total);
            else
                return true;
            return false;
        }

        /// <summary>The kinds of installment, as TipoParcela's codes.</summary>
        public string ObterListaTiposParcela() => OrcamentoVenda.Json(new[] { Vista, Entrada, Prazo }.Select(int.Parse));

        /// <summary>The carrier accounts an installment may be paid into (PORTADOR, named in ITEM).</summary>
        public string ObterListaContasPortadoras() =>
            LerLista("select p.oid, i.nome from portador p join item i on i.oid = p.oid where p.oid > 7 order by i.nome, p.oid");

        /// <summary>The financing contracts of the quotation: that of its plan once its installments are made.</summary>
        public int ObterQuantidade() => lUsarPlanoDePagamento && oParcelas.Parcelas.Count > 0 ? 1 : 0;

        /// <summary>The financing contract at that position (from 1), or null.</summary>
        public ControlePlanoPagamentoOrcamentoVenda Obter(int posicao) => posicao == 1 && ObterQuantidade() == 1 ? oControlePlanodePagamento : null;

        /// <summary>
        /// The payment plan chosen for the quotation, as the program's Parcelamento reads it: its option, grace period,
        /// down payment and, once its installments are made, the down payment's installment and the financing contract
        /// (the installments on term, of the plan's financial company, PLANODEPAGAMENTO.RFINANCEIRA named in ITEM).
        /// </summary>
        public string Ler()
        {
            var controle = oControlePlanodePagamento;
            var plano = controle.oPlanoDePagamento;
            var parcelas = lUsarPlanoDePagamento ? oParcelas.Parcelas.Select((p, i) => (Parcela: p, Dados: p.Dados(i + 1))).ToList() : new List<(ParcelaOrcamentoVenda Parcela, object Dados)>();
            var financiamento = parcelas.Where(p => p.Parcela.cTipoParcela == Prazo).ToList();
            return OrcamentoVenda.Json(new
            {
                Entrada = parcelas.FirstOrDefault(p => p.Parcela.cTipoParcela == Entrada).Dados,
                Contrato = financiamento.Count == 0 ? null : new
                {
                    Codigo = 1, Tipo = 2, Valor = Math.Round(financiamento.Sum(p => p.Parcela.nValorParcela), 2), Vencimento = financiamento[0].Parcela.dDataVencimento,
                    IdTipoDocumento = financiamento[0].Parcela.nOIDTipoDocumento, ValorParcelas = financiamento[0].Parcela.nValorParcela,
                    NomeFinanceira = BancoFenix.Valor(StringConexao, "select i.nome from planodepagamento p join item i on i.oid = p.rfinanceira where p.oid = @p0", plano.Codigo) as string,
                    ParcelasFinanciamento = financiamento.Select(p => p.Dados)
                },
                CodigoPlanoPagamento = lUsarPlanoDePagamento ? plano.Codigo : 0,
                DescricaoPlanoPagamento = lUsarPlanoDePagamento ? plano.Nome : null,
                CodigoParcela = controle.oParcelaPlano.Codigo == 0 ? (int?)null : controle.oParcelaPlano.Codigo,
                QuantidadeParcelas = controle.oParcelaPlano.Quantidade,
                CodigoCarencia = controle.oCarenciaParcela.Codigo == 0 ? (int?)null : controle.oCarenciaParcela.Codigo,
                DiasCarencia = controle.oCarenciaParcela.Dias,
                ComEntrada = controle.lTemEntrada,
                ValorEntrada = controle.nValorParcelaEntrada,
                CodigoDocumentoEntrada = controle.oTipoDeDocumentoEntrada.Codigo,
                NomeDocumentoEntrada = controle.oTipoDeDocumentoEntrada.Nome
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
    public partial class TipoDocumentoOrcamentoVenda : TipoDeDocumento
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

        public int ObterOID() => Codigo;

        public string ObterNome() => Nome;
    }

    /// <summary>The document type of a plan's down payment; while lPodeAlterar is off it is kept, and code 0 clears it.</summary>
    public partial class TipoDocumentoEntradaOrcamentoVenda : TipoDocumentoOrcamentoVenda
    {
        public bool lPodeAlterar { get; set; } = true;

        public new bool DefinirValor(int codigo)
        {
            if (!lPodeAlterar)
            {
                Log = "O tipo de documento da entrada não pode ser alterado.";
                return false;
            }
            return codigo == 0 ? LimparPropriedades() : base.DefinirValor(codigo);
        }

        /// <summary>The document types a down payment may take: all but the plan's own (PLANODEPAGAMENTO.RTIPODEDOCUMENTO), with plan 0 all.</summary>
        public string BuscarLista(int oidPlanoPagamento) =>
            Listar(ConsultaLista, "q.oid not in (select p.rtipodedocumento from planodepagamento p where p.oid = @p0)", OrdemLista, oidPlanoPagamento);
    }

    /// <summary>The installments handed in for the quotation.</summary>
    public partial class ParcelasOrcamentoVenda : ClasseNegocio
    {
        internal List<ParcelaOrcamentoVenda> Parcelas { get; } = new List<ParcelaOrcamentoVenda>();

        /// <summary>The installment of that code, or null.</summary>
        public ParcelaOrcamentoVenda ObterPorId(int codigo) => Parcelas.FirstOrDefault(p => p.IdObjeto == codigo);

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

    /// <summary>
    /// The payment plan of the quotation (or, as ControlePlanoDePagamento, of a financing simulation): the plan chosen,
    /// its installment option and grace period, the down payment, and the installments they give.
    /// </summary>
    public partial class ControlePlanoPagamentoOrcamentoVenda : ClasseNegocio
    {
        private readonly OrcamentoVenda _orcamento;
        private PlanoPagamentoOrcamentoVenda _plano;
        private ParcelaPlanoOrcamentoVenda _parcelaPlano;
        private CarenciaParcelaOrcamentoVenda _carencia;
        private TipoDocumentoEntradaOrcamentoVenda _documentoEntrada;

        public ControlePlanoPagamentoOrcamentoVenda(OrcamentoVenda orcamento) => _orcamento = orcamento;

        public bool lTemEntrada { get; set; }
        public double nValorParcelaEntrada { get; set; }

        public PlanoPagamentoOrcamentoVenda oPlanoDePagamento => _plano ?? (_plano = Ligar(new PlanoPagamentoOrcamentoVenda()));
        public ParcelaPlanoOrcamentoVenda oParcelaPlano => _parcelaPlano ?? (_parcelaPlano = Ligar(new ParcelaPlanoOrcamentoVenda()));
        public CarenciaParcelaOrcamentoVenda oCarenciaParcela => _carencia ?? (_carencia = Ligar(new CarenciaParcelaOrcamentoVenda()));
        public TipoDocumentoEntradaOrcamentoVenda oTipoDeDocumentoEntrada => _documentoEntrada ?? (_documentoEntrada = Ligar(new TipoDocumentoEntradaOrcamentoVenda()));

        /// <summary>The document type the plan's installments take (PLANODEPAGAMENTO.RTIPODEDOCUMENTO); none without a plan.</summary>
        public TipoDocumentoOrcamentoVenda oTipoDeDocumento
        {
            get
            {
                var documento = Ligar(new TipoDocumentoOrcamentoVenda());
                var oid = BancoFenix.Valor(StringConexao, "select rtipodedocumento from planodepagamento where oid = @p0", oPlanoDePagamento.Codigo);
                if (oid != null && !(oid is DBNull)) documento.DefinirValor(Convert.ToInt32(oid));
                return documento;
            }
        }

        /// <summary>The financed installments of the quotation, as its financing contract shows them.</summary>
        public ParcelasOrcamentoVenda oParcelasFinanciamento => _orcamento?.oParcelamento.oParcelas;

        /// <summary>
        /// Makes the quotation's installments anew from the plan: the down payment (when it has one) today with its
        /// document type, then the option's number of installments (PARCELAPLANO.QUANTPARCELAS) of the plan's document
        /// type, a month apart from the grace period's days (CARENCIAPARCELA.DIAS; 30 without one), sharing the rest of
        /// the total. Refused in Log without a plan or option of it, or with a down payment not below the total.
        /// </summary>
        public bool GerarParcelas()
        {
            if (!Validar()) return false;
            var total = _orcamento.ValorTotalComDesconto;
            var entrada = lTemEntrada ? nValorParcelaEntrada : 0;
            if (entrada < 0 || entrada >= total && entrada > 0)
            {
                LogUsuario = "O valor da entrada deve ser menor que o valor total do orçamento.";
                return false;
            }
            var parcelamento = _orcamento.oParcelamento;
            parcelamento.oParcelas.Parcelas.Clear();
            if (entrada > 0)
                parcelamento.InserirParcela(DateTime.Today, entrada, oTipoDeDocumentoEntrada.Codigo, ParcelamentoOrcamentoVenda.Entrada, 0, 0);
            var primeira = DateTime.Today.AddDays(DiasPrimeiraParcela);
            var documento = oTipoDeDocumento.Codigo;
            parcelamento.Distribuir(total - entrada, Enumerable.Range(0, oParcelaPlano.Quantidade)
                .Select(i => (primeira.AddMonths(i), 1d, ParcelamentoOrcamentoVenda.Prazo, documento)).ToList());
            return true;
        }

        /// <summary>Takes the plan off: its option, grace period and down payment.</summary>
        public bool Limpar()
        {
            _plano = null;
            _parcelaPlano = null;
            _carencia = null;
            _documentoEntrada = null;
            lTemEntrada = false;
            nValorParcelaEntrada = 0;
            if (_orcamento != null) _orcamento.oParcelamento.lUsarPlanoDePagamento = false;
            return true;
        }

        /// <summary>The total to finance (entry included), for the simulation.</summary>
        public double nValorTotal { get; set; }

        /// <summary>The installment that finances nValorTotal less the down payment at the option's monthly rate (TAXAMES1), over the grace period.</summary>
        public double ObterValorParcelaFinanciamento()
        {
            if (!Validar()) return 0;
            var financiado = (nValorTotal - (lTemEntrada ? nValorParcelaEntrada : 0)) * FatorCarencia;
            return Math.Round(financiado / FatorValorPresente, 2);
        }

        /// <summary>The total (down payment included) that installments of that value finance, the inverse of ObterValorParcelaFinanciamento.</summary>
        public double ObterValorTotalFinanciamento(double valorParcela)
        {
            if (!Validar()) return 0;
            return Math.Round(valorParcela * FatorValorPresente / FatorCarencia + (lTemEntrada ? nValorParcelaEntrada : 0), 2);
        }

        private int DiasPrimeiraParcela => oCarenciaParcela.Codigo == 0 ? 30 : oCarenciaParcela.Dias;

        /// <summary>What a value grows to over the grace period beyond the first month.</summary>
        private double FatorCarencia => Math.Pow(1 + oParcelaPlano.TaxaMes / 100, Math.Max(DiasPrimeiraParcela - 30, 0) / 30d);

        /// <summary>The present value of the option's installments of 1.</summary>
        private double FatorValorPresente
        {
            get
            {
                var taxa = oParcelaPlano.TaxaMes / 100;
                return taxa == 0 ? oParcelaPlano.Quantidade : (1 - Math.Pow(1 + taxa, -oParcelaPlano.Quantidade)) / taxa;
            }
        }

        private bool Validar()
        {
            if (oPlanoDePagamento.Codigo == 0)
                Log = "Plano de pagamento não informado.";
            else if (oParcelaPlano.Codigo == 0 || oParcelaPlano.Plano != oPlanoDePagamento.Codigo || oParcelaPlano.Quantidade <= 0)
                Log = "Selecione uma parcela do plano de pagamento.";
            else
                return true;
            return false;
        }

        private T Ligar<T>(T objeto) where T : ClasseNegocio
        {
            objeto.DefinirStringConexao(StringConexao);
            objeto.Inicializar(IdSessao);
            return objeto;
        }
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

    /// <summary>The installment options of the payment plans (PARCELAPLANO: how many installments, the monthly rate), filtered by plan, and the one chosen.</summary>
    public partial class ParcelaPlanoOrcamentoVenda : ClasseNegocio
    {
        public int Codigo { get; private set; }
        internal int Plano { get; private set; }
        internal int Quantidade { get; private set; }
        internal double TaxaMes { get; private set; }

        /// <summary>Takes the option of that code (true); an unknown one is refused in Log.</summary>
        public bool DefinirValor(int? codigo)
        {
            var parcela = BancoFenix.Ler(StringConexao, "select * from (" + ConsultaLista + ") q where oid = @p0", codigo ?? 0).FirstOrDefault();
            if (parcela == null)
            {
                Log = $"Parcela do plano de pagamento {codigo} não cadastrada.";
                return false;
            }
            Codigo = codigo.Value;
            Plano = Convert.ToInt32(parcela["rplanodepagamento"]);
            Quantidade = Convert.ToInt32(parcela["quantparcelas"] ?? 0);
            TaxaMes = Convert.ToDouble(parcela["taxames1"] ?? 0d);
            return true;
        }

        public bool LimparPropriedades()
        {
            Codigo = Plano = Quantidade = 0;
            TaxaMes = 0;
            return true;
        }

        protected override string ConsultaLista => "select oid, rplanodepagamento, nome, quantparcelas, taxames1 from parcelaplano";

        protected override string CondicaoFiltro(string filtro) => filtro == EnumFenix.PlanoDePagamento ? "q.rplanodepagamento = {0}" : null;
    }

    /// <summary>The grace periods of the plans' installment options (CARENCIAPARCELA: days to the first installment), filtered by option, and the one chosen.</summary>
    public partial class CarenciaParcelaOrcamentoVenda : ClasseNegocio
    {
        public int Codigo { get; private set; }
        internal int Dias { get; private set; }

        /// <summary>Takes the grace period of that code (true; 0 none); an unknown one is refused in Log.</summary>
        public bool DefinirValor(int? codigo)
        {
            if ((codigo ?? 0) == 0) return LimparPropriedades();
            var carencia = BancoFenix.Ler(StringConexao, "select * from (" + ConsultaLista + ") q where oid = @p0", codigo).FirstOrDefault();
            if (carencia == null)
            {
                Log = $"Carência {codigo} não cadastrada.";
                return false;
            }
            Codigo = codigo.Value;
            Dias = Convert.ToInt32(carencia["dias"] ?? 0);
            return true;
        }

        public bool LimparPropriedades()
        {
            Codigo = Dias = 0;
            return true;
        }

        protected override string ConsultaLista => "select oid, rparcelaplano, dias from carenciaparcela";

        protected override string CondicaoFiltro(string filtro) => filtro == EnumFenix.ParcelaPlano ? "q.rparcelaplano = {0}" : null;
    }

    public partial class EnumFenix
    {
        internal const string PlanoDePagamento = "PLANODEPAGAMENTO", ParcelaPlano = "PARCELAPLANO";

        public string ENum_PlanoDePagamento() => PlanoDePagamento;

        public string ENum_ParcelaPlano() => ParcelaPlano;
    }
}
