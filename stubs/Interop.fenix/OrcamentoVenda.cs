// Stand-in for fenix.OrcamentoVenda, the Fenix COM library's sales quotation: keeps what the program hands it, answers in JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;

namespace fenix
{
    public partial class OrcamentoVenda : ClasseNegocio
    {
        private static int _ultimoIdObjeto;

        private readonly Dictionary<Type, ClasseNegocio> _partes = new Dictionary<Type, ClasseNegocio>();
        private Cliente _cliente;

        /// <summary>The identifier the component gives each object it makes in this process.</summary>
        internal static int NovoIdObjeto() => Interlocked.Increment(ref _ultimoIdObjeto);

        public int IdObjeto { get; } = NovoIdObjeto();

        /// <summary>The quotation's number, given when it is saved; 0 before.</summary>
        public int Numero { get; private set; }

        /// <summary>The situation's stored code: a quotation being made only quotes and reserves no stock ("A").</summary>
        public string cSituacaoOrcamento { get; set; } = "A";

        /// <summary>Opened to be read only: it is not saved.</summary>
        public bool SomenteLeitura { get; private set; }

        /// <summary>How many times it was saved.</summary>
        public int SequencialAlteracao { get; private set; }

        public double nPrazoMedio { get; set; }

        public string cTipoOrcamento { get; set; }
        public string cObservacaoOrcamento { get; set; }
        public string cObservacaoNF { get; set; }
        public bool lUsaObservacaoTextoLivreNF { get; set; }
        public string cNumeroPedidoCompraDoCliente { get; set; }
        public DateTime? dValidade { get; set; }

        /// <summary>What the goods are bought for (the sale's purpose code).</summary>
        public string Finalidade { get; private set; }

        public VendedorOrcamento oVendedor => Parte<VendedorOrcamento>();
        public FilialOrcamentoVenda oFilial => Parte<FilialOrcamentoVenda>();
        public AreaVendaOrcamentoVenda oAreaVenda => Parte<AreaVendaOrcamentoVenda>();
        public ItensOrcamentoVenda oItens => Parte<ItensOrcamentoVenda>();
        public ParcelamentoOrcamentoVenda oParcelamento => Parte<ParcelamentoOrcamentoVenda>();
        public ProfissionaisOrcamentoVenda oProfissional => Parte<ProfissionaisOrcamentoVenda>();
        public ClienteAutorizadoOrcamentoVenda oClienteAutorizado => Parte<ClienteAutorizadoOrcamentoVenda>();
        public EnderecoOrcamentoVenda oEndereco => Parte<EnderecoOrcamentoVenda>();
        public TransportadoraOrcamentoVenda oTransportadora => Parte<TransportadoraOrcamentoVenda>();
        public TransportadoraRedespachoOrcamentoVenda oTransportadoraRedespacho => Parte<TransportadoraRedespachoOrcamentoVenda>();
        public FreteOrcamentoVenda oFrete => Parte<FreteOrcamentoVenda>();
        public TipoOperacaoOrcamentoVenda oTpo => Parte<TipoOperacaoOrcamentoVenda>();

        public bool DefinirFinalidade(string finalidade)
        {
            Finalidade = finalidade;
            return true;
        }

        public string ObterFinalidade() => Finalidade;

        private string _depositoOrigem;

        /// <summary>The kind of quotation, as the program's TiposOrcamento numbers them: a sale (0).</summary>
        protected virtual int Tipo => 0;

        /// <summary>The deposit the goods leave from: none until one is given (they leave from its branch's).</summary>
        public string ObterDepositoOrigem() => _depositoOrigem;

        /// <summary>Takes the deposit the goods leave from (true); a blank code means none.</summary>
        public bool DefinirDepositoOrigem(string codigo)
        {
            _depositoOrigem = string.IsNullOrWhiteSpace(codigo) ? null : codigo;
            return true;
        }

        /// <summary>Whether someone the customer authorised buys on the quotation.</summary>
        public bool VerificarVendaComAutorizado() => oClienteAutorizado.Nome != null;

        /// <summary>The quotation's customer: the component's customer class, on the customer chosen (0 while none is).</summary>
        public Cliente oCliente => _cliente ?? (_cliente = Ligar(new Cliente()));

        /// <summary>Takes the customer of that code (CLIENTE_R) (true); an unknown one is refused in Log.</summary>
        public bool DefinirCliente(int codigo, string senha, string senhaVendedorRelacionado)
        {
            if (BancoFenix.Valor(StringConexao, "select oid from cliente_r where oid = @p0", codigo) == null)
            {
                Log = $"Cliente {codigo} não cadastrado.";
                return false;
            }
            oCliente.DefinirValor(codigo);
            return true;
        }

        /// <summary>The customer as the program's Cliente reads it; empty while there is none.</summary>
        public string ObterCliente() => ClienteNaoCadastrado
            ? Json(new { Codigo = 0, oClienteNaoCadastrado.Nome, oClienteNaoCadastrado.CpfCnpj, oClienteNaoCadastrado.InscricaoEstadual, oClienteNaoCadastrado.Apelido, oClienteNaoCadastrado.Contato })
            : oCliente.nOid == 0 ? "" : oCliente.ObterCliente();

        /// <summary>
        /// The customer's addresses (ENDERECO), the delivery, billing and invoicing ones marked, as the program's EnderecoOrcamento
        /// reads them; a customer not registered has its own (capEndereco) and the ones chosen for it.
        /// </summary>
        public string ObterListaEndereco(EnderecoOrcamentoVenda entrega) =>
            BancoFenix.Json(BancoFenix.Ler(StringConexao,
                "select oid as \"Codigo\", rua as \"Logradouro\", numero as \"Numero\", complemento as \"Complemento\", bairro as \"Bairro\", " +
                "cep as \"Cep\", referencia as \"Referencia\", rcidade as oidcidade, oid = @p1 as \"SelecionadoEntrega\", oid = @p2 as \"SelecionadoCobranca\", " +
                "oid = @p3 as \"SelecionadoFaturamento\" from endereco where ritem = @p0 or @p4 and oid in (@p1, @p2, @p3) order by oid",
                ClienteNaoCadastrado ? oClienteNaoCadastrado.Oid : oCliente.nOid, entrega.Codigo, entrega.Cobranca, entrega.Faturamento, ClienteNaoCadastrado));

        /// <summary>The quotation as the program's Orcamento reads it.</summary>
        public string ObterOrcamento() => Json(new
        {
            IdObjeto,
            Numero,
            Situacao = cSituacaoOrcamento,
            SomenteLeitura,
            SequencialAlteracao,
            TipoOrcamento = Tipo,
            ClienteNaoCadastrado,
            EnderecoEntrega = oEndereco.Codigo == 0 ? null : new { oEndereco.Codigo },
            EnderecoCobranca = oEndereco.Cobranca == 0 ? null : new { Codigo = oEndereco.Cobranca },
            EnderecoFaturamento = oEndereco.Faturamento == 0 ? null : new { Codigo = oEndereco.Faturamento },
            TipoFrete = oFrete.Tipo,
            CodigoDepositoOrigem = _depositoOrigem,
            CodigoDepositoDestino = (this as OrcamentoOutraSaida)?.cCodigoDepositoDestino,
            CodigoMensagemTributaria = (this as OrcamentoOutraSaida)?.cCodigoMensagemTributaria,
            OperacaoTributada = (this as OrcamentoOutraSaida)?.lOperacaoTributada ?? false,
            MercadoriaComRetorno = (this as OrcamentoOutraSaida)?.lMercadoriaComRetorno ?? false,
            FilialDestinoCodigo = (this as OrcamentoTransferencia)?.cCodigoFilialDestino,
            CodigoFormaPagamento = oParcelamento.oFormaDePagamento.Codigo,
            CodigoTipoDocumento = oParcelamento.oTipoDeDocumento.Codigo,
            UtilizaPlanoPagamento = oParcelamento.lUsarPlanoDePagamento,
            ObservacaoOrcamento = cObservacaoOrcamento,
            ObservacaoNF = cObservacaoNF,
            UsarObservacaoTextoLivreNF = lUsaObservacaoTextoLivreNF,
            PedidoCompraCliente = cNumeroPedidoCompraDoCliente,
            FinalidadeVenda = Finalidade,
            DataValidade = dValidade,
            DataPrevisaoEntrega = dPrevisaoEntrega,
            DataMarcadaEntrega = dEntregaMarcada,
            TurnoEntrega = cTurnoEntrega == "M" ? 0 : cTurnoEntrega == "T" ? 1 : (int?)null,
            EntregaPosterior = ObterEntregaPosterior() == 1,
            TPO = new { oTpo.Oid, oTpo.Codigo, oTpo.Nome, oTpo.HierarquiaMascara, oTpo.HierarquiaNumero },
            Vendedor = oVendedor.Codigo == null ? null : new { oVendedor.Codigo, oVendedor.Nome },
            Filial = oFilial.Oid == 0 ? null : new { oFilial.Oid, filial = oFilial.Codigo, oFilial.Nome, Identificador = oFilial.Cnpj }
        });

        /// <summary>
        /// Stores the quotation in the program's tables (true): a new one takes its number. A quotation opened to be read
        /// only, or one without items, is refused for the user (false).
        /// </summary>
        public bool Gravar(int sequencialAlteracao)
        {
            if (SomenteLeitura)
                LogUsuario = $"O orçamento {Numero} foi aberto somente para leitura.";
            else if (oItens.Itens.Count == 0)
                LogUsuario = "O orçamento não tem itens.";
            else
            {
                Numero = GravacaoOrcamentoVenda.Gravar(StringConexao, this);
                SequencialAlteracao++;
                return true;
            }
            return false;
        }

        public int ObterNumeroPedido() => Numero;

        public int ObterSequencialAlteracao() => SequencialAlteracao;

        /// <summary>The situation's description: the stand-in keeps only its code.</summary>
        public string ObterDescricaoSituacao() => null;

        /// <summary>Whether saving issues a DAV (the fiscal printer's sale document): the stand-in issues none.</summary>
        public bool VerificarSeUtilizaDav() => false;

        public string ObterNumeroDav() => null;

        /// <summary>Lets go of the quotation: the object is empty again, ready for another one.</summary>
        public bool LimparPropriedades()
        {
            _partes.Clear();
            _cliente = null;
            Numero = 0;
            cSituacaoOrcamento = "A";
            SomenteLeitura = false;
            SequencialAlteracao = 0;
            nPrazoMedio = 0;
            cTipoOrcamento = cObservacaoOrcamento = cObservacaoNF = cNumeroPedidoCompraDoCliente = Finalidade = null;
            lUsaObservacaoTextoLivreNF = false;
            dValidade = null;
            _depositoOrigem = null;
            return true;
        }

        /// <summary>The kind of the stored quotation of that number (PEDICLICOMPLEMENTO.TIPOORCAMENTO), a sale (0) when there is none.</summary>
        public int ObterTipoOrcamento(int numero) =>
            Convert.ToInt32(BancoFenix.Valor(StringConexao, "select tipoorcamento from pediclicomplemento where numped = @p0", numero) ?? 0);

        internal int ObterTipo() => Tipo;

        /// <summary>
        /// Opens the stored quotation of that number (true): what Gravar keeps of it (its seller, branch, customer, payment
        /// form and document type, items, installments, discount, delivery, carrier, freight's kind and route, other kinds'
        /// data ...) as the program's tables hold them. An unknown
        /// number is refused in Log.
        /// </summary>
        public bool Abrir(int numero, bool somenteLeitura)
        {
            var pedido = BancoFenix.Ler(StringConexao,
                "select p.numped, p.sitven, p.codclie, p.codvend, p.filial, p.rformadepagar, p.obs, p.observ, p.referencia, p.prazomedio, p.tpo, p.dtvalidade, " +
                "p.desconto, p.perdescto, p.dtprevent, c.descontoporpercentual, c.datamarcada, c.turno, c.entregaposterior, c.expedicaoexpressa, c.finalidade, " +
                "c.obsnftextolivre, c.rtipodocumento, p.codtran, p.codtran2, p.tipofrete, p.codrote, p.deporigem, p.destino, c.mercadoriacomretorno, c.operacaotributada, " +
                "c.codmensagemtributaria, c.depositodestino from pediclicad p left join pediclicomplemento c on c.numped = p.numped where p.numped = @p0", numero).FirstOrDefault();
            if (pedido == null)
            {
                Log = $"Orçamento {numero} não encontrado.";
                return false;
            }
            LimparPropriedades();
            if (pedido["codvend"] is string vendedor) oVendedor.DefinirValor(vendedor);
            if (pedido["filial"] is string filial) oFilial.DefinirPorCodigo(filial);
            if (pedido["codclie"] != null) DefinirCliente(Convert.ToInt32(pedido["codclie"]), null, null);
            if (pedido["tpo"] is string tpo) oTpo.DefinirPorHierarquia(tpo);
            if (Convert.ToInt32(pedido["rformadepagar"] ?? 0) > 0) oParcelamento.oFormaDePagamento.DefinirValor(Convert.ToInt32(pedido["rformadepagar"]));
            if (pedido["rtipodocumento"] != null) oParcelamento.oTipoDeDocumento.DefinirValor(Convert.ToInt32(pedido["rtipodocumento"]));
            foreach (var item in BancoFenix.Ler(StringConexao, "select codpro, quant, preco, tipoentr, dtprevent, numcarga from itemclicad where numped = @p0 order by item", numero))
                oItens.Abrir((string)item["codpro"], Convert.ToDouble(item["quant"] ?? 0d), Convert.ToDouble(item["preco"] ?? 0d), (string)item["tipoentr"], (DateTime?)item["dtprevent"],
                    (string)item["numcarga"]);
            foreach (var linha in BancoFenix.Ler(StringConexao, "select dtprev, valprev, tipodoc, tipopar, numdoc, compldoc, codigobarra, recdocentrega, contaporta, numparc, valparc " +
                         "from prevclicad where numped = @p0 order by item", numero))
            {
                var parcela = oParcelamento.InserirParcela((DateTime?)linha["dtprev"], Convert.ToDouble(linha["valprev"]), Convert.ToInt32(linha["tipodoc"]),
                    ((string)linha["tipopar"]).Trim(), Convert.ToInt32(linha["numparc"]), Convert.ToDouble(linha["valparc"]));
                var complemento = ((string)linha["compldoc"]).Split('-');
                if (complemento.Length == 3)
                {
                    parcela.cNumeroBanco = complemento[0];
                    parcela.cNumeroAgencia = complemento[1];
                    parcela.cNumeroConta = complemento[2];
                }
                parcela.cNumeroDocumento = (string)linha["numdoc"] == "" ? null : (string)linha["numdoc"];
                parcela.cCodigoCMC7 = (string)linha["codigobarra"];
                parcela.lRecebimentoNaEntrega = (bool?)linha["recdocentrega"];
                parcela.nContaPortadora = Convert.ToInt32(linha["contaporta"]);
            }
            // The discount as it was given: a percentage, or a value (after the items, which it may not exceed).
            if (Convert.ToDouble(pedido["descontoporpercentual"] ?? 1d) == 1)
                oDesconto.nPercentualDesconto = Convert.ToDouble(pedido["perdescto"] ?? 0d);
            else
                oDesconto.nValorDesconto = Convert.ToDouble(pedido["desconto"] ?? 0d);
            Numero = numero;
            cSituacaoOrcamento = (string)pedido["sitven"];
            cObservacaoOrcamento = (string)pedido["observ"];
            cObservacaoNF = (string)pedido["obs"];
            lUsaObservacaoTextoLivreNF = Convert.ToDouble(pedido["obsnftextolivre"] ?? 0d) == 1;
            cNumeroPedidoCompraDoCliente = (string)pedido["referencia"];
            nPrazoMedio = Convert.ToDouble(pedido["prazomedio"] ?? 0d);
            Finalidade = (string)pedido["finalidade"];
            dValidade = (DateTime?)pedido["dtvalidade"];
            dPrevisaoEntrega = (DateTime?)pedido["dtprevent"];
            dEntregaMarcada = (DateTime?)pedido["datamarcada"];
            cTurnoEntrega = (string)pedido["turno"];
            DefinirEntregaPosterior(Convert.ToInt32(pedido["entregaposterior"] ?? 0d), null);
            nExpedicaoExpressa = Convert.ToInt32(pedido["expedicaoexpressa"] ?? 0d);
            oTransportadora.DefinirValor((string)pedido["codtran"]);
            oTransportadoraRedespacho.DefinirValor((string)pedido["codtran2"]);
            oFrete.DefinirTipo((string)pedido["tipofrete"]);
            oEndereco.cRoteiroDefault = (string)pedido["codrote"];
            _depositoOrigem = (string)pedido["deporigem"];
            if (this is OrcamentoTransferencia transferencia) transferencia.cCodigoFilialDestino = (string)pedido["destino"];
            if (this is OrcamentoOutraSaida outraSaida)
            {
                outraSaida.lMercadoriaComRetorno = Convert.ToInt32(pedido["mercadoriacomretorno"] ?? 0) == 1;
                outraSaida.lOperacaoTributada = Convert.ToInt32(pedido["operacaotributada"] ?? 0) == 1;
                outraSaida.cCodigoMensagemTributaria = (string)pedido["codmensagemtributaria"];
                outraSaida.cCodigoDepositoDestino = (string)pedido["depositodestino"];
            }
            SomenteLeitura = somenteLeitura;
            return true;
        }

        /// <summary>The part of this quotation of that class, made on first use, reading the same database in the same session.</summary>
        private T Parte<T>() where T : ClasseNegocio
        {
            if (!_partes.TryGetValue(typeof(T), out var parte))
                _partes[typeof(T)] = parte = Ligar((T)Activator.CreateInstance(typeof(T), this));
            return (T)parte;
        }

        /// <summary>An object of this quotation, reading the same database in the same session.</summary>
        internal T Ligar<T>(T objeto) where T : ClasseNegocio
        {
            objeto.DefinirStringConexao(StringConexao);
            objeto.Inicializar(IdSessao);
            return objeto;
        }

        internal static string Json(object valor) =>
            JsonConvert.SerializeObject(valor, new JsonSerializerSettings { DateFormatString = "dd/MM/yyyy" });
    }
}
