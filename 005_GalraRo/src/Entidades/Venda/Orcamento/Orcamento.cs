/*
 * Orcamento is the domain entity for a sales quote, which can be a sale, a transfer or an "other
 * outputs" document. It keeps header fields in plain properties and loads related data through the
 * repository on read: client, payment method, installments, carrier and items. Each of those
 * getters wraps its loader in a Func. When the inherited Transforming flag is set, the result is
 * cached against the IdentificadorOrcamento string built by IdObjeto; otherwise it runs directly.
 * Most changes are delegated to Rules. Money-changing methods then call LimparParcelas, and item
 * edits re-sync _itensOrcamento through AtualizarListaItens before reindexing.
 */
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Contexts;
using GalraRo.Core.Enums;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Exceptions.CustomExceptions;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Entidades.Vendedor;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Produto.Contratos;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Regras.Vendedor;
using GalraRo.Repositorios.Cliente;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Repositorios.Vendedor;
using GalraRo.Security;
using GalraRo.Spring.Data;
using GalraRo.Venda;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Autorizado;
using GalraRo.Venda.Contratos.Orcamento.Cliente;
using GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.FormaPagamento;
using GalraRo.Venda.Contratos.Orcamento.ItemOrcamento;
using GalraRo.Venda.Contratos.Orcamento.PerdaCotacao;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using GalraRo.Venda.Contratos.Orcamento.Profissionais;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using GalraRo.Venda.Excecoes.Orcamento;
using GalraRo.Vendedor.Contratos;
using GalraRo.Web.Cache;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GalraRo.Entidades.Venda.Orcamento
{

    /// <summary>
    /// The entity gets its static Repository and Rules accessors from DomainBase, so both instance
    /// and static members here reach the same repository and rules objects.
    /// </summary>
    public class Orcamento : DomainBase<Orcamento, IOrcamentoRepository, IOrcamentoRules>
    { 
        /// <summary>
        /// Holds the sales area once it has been fetched. Null means AreaVenda has not loaded it
        /// yet.
        /// </summary>
        private int? _areaVenda;
        public bool RecalcularParcelas { get; set; } = true;
        private Dictionary<string, object> _cachePropriedades { get; set; }
        /// <summary>
        /// Collects the codes of products added as made-to-order. AdicionarItens resets it to empty
        /// and AdicionarItem appends to it. After the batch, AdicionarItens raises it as a message
        /// unless prices were being defined.
        /// </summary>
        public string? _mensagemProdutoIncluidoSobEncomenda;
        /// <summary>
        /// Cached client. The Cliente getter reloads it when it is null or has Codigo 0.
        /// AtualizarCliente, ObterCliente and RemoverCliente reset it to null so that the next read
        /// goes to the repository.
        /// </summary>
        private Entidades.Cliente.Cliente? _cliente;
        private string? _descricaoSituacao;
        private EmailCliente? _emailCliente;
        private string? _filialDestinoCodigo;
        /// <summary>
        /// Cached destination-branch client for transfers. The FilialDestinoCodigo setter drops it
        /// whenever the code changes.
        /// </summary>
        private Entidades.Cliente.Cliente? _filialDestinoTransferencia;

        /// <summary>
        /// Backing value for IdObjeto. Its setter also rebuilds the cache key used by every lazily
        /// computed property.
        /// </summary>
        private int _idObjeto;
        /// <summary>
        /// The working list of quote items. AtualizarListaItens merges repository changes into it,
        /// and AtualizarIndicesItens replaces it with a re-sorted copy. Code that kept an older
        /// reference to the list will not see later reorders.
        /// </summary>
        public IList<ItemOrcamento>? _itensOrcamento;
        /// <summary>
        /// Filled by the Parcelamento getter and by AtualizarParcelamento; cleared by
        /// LimparParcelas.
        /// </summary>
        private Parcelamento? _parcelamento;
        /// <summary>
        /// Filled by the ParcelasFormaPagamento getter; cleared by LimparParcelas.
        /// </summary>
        private IList<Parcela>? _parcelasFormaPagamento;
        private IList<PerdaCotacao>? _perdaCotacao;
        /// <summary>
        /// Lost-quotation records for this order, loaded once by the PerdasCotacao getter when
        /// Numero is positive.
        /// </summary>
        private IList<PerdaCotacao>? _perdasCotacao;
        private SituacaoOrcamento? _situacaoOrcamento;
        private TransportadoraOrcamento? _transportadora;
        /// <summary>
        /// Branches allowed to show stock quantities in the item grid.
        /// BustarListaFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento fetches it once per
        /// instance.
        /// </summary>
        private IList<string>? _filiaisAutorizadasExibirQuantidadeEstoqueGridOrcamento;

        /// <summary>
        /// Both this constructor and the string overload only pass through to the base. They leave
        /// Vendedor and _cachePropriedades unassigned, unlike the parameterless constructor.
        /// </summary>
        public Orcamento(object comInstance)
            : base(comInstance) { }

        public Orcamento(string dynamicInstanceClass)
            : base(dynamicInstanceClass) { }

        /// <summary>
        /// Starts with a fresh Vendedor object, so code such as RegistrarPerdaCotacao that reads
        /// Vendedor.Codigo has an object to read from before a real vendor is assigned.
        /// </summary>
        public Orcamento()
        {
            _cachePropriedades = new Dictionary<string, object>();
            Vendedor = new Entidades.Vendedor.Vendedor { SenhaVendedor = "1" };
        }

        /// <summary>
        /// The sales area is read from the repository only on the first access and then kept in
        /// _areaVenda. If the repository returns null, reading _areaVenda.Value throws
        /// InvalidOperationException.
        /// </summary>
        public int AreaVenda
        {
            get
            {
                var valorCalculado = new Func<int>(() =>
                {
                    if (!_areaVenda.HasValue)
                    {
                        _areaVenda = Repository.ObterAreaVenda(this);
                    }

                    return _areaVenda.Value;
                });

                // Transforming selects between the cached path and the direct call. In the cached
                // path the loader is handed to Cachear on IdentificadorOrcamento, which ties the
                // value to this quote's identifier string. The same switch is repeated by the
                // other lazy getters below.
                return Transforming
                    ? IdentificadorOrcamento.Cachear(valorCalculado)
                    : valorCalculado();
            }
        }

        /// <summary>
        /// Only sale quotes have an authorised party. For transfers and other outputs the getter
        /// yields null without a repository call. Nothing is stored in a field, so each
        /// non-transforming read queries again.
        /// </summary>
        public Autorizado? Autorizado
        {
            get
            {
                var valorCalculado = new Func<Autorizado?>(() => TipoOrcamento == TiposOrcamento.Venda
                                                                ? DomainBaseNoRules<Autorizado, IAutorizadoRepository>.Repository.Obter(this)
                                                                : null);

                return Transforming
                          ? IdentificadorOrcamento.Cachear(valorCalculado)
                          : valorCalculado();
            }
        }

        /// <summary>
        /// Obter o Cliente do Orçamento.
        /// </summary>
        public virtual Entidades.Cliente.Cliente? Cliente
        {
            // A cached client with Codigo 0 counts as not loaded, so a placeholder client is
            // replaced by a repository read on the next access.
            get
            {
                var valorCalculado = new Func<Entidades.Cliente.Cliente?>(() =>
                {
                    if (_cliente == null || _cliente.Codigo == 0)
                    {
                        _cliente = ClienteOrcamento.Repository.Obter(this);
                    }

                    return _cliente;
                });

                return Transforming
                           ? IdentificadorOrcamento.Cachear(valorCalculado)
                           : valorCalculado();
            }
        }

        public bool ClienteNaoCadastrado { get; set; }

        /// <summary>
        /// Propriedade utilizada para armazenar o código do orçamento no banco de dados (Face).
        /// </summary>
        public int Codigo { get; set; }

        /// <summary>
        /// Código do Cliente do orçamento.
        /// </summary>
        public int CodigoCliente { get; set; }

        public string? CodigoDAV { get; set; }

        public int CodigoFormaPagamento { get; set; }
        public int? CodigoTipoDocumento { get; set; }
        /// <summary>
        /// Vendor code checked by ValidarVendedorRelacionado. ValidarOrcamentosClienteEmAberto also
        /// uses it as the fallback vendor when the logged-in credential has no vendor code.
        /// </summary>
        public string? CodigoVendedor { get; set; }

        /// <summary>
        /// Obtém a data e hora da última atualização do orçamento.
        /// </summary>
        public virtual DateTime? DataAtualizacao { get; set; }

        public DateTime? DataMarcadaEntrega { get; set; }
        public DateTime? DataPrevisaoEntrega { get; set; }

        /// <summary>
        /// Obtém a data de validade do orçamento.
        /// </summary>
        public DateTime? DataValidade { get; set; }

        /// <summary>
        /// Propriedade utilizada no processo de liberação do orçamento.
        /// </summary>
        public double DescontoAcumulado { get; set; }

        public double? ValorDescontoIcms { get; set; }

        public string? DescricaoSituacao { get; set; }

        /// <summary>
        /// Obtém a descrição do turno de entrega do orçamento.
        /// </summary>
        public string? DescricaoTurnoEntrega
        {
            // Turns the enum value into its name string and asks EnumHelper for the description
            // attached to that TurnosEntrega member. With no turn set, the result is null.
            get => TurnoEntrega != null
                       ? Core.Enums.EnumHelper.GetItemDescription(typeof(TurnosEntrega), TurnoEntrega.Value.ToString())
                       : null;
        }

        public EmailCliente EmailCliente
        {
            // Created on first access and bound to this quote. Later reads return the same
            // EmailCliente object.
            get => _emailCliente ??= new EmailCliente(this);
        }
        /// <summary>
        /// Obtém o Endereço de Cobrança do Orçamento.
        /// </summary>
        public virtual GalraRo.Entidades.Comum.Endereco? EnderecoCobranca { get; set; }

        /// <summary>
        /// Obtém o Endereço de Entrega do Orçamento.
        /// </summary>
        public virtual GalraRo.Entidades.Comum.Endereco? EnderecoEntrega { get; set; }

        /// <summary>
        /// Obtém o Endereço de Faturamento do Orçamento.
        /// </summary>
        public virtual GalraRo.Entidades.Comum.Endereco? EnderecoFaturamento { get; set; }

        /// <summary>
        /// Obtém os endereços do Orçamento.
        /// </summary>
        public IList<EnderecoOrcamento>? Enderecos { get; set; }

        /// <summary>
        /// Obtém um valor indicador se é entrega posterior do orçamento.
        /// </summary>
        public bool EntregaPosterior { get; set; }

        /// <summary>
        /// Obtém um valor indicador se a expedição é expressa do orçamento.
        /// </summary>
        public bool ExpedicaoExpressa { get; set; }

        /// <summary>
        /// Several members read Filial.Codigo or its discount bands without a null check: the stock
        /// refresh, RegistrarPerdaCotacao and the sales-band discount. The branch must therefore be
        /// set before those run.
        /// </summary>
        public FilialOrcamento Filial { get; set; }
        public string? FinalidadeVenda { get; set; }

        /// <summary>
        /// Propriedade utilizada para informar se o tipo de documento escolhido está bloqueado para o cliente
        /// do orçamento.
        /// </summary>
        public bool TipoDocumentoBloqueadoParaCliente { get; set; }

        public FormaPagamento FormaPagamento
        {
            get
            {
                // The payment method is only looked up for sale quotes. Other types yield null,
                // and the value is not stored in a field.
                var valorCalculado = new Func<FormaPagamento?>(() => TipoOrcamento == TiposOrcamento.Venda
                                                                        ? Repository.ObterFormaPagamento(this)
                                                                        : null);

                return Transforming
                          ? IdentificadorOrcamento.Cachear(valorCalculado)
                          : valorCalculado();
            }
        }
        /// <summary>
        /// Cache key for the lazily computed properties. Assigning IdObjeto overwrites it; for
        /// example, IdObjeto = 42 gives "orcamento#42".
        /// </summary>
        public string? IdentificadorOrcamento { get; set; }

        public int IdObjeto
        {
            get => _idObjeto;
            set
            {
                _idObjeto = value;
                // Keeps the cache key in step with the object id, so cached values of two quote
                // instances do not share a key unless their ids match.
                IdentificadorOrcamento = $"orcamento#{value}";
            }
        }

        /// <summary>
        /// Inconsistencies grouped by type, as built by ListarInconsistencias. The field is null
        /// when the repository reports none. The PossuiErros, PossuiPendencias, PossuiPerguntas and
        /// ObrigatorioInformarMotivoLiberacaoPendencias flags read it.
        /// </summary>
        public IList<TipoInconsistencia>? Inconsistencias { get; set; }
        public IndicadorOrcamento Indicador { get; set; }
        /// <summary>
        /// Re-syncs the item list with the repository. Outside the REST system it also refreshes
        /// per-branch stock on each item. Unlike the other lazy getters, this one caches through
        /// valorCalculado.Cachear() with no quote key. ContemProduto passes true to reuse that
        /// cache even when Transforming is off.
        /// </summary>
        public IList<ItemOrcamento>? ItensOrcamento_(bool usarCacheRequisicao = false)
        {
            var valorCalculado = new Func<IList<ItemOrcamento>?>(() =>
            {
                AtualizarListaItens();
                if (!Core.FenixConfig.Sistema.Equals("REST"))
                {
                    AtualizarListaEstoqueProduto();
                }
                return _itensOrcamento;
            });

            return Transforming || usarCacheRequisicao
                   ? valorCalculado.Cachear()
                   : valorCalculado();
        }
        public IList<ItemOrcamento>? ItensOrcamento
        {
            get
            {
                // Every non-transforming read of ItensOrcamento triggers a repository sync, so
                // reading it inside a loop costs one query per read.
                return ItensOrcamento_(false);
            }
        }

        /// <summary>
        /// Fills ListEstoqueProduto on each item with the stock of the authorised branches for the
        /// quote's branch. Nothing happens when no items are loaded or when the authorised-branch
        /// list is empty.
        /// </summary>
        private void AtualizarListaEstoqueProduto()
        {
            if (_itensOrcamento != null)
            {
                BustarListaFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento();
                if (_filiaisAutorizadasExibirQuantidadeEstoqueGridOrcamento != null
                    && _filiaisAutorizadasExibirQuantidadeEstoqueGridOrcamento.Count > 0)
                {
                    // Each item computes its own stock list from the current Filial.Codigo and the
                    // shared branch list. Changing the branch later does not refresh items until
                    // this runs again.
                    for (int i = 0; i < _itensOrcamento.Count(); i++)
                    {
                        _itensOrcamento[i].ListEstoqueProduto = _itensOrcamento[i].ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento(Filial.Codigo, _filiaisAutorizadasExibirQuantidadeEstoqueGridOrcamento);
                    }
                }
            }
        }

        /// <summary>
        /// Obter o nome da área de venda do orçamento.
        /// </summary>
        public string? NomeAreaVenda
        {
            get
            {
                // The area name is fetched from the repository on every non-transforming read. It
                // is not kept in a field.
                var valorCalculado = new Func<string?>(() => Repository.ObterNomeAreaVenda(this));

                return Transforming
                          ? IdentificadorOrcamento.Cachear(valorCalculado)
                          : valorCalculado();
            }
        }
        public int? Numero { get; set; }

        public bool ObrigatorioInformarMotivoLiberacaoPendencias
        {
            get
            {
                // True when any PENDENCIA group has an entry whose MotivoObrigatorio is set.
                // Entries that are already authorised still count here, unlike in
                // PossuiPendencias.
                return Inconsistencias != null
                         && Inconsistencias.Any(i => i.Tipo == TipoInconsistenciaOrcamento.PENDENCIA
                                                                   && i.Inconsistencias != null
                                                                   && i.Inconsistencias.Any(ic => ic.MotivoObrigatorio));
            }
        }

        public virtual string? ObservacaoNF { get; set; }
        public virtual string? ObservacaoOrcamento { get; set; }
        public Parcelamento? Parcelamento
        {
            get
            {
                var valorCalculado = new Func<Parcelamento?>(() =>
                {
                    // For sale quotes the getter always goes to the repository and overwrites
                    // _parcelamento. It never returns the stored field, so a value assigned
                    // through the setter is replaced on the next non-transforming read.
                    if (TipoOrcamento == TiposOrcamento.Venda)
                    {
                        _parcelamento = Repository.ObterParcelamento(this);
                        return _parcelamento;
                    }
                    else
                    {
                        return null;
                    }
                });

                return Transforming
                    ? IdentificadorOrcamento.Cachear(valorCalculado)
                    : valorCalculado();
            }
            set
            {
                _parcelamento = value;
            }
        }
        public IList<Parcela>? ParcelasFormaPagamento
        {
            get
            {
                var valorCalculado = new Func<IList<Parcela>?>(() =>
                {
                    // Same pattern as Parcelamento: sale quotes reload the installments on every
                    // non-transforming read, and other types yield null.
                    if (TipoOrcamento == TiposOrcamento.Venda)
                    {
                        _parcelasFormaPagamento = Repository.ObterParcelas(this);
                        return _parcelasFormaPagamento;
                    }
                    else
                    {
                        return null;
                    }
                });

                return Transforming
                    ? IdentificadorOrcamento.Cachear(valorCalculado)
                    : valorCalculado();
            }
            set
            {
                _parcelasFormaPagamento = value;
            }
        }
        public string? PedidoCompraCliente { get; set; }
        public double PercentualDesconto { get; set; }
        public double PercentualDescontoAcumulado { get; set; }
        public double PercentualSeguroEntrega { get; set; }
        public IList<PerdaCotacao>? PerdasCotacao
        {
            get
            {
                var valorCalculado = new Func<IList<PerdaCotacao>?>(() =>
                {
                    // Lost quotations are loaded only once and only for a positive order number. A
                    // quote that has no number yet returns whatever list was assigned through the
                    // setter, or null.
                    if (Numero.HasValue && Numero.Value > 0
                        && _perdasCotacao == null)
                    {
                        _perdasCotacao = DomainBaseRepository<PerdaCotacao, IPerdaCotacaoRepository>.Repository.ListarPorPedido(Numero.Value);
                    }

                    return _perdasCotacao;
                });

                return Transforming
                    ? IdentificadorOrcamento.Cachear(valorCalculado)
                    : valorCalculado();
            }
            set { _perdasCotacao = value; }
        }
        public bool PermiteImprimir
        {
            get
            {
                // Printing is blocked only when a blocking parameter is "S" and the quote is in
                // the matching situation. For example, with BLOQUEAR_IMPRESSAO_ORCAMENTO_PENDENTE
                // = "S" and Situacao Pendente the result is false. The same parameter with
                // Situacao AguardandoLiberacao still allows printing unless the other parameter
                // also blocks it.
                return (!Parametro.Igual("BLOQUEAR_IMPRESSAO_ORCAMENTO_AGUARDANDO_LIBERACAO", "S")
                            || Situacao != GalraRo.Comum.SituacaoVenda.AguardandoLiberacao)

                        && (!Parametro.Igual("BLOQUEAR_IMPRESSAO_ORCAMENTO_PENDENTE", "S")
                            || Situacao != GalraRo.Comum.SituacaoVenda.Pendente);
            }
        }

        /// <summary>
        /// Indica se o orçamento possui Cliente.
        /// </summary>
        public virtual bool PossuiCliente => this.Cliente != null && this.Cliente.Codigo > 0;

        /// <summary>
        /// Reads Cliente up to three times. Each read may query the repository when the cached
        /// client is missing or has Codigo 0.
        /// </summary>
        public virtual bool PossuiCPFCNPJCliente => this.Cliente != null && this.Cliente.Codigo > 0 && !string.IsNullOrEmpty(this.Cliente.CpfCnpj);

        public bool PossuiErros
        {
            get
            {
                // True when an ERRO group holds at least one entry. Authorisation is not
                // considered for errors.
                return Inconsistencias != null
                        && Inconsistencias.Any(i => i.Tipo == TipoInconsistenciaOrcamento.ERRO
                                                        && i.Inconsistencias != null
                                                        && i.Inconsistencias.Any());
            }
        }

        public bool PossuiPendencias
        {
            get
            {
                // Only PENDENCIA entries that are not yet authorised count. A group whose entries
                // have all been released yields false.
                return Inconsistencias != null
                        && Inconsistencias.Any(i => i.Tipo == TipoInconsistenciaOrcamento.PENDENCIA
                                                        && i.Inconsistencias != null
                                                        && i.Inconsistencias.Any(a => !a.Autorizado));
            }
        }

        public bool PossuiPerguntas
        {
            get
            {
                // Only PERGUNTA entries that are not yet answered or authorised count, as marked
                // by their Autorizado flag.
                return Inconsistencias != null
                        && Inconsistencias.Any(i => i.Tipo == TipoInconsistenciaOrcamento.PERGUNTA
                                                        && i.Inconsistencias != null
                                                        && i.Inconsistencias.Any(a => !a.Autorizado));
            }
        }

        public IList<Profissional>? Profissionais
        {
            get
            {
                var valorCalculado = new Func<IList<Profissional>?>(() =>
                {
                    // Sale quotes list their professionals from the repository. Other types get an
                    // empty list rather than null.
                    if (TipoOrcamento == TiposOrcamento.Venda)
                    {
                        return Repository.ListarProfissionais(this);
                    }
                    else return new List<Profissional>();
                });

                return Transforming
                     ? IdentificadorOrcamento.Cachear(valorCalculado)
                     : valorCalculado();
            }
        }
        public bool RequisitarFinalidadeVenda { get; set; }
        public GalraRo.Comum.SituacaoVenda? Situacao { get; set; }
        public double SequencialAlteracao { get; set; }
        public bool SomenteLeitura { get; set; }

        public double SubTotal { get; set; }
        public TipoDocumento? TipoDocumento
        {
            get
            {
                var valorCalculado = new Func<TipoDocumento?>(() =>
                {
                    // The document type exists only for sale quotes. Other types yield null.
                    if (TipoOrcamento == TiposOrcamento.Venda)
                    {
                        return Repository.ObterTipoDocumento(this);
                    }
                    else return null;
                });

                return Transforming
                    ? IdentificadorOrcamento.Cachear(valorCalculado)
                    : valorCalculado();
            }
        }
        public string? TipoFrete { get; set; }
        public string? DescricaoTipoFrete { get; set; }
        public TipoOperacaoOrcamento TPO { get; set; }
        public double? TipoOperacao { get; set; }
        public string? TipoOperacaoDescricao { get; set; }
        public bool TipoOperacaoObrigatorio
        {
            // Read on every access, so a change to RESTRINGE_TPO_ORCAMENTO takes effect without
            // reloading the quote.
            get => Parametro.Igual("RESTRINGE_TPO_ORCAMENTO", "S");
        }
        public TiposOrcamento TipoOrcamento { get; set; }
        public string? TipoSaida { get; set; }
        public TransportadoraOrcamento? Transportadora
        {
            get
            {
                var valorCalculado = new Func<TransportadoraOrcamento?>(() =>
                {
                    // The carrier is loaded once and kept in the field. The setter can replace it,
                    // and ObterTransportadora bypasses this cache.
                    if (_transportadora == null)
                    {
                        _transportadora = Repository.ObterTransportadora(this);
                    }

                    return _transportadora;
                });

                return Transforming
                          ? IdentificadorOrcamento.Cachear(valorCalculado)
                          : valorCalculado();
            }
            set { _transportadora = value; }
        }

        public TurnosEntrega? TurnoEntrega { get; set; }

        public virtual bool UsarObservacaoTextoLivreNF { get; set; }
        /// <summary>
        /// Indica se está utilizando plano de pagamento ou não.
        /// </summary>
        public bool UtilizaPlanoPagamento { get; set; }

        /// <summary>
        /// Set by Validar from the result of Rules.Validar.
        /// </summary>
        public bool Valido { get; set; }
        public double ValorAcrescimoFinanceiro { get; set; }

        public double ValorDescontoMercadorias
        {
            // Sums the per-unit discount times the quantity of each item. For example, items with
            // discount 2.5 × 4 and 1 × 10 give 20. The item list is refreshed first and must be
            // non-null for Sum to run.
            get => ObterListaItensAtualizada().Sum(i => i.ValorDesconto * i.Quantidade);
        }

        public double ValorSomaDescontos
        {
            // Header discount plus item discounts; for example, ValorDesconto 50 with 20 on the
            // items gives 70.
            get => ValorDesconto + ValorDescontoMercadorias;
        }

        public double ValorDesconto { get; set; }
        public double ValorDespesasInclusas { get; set; }
        public double ValorFrete { get; set; }
        public double ValorIPI { get; set; }
        public double ValorSeguroEntrega { get; set; }
        public double ValorSubstituicao { get; set; }
        public double ValorTotal { get; set; }
        public double ValorTotalSolicitado { get; set; }
        public double ValorTotalPendente { get; set; }
        /// <summary>
        /// Obtém o valor total das mercadorias do orçamento.
        /// </summary>
        public double ValorTotalMercadorias { get; set; }

        /// <summary>
        /// Obtém o valor total das mercadorias nacionais do orçamento.
        /// </summary>
        public double ValorTotalMercadoriasNacionais { get; set; }

        /// <summary>
        /// Obtém o valor total das mercadorias importadas do orçamento.
        /// </summary>
        public double ValorTotalMercadoriasImportadas { get; set; }

        /// <summary>
        /// Obtém o percentual do desconto sobre as mercadorias nacionais do orçamento.
        /// </summary>
        public double PercentualDescontoSobreMercadoriasNacionais { get; set; }

        /// <summary>
        /// Obtém o percentual do desconto sobre as mercadorias importadas do orçamento.
        /// </summary>
        public double PercentualDescontoSobreMercadoriasImportadas { get; set; }

        /// <summary>
        /// Obtém o valor do desconto sobre as mercadorias nacionais do orçamento.
        /// </summary>
        public double ValorDescontoSobreMercadoriasNacionais { get; set; }

        /// <summary>
        /// Obtém o valor do desconto sobre as mercadorias importadas do orçamento.
        /// </summary>
        public double ValorDescontoSobreMercadoriasImportadas { get; set; }

        public short TipoTratamentoDesconto { get; set; }
        public bool VendaComAutorizado { get; set; }

        /// <summary>
        /// Obter o vendedor do Orçamento.
        /// </summary>
        public Entidades.Vendedor.Vendedor Vendedor { get; set; }

        public IList<Entidades.Vendedor.Vendedor>? Vendedores
        {
            get
            {
                var valorCalculado = new Func<IList<Entidades.Vendedor.Vendedor>?>(() =>
                {
                    // Every type except transfers lists its vendors from the repository. Transfers
                    // get an empty list.
                    if (TipoOrcamento != TiposOrcamento.Transferencias)
                    {
                        return Repository.ListarVendedores(this);
                    }
                    else
                        return new List<Entidades.Vendedor.Vendedor>();
                });

                return Transforming
                     ? IdentificadorOrcamento.Cachear(valorCalculado)
                     : valorCalculado();
            }
        }

        public string? CodigoDepositoDestino { get; set; }
        public string? CodigoDepositoOrigem { get; set; }
        public string? CodigoMensagemTributaria { get; set; }
        public bool OperacaoTributada { get; set; }
        public bool MercadoriaComRetorno { get; set; }
        public string? FormaDePagarPrazoMedioLiberado { get; set; }
        public double PrazoMedioLiberado { get; set; }
        public double FreteLiberado { get; set; }
        public GalraRo.Comum.SituacaoVenda? SituacaoLiberado { get; set; }
        public bool PreencheuPrazoMedioLiberado { get; set; }
        public bool PreencheuFreteLiberado { get; set; }
        /// <summary>
        /// Obtém o código da filial destino da transferência.
        /// </summary>
        public string? FilialDestinoCodigo
        {
            get { return _filialDestinoCodigo; }
            set
            {
                // A changed code drops the cached destination client, so the next FilialDestino
                // read loads the matching one. Assigning the same code keeps the cache.
                if (_filialDestinoCodigo != value)
                    _filialDestinoTransferencia = null;

                _filialDestinoCodigo = value;
            }
        }

        /// <summary>
        /// Obtém o cliente da filial destino da transferência.
        /// </summary>
        public virtual Entidades.Cliente.Cliente? FilialDestino
        {
            get
            {
                var valorCalculado = new Func<Entidades.Cliente.Cliente?>(() =>
                {
                    // Only transfers have a destination branch. The cached client is reused unless
                    // it is missing or has Codigo 0.
                    if (TipoOrcamento == TiposOrcamento.Transferencias)
                    {
                        if (_filialDestinoTransferencia == null || _filialDestinoTransferencia.Codigo == 0)
                        {
                            _filialDestinoTransferencia = ClienteOrcamento.Repository.ObterFilialDestino(this);
                        }

                        return _filialDestinoTransferencia;
                    }
                    else
                    {
                        return null;
                    }
                });

                return Transforming
                    ? IdentificadorOrcamento.Cachear(valorCalculado)
                    : valorCalculado();
            }
        }

        /// <summary>
        /// The maximum payment-method discount comes from the DESCONTO_MAXIMO parameter for the
        /// current CodigoFormaPagamento. It applies only when both discount parameters checked by
        /// TratarDescontosAdicionais are "S"; otherwise it is 0.
        /// </summary>
        public virtual double DescontoMaximoFormaPagamentoOriginal => TratarDescontosAdicionais()
                        ? Parametro.Obter("DESCONTO_MAXIMO", CodigoFormaPagamento).ToDouble()
                        : 0;

        /// <summary>
        /// The freight discount applies only when additional discounts are enabled and the
        /// carrier's TipoFrete equals the character code of PorContaDestinatario. A missing carrier
        /// makes the comparison false, giving 0.
        /// </summary>
        public virtual double DescontoFretePorContaDestinatarioOriginal => TratarDescontosAdicionais()
                                                                            && Transportadora?.TipoFrete == GalraRo.Core.Enums.EnumHelper.GetCharValue(GalraRo.Comum.TipoFrete.PorContaDestinatario).ToString()
                                                                            ? Parametro.Obter("DESCTO_FRETE_FOB").ToDouble()
                                                                            : 0;

        /// <summary>
        /// The sales-band discount is computed from the items and the branch bands only when
        /// additional discounts are enabled.
        /// </summary>
        public virtual double DescontoPorFaixaValorVendaOriginal => TratarDescontosAdicionais()
                                                                        ? ObterDescontoPorFaixaValorVendaOriginal()
                                                                        : 0;

        /// <summary>
        /// Takes ValorNumerico from the first client additive whose data code matches the no-offer
        /// discount code. With no client, no additives or no match, the result is 0; the with-offer
        /// property below follows the same rule.
        /// </summary>
        public virtual double DescontoAdicionalProdutoSemOfertaOriginal =>
            this.Cliente?.Aditivos?.Where(a => a.DadoAdicional?.Codigo == DadoAdicionalDescontoOferta.SemOFerta.ToInt32())?.FirstOrDefault()?.ValorNumerico ?? 0;
        public virtual double DescontoAdicionalProdutoComOfertaOriginal =>
            this.Cliente?.Aditivos?.Where(a => a.DadoAdicional?.Codigo == DadoAdicionalDescontoOferta.ComOferta.ToInt32())?.FirstOrDefault()?.ValorNumerico ?? 0;

        /// <summary>
        /// These applied discounts are set through Rules. ValidarDescontosAdicionais compares each
        /// one with its ...Original counterpart and rejects any that is larger.
        /// </summary>
        public double DescontoMaximoFormaPagamento { get; set; }
        public double DescontoFretePorContaDestinatario { get; set; }
        public double DescontoPorFaixaValorVenda { get; set; }
        public double DescontoAdicionalProdutoSemOferta { get; set; }
        public double DescontoAdicionalProdutoComOferta { get; set; }
        public bool CalendarioCapacidadeCarga { get; set; }
        public List<GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.CapacidadeCarga.DataEncaixeCapacidadeCarga>? DataEncaixeCapacidadeCarga { get; set; }


        /// <summary>
        /// Método para informar se o orçamento possui itens ou não.
        /// </summary>
        /// <returns>True caso possua e False se ele não possuir.</returns>
        public bool PossuiItens()
        {
            // Checks only the items already held in memory and does not sync with the repository,
            // unlike ItensOrcamento.
            return _itensOrcamento != null
                        && _itensOrcamento.Count > 0;
        }

        /// <summary>
        /// Método para adicionar um produto em um objeto modelo de orçamento.
        /// </summary>
        public void AdicionarItem(GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento.CriarItemOrcamentoContract produto, bool atualizarTotais, bool atualizarIndices = true, bool definirPreco = false)
        {
            // A null product is ignored without error.
            if (produto == null)
                return;

            bool vendaSobEncomenda = false;
            // Paint products are matched by product plus colour, and all others by product code
            // alone. Both checks refresh the item list before looking.
            var jaExiste = produto.CorTinta != null ? ProdutoAdicionado(produto.Codigo, produto.CorTinta.Codigo) : ProdutoAdicionado(produto.Codigo);

            ItemOrcamento? item = null;

            // With IncrementarQuantidade, a repeated product raises the quantity of its last
            // matching line instead of creating a new line.
            if (jaExiste
                && (produto.AcaoProdutoRepetido == AcaoProdutoRepetido.IncrementarQuantidade))
            {
                var itens = ObterListaItensAtualizada();

                // For paint, only lines whose class is "itempedidovenda", compared
                // case-insensitively, are candidates. LastOrDefault picks the newest of several
                // matches.
                item = produto.CorTinta == null
                           ? itens.LastOrDefault(i => i.Codigo == produto.Codigo)
                           : itens.LastOrDefault(i => i.CodigoProdutoTinta == produto.Codigo
                                                      && i.CodigoCorTinta == produto.CorTinta.Codigo
                                                      && i.Classe.ToLower() == "itempedidovenda");

                // Remembers whether the line being incremented was already made-to-order. The
                // final message check uses this so it does not report that product again.
                if (item != null)
                    vendaSobEncomenda = item.VendaSobEncomenda;

                item?.IncrementarQuantidadeMenorFracao(produto.Quantidade);
            }

            // A new line is created when the product is new, when the action is not
            // IncrementarQuantidade, or when no matching line was found. Paint goes through
            // AdicionarItemTinta, which does not receive atualizarTotais or definirPreco.
            if (item == null)
            {
                item = produto.CorTinta == null
                           ? Rules.AdicionarItem(this, produto, atualizarTotais, definirPreco)
                           : Rules.AdicionarItemTinta(this, produto);
            }

            // When the rules create no item there is nothing to index or annotate.
            if (item == null)
                return;

            // Pulls in the line the rules just created so that the count used for Index includes
            // it.
            AtualizarListaItens();

            // The new line gets the list count as its index, placing it last; for example, the
            // third line gets Index 3.
            if (atualizarIndices)
                item.Index = ItensOrcamento_(false).Count;

            if (!string.IsNullOrEmpty(produto.Ambiente))
                item.AtualizarAmbiente(produto.Ambiente);

            // Reports made-to-order lines except when an existing made-to-order line was only
            // incremented. Each code is appended after two non-breaking spaces and a dash for
            // display.
            if (item.VendaSobEncomenda && !(jaExiste && (produto.AcaoProdutoRepetido == AcaoProdutoRepetido.IncrementarQuantidade) && vendaSobEncomenda))
                _mensagemProdutoIncluidoSobEncomenda = _mensagemProdutoIncluidoSobEncomenda.ConcatenarComQuebraLinha("&nbsp;&nbsp;- " + item.CodigoProduto);
        }
        public void TratamentosEspecificosRestAposAdicionarItens()
        {
            Rules.TratamentosEspecificosRestAposAdicionarItens(this);
        }

        public void AdicionarItens(IList<GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento.CriarItemOrcamentoContract> produtos, bool definirPreco = false)
        {
            // Cleared before the batch so the final made-to-order message lists only products
            // added in this call.
            _mensagemProdutoIncluidoSobEncomenda = string.Empty;

            if (produtos == null
                || !produtos.Any())
                return;

            var erros = new StringBuilder();
            string restantes = string.Empty;
            bool vendaSobEncomenda = false;
            // The item snapshot is taken once. Lines created during the loop are not in it, so two
            // IncrementarQuantidade entries for a product that is not yet in the quote do not find
            // each other.
            var itens = ObterListaItensAtualizada();
            var ambiente = string.Empty;
            var index = 0;
            // index is 1-based and is used in error text and to pick the environment from the
            // first product.
            foreach (CriarItemOrcamentoContract produto in produtos)
            {
                index++;
                try
                {
                    ItemOrcamento? item = null;
                    // With REST and price definition, each product is added individually and a
                    // blank code is rejected, for example "3 - Codigo do produto não foi
                    // informado" for the third entry.
                    if (definirPreco && Core.FenixConfig.Sistema.Equals("REST"))
                    {
                        if (produto.Codigo == string.Empty)
                            throw new GalraRo.Core.Exceptions.DomainLayerException($"{index} - Codigo do produto não foi informado");
                        AdicionarItem(produto, atualizarTotais: false, atualizarIndices: true, definirPreco: definirPreco);
                    }
                    else
                    {
                        // With IncrementarQuantidade, only an existing line is incremented. When
                        // no line matches, nothing is added for that product.
                        if (produto.AcaoProdutoRepetido == AcaoProdutoRepetido.IncrementarQuantidade)
                        {
                            item = produto.CorTinta == null
                                ? itens.LastOrDefault(i => i.Codigo == produto.Codigo)
                                : itens.LastOrDefault(i => i.CodigoProdutoTinta == produto.Codigo
                                                            && i.CodigoCorTinta == produto.CorTinta.Codigo
                                                            && i.Classe.ToLower() == "itempedidovenda");

                            if (item != null)
                                vendaSobEncomenda = item.VendaSobEncomenda;

                            item?.IncrementarQuantidadeMenorFracao(produto.Quantidade);
                        }
                        else if (produto.CorTinta != null)
                        {
                            // Paint products are added one at a time because they need colour
                            // matching.
                            AdicionarItem(produto, atualizarTotais: false, atualizarIndices: true, definirPreco: definirPreco);
                        }
                        else
                        {
                            // Other products are deferred into one batched rules call. The
                            // environment comes from the first product only if that product
                            // reaches this branch.
                            if (index == 1)
                                ambiente = produto.Ambiente;

                            if (restantes != string.Empty)
                                restantes += "|";

                            // Builds a pipe-separated list of "code;quantity;delivery type"
                            // triples, for example "A1;2;X|B7;1;Y" for two products.
                            restantes += $"{produto.Codigo};{produto.Quantidade.ToString()};{produto.TipoEntregaPedido}";
                        }

                    }
                }
                catch (GalraRo.Core.Exceptions.DomainLayerException de)
                {
                    // Domain errors are collected so the rest of the batch continues. In REST
                    // price-definition mode the first error aborts the batch with the product code
                    // added to the message.
                    erros.AppendLine(de.Message);
                    if (definirPreco && Core.FenixConfig.Sistema.Equals("REST"))
                        throw new GalraRo.Core.Exceptions.DomainLayerException($"Ocorreu erro ao inserir produto [{produto.Codigo}] - Erro: {de.Message}");
                }
            }

            if (restantes != string.Empty)
                Rules.AdicionarVariosItem(this, restantes, ambiente);

            // Totals are recalculated once after the whole batch, not per product.
            AtualizarTotais();

            // Geração de alerta de entregas pendentes
            if (!Core.FenixConfig.Sistema.Equals("REST")
                && Parametro.Igual("EXIBIR_MSG_ALERTA_ENTREGA_PENDENTE_ORCAMENTO", "S"))
            {
                // The pending-delivery warning covers every product code sent in the batch,
                // including those that were only incremented.
                var codigosProdutos = produtos != null ? produtos.Select(i => i.Codigo).ToList() : null;
                if (PossuiCliente
                    && (codigosProdutos != null ? codigosProdutos.Any() : false))
                {
                    var itensPendentesEntrega = DomainBaseRepository<ItemPedido, IItemPedidoRepository>.Repository.ListarPendentesEntregaPorClienteProdutos(Cliente.Codigo, codigosProdutos);

                    if (itensPendentesEntrega != null
                        && (itensPendentesEntrega != null ? itensPendentesEntrega.Any() : false))
                    {
                        // A single pending item gives singular text. More than one inserts "(s)"
                        // after each noun.
                        var plural = itensPendentesEntrega.Count > 1 ? "(s)" : string.Empty;

                        erros.AppendLine($"Este cliente possui entrega{plural} pendente{plural} para o{plural} produto{plural}:");

                        foreach (var item in itensPendentesEntrega)
                        {
                            erros.AppendLine($"Produto: {item.Produto.Codigo} - Pedido: {item.Pedido.Numero} - Quantidade: {item.Quantidade}");
                        }
                    }
                }
            }

            if (erros.Length > 0)
                DomainLayerException.Throw<ItensTotaisOrcamentoContract>(erros.ToString(), this);

            if (!definirPreco && _mensagemProdutoIncluidoSobEncomenda != string.Empty)
                DomainLayerException.Throw<ItensTotaisOrcamentoContract>("Produto(s) incluído(s) Sob Encomenda:<br>" + _mensagemProdutoIncluidoSobEncomenda, this);
        }

        /// <summary>
        /// Asks the repository for the items that changed and merges them into the in-memory list.
        /// </summary>
        public void AtualizarListaItens()
        {
            var itensAlteradosDll = Repository.ListarItensAlteradosDll(this);

            if (itensAlteradosDll != null)
            {
                foreach (var item in itensAlteradosDll)
                {
                    ItemOrcamento? itemExistente = null;

                    if (_itensOrcamento != null)
                        itemExistente = _itensOrcamento.Where(i => i.Identificador == item.Identificador)
                                                       .SingleOrDefault();
                    else
                        _itensOrcamento = new List<ItemOrcamento>();

                    // Each merged item points back to this quote before it is stored.
                    item.Orcamento = this;
                    if (itemExistente == null)
                    {
                        _itensOrcamento.Add(item);
                    }
                    else
                    {
                        // An updated item replaces the old one at the same position, so ordering
                        // is kept until reindexing.
                        for (int i = 0; i < _itensOrcamento.Count; i++)
                        {
                            if (_itensOrcamento[i].Identificador == item.Identificador)
                            {
                                _itensOrcamento[i] = item;
                                break;
                            }
                        }
                    }
                }

                // Reindexing and alert refresh run only when something actually changed, which
                // avoids the pending-delivery query on idle syncs.
                if (itensAlteradosDll.Count > 0)
                {
                    AtualizarIndicesItens();
                    AtualizarAlertas();
                }
            }
        }

        /// <summary>
        /// Same refresh as ItensOrcamento_ but never cached, and the stock step is skipped when the
        /// list is null.
        /// </summary>
        public IList<ItemOrcamento>? ObterListaItensAtualizada()
        {
            AtualizarListaItens();
            if (!Core.FenixConfig.Sistema.Equals("REST")
                && _itensOrcamento != null)
            {
                AtualizarListaEstoqueProduto();
            }
            return _itensOrcamento;
        }

        public void AdicionarProdutoForaEstoque(ProdutoForaEstoqueContract produto)
        {
            if (produto == null)
                return;

            // The rules create the out-of-stock item, and it is indexed last using the refreshed
            // list count.
            ItemOrcamento item = Rules.AdicionarProdutoForaEstoque(this, produto);

            item.Index = ItensOrcamento_(false).Count;
        }

        /// <summary>
        /// Método para adicionar vários produtos fora estoque para o objeto modelo do orçamento.
        /// </summary>
        public void AdicionarProdutosForaEstoque(IList<ProdutoForaEstoqueContract> produtos)
        {
            // A null or empty list is ignored. Otherwise each product goes through
            // AdicionarProdutoForaEstoque, which re-syncs the list every time.
            if (produtos == null
                || !produtos.Any())
                return;

            foreach (ProdutoForaEstoqueContract produto in produtos)
                AdicionarProdutoForaEstoque(produto);
        }

        /// <summary>
        /// Método para adicionar profissionais para o objeto modelo do orçamento.
        /// </summary>
        public void AdicionarProfissionais(IList<ProfissionalContract> profissionais)
        {
            Rules.AdicionarProfissionais(this, profissionais);
        }

        /// <summary>
        /// Método para adicionar vendedores adicionais para o orçamento.
        /// </summary>
        public void AdicionarVendedores(IList<VendedorContract> vendedores, string senhaVendedor)
        {
            Rules.AdicionarVendedores(this, vendedores, senhaVendedor);
        }

        /// <summary>
        /// Método para atualizar o conteúdo do objeto modelo quando este for nulo.
        /// </summary>
        public void Atualizar()
        {
            // Reloads the quote's own data from the repository into this instance.
            Repository.CarregarOrcamento(this);
        }

        public void AtualizarTpo(int oidTpo)
        {
            Rules.AtualizarTpo(this, oidTpo);
        }

        /// <summary>
        /// Método para atualizar os dados do orçamento.
        /// </summary>
        public void Atualizar(OrcamentoContract orcamentoContract)
        {
            Rules.AtualizarDadosOrcamento(this, orcamentoContract);
        }

        /// <summary>
        /// Método para atualizar os alertas do orçamento
        /// </summary>
        private void AtualizarAlertas()
        {
            AtualizarAlertasEntregaPendente();
        }


        /// <summary>
        /// Método para atualizar os alertas de entrega pendente dos produtos no orçamento
        /// </summary>
        private void AtualizarAlertasEntregaPendente()
        {
            // Pending-delivery alerts are produced only outside REST and only when
            // EXIBIR_MSG_ALERTA_ENTREGA_PENDENTE_ORCAMENTO is "S".
            if (Core.FenixConfig.Sistema.Equals("REST")
                     || !Parametro.Igual("EXIBIR_MSG_ALERTA_ENTREGA_PENDENTE_ORCAMENTO", "S"))
                return;

            var codigosProdutos = _itensOrcamento?.Select(i => i.Codigo)?.ToList();

            // Without a client with a positive code, or without items, there is nothing to look
            // up.
            if (!PossuiCliente || !(codigosProdutos?.Any() ?? false))
                return;

            IList<ItemPedido> itensPendentesEntrega = DomainBaseRepository<ItemPedido, IItemPedidoRepository>.Repository.ListarPendentesEntregaPorClienteProdutos(this.Cliente.Codigo, codigosProdutos);
            if (!(itensPendentesEntrega?.Any() ?? false))
                return;

            // Each pending order item flags the first quote line with the same product code as
            // critical. Later lines of the same product are not flagged.
            foreach (var itemPedido in itensPendentesEntrega)
            {
                var itemOrcamento = _itensOrcamento?.FirstOrDefault(i => i.Codigo == itemPedido.Produto.Codigo);

                itemOrcamento?.AdicionarAlerta(TipoAlertaItemOrcamento.Critico, "Entrega pendente");
            }
        }

        public void AtualizarAmbienteItem(int identificadorItem, string ambiente)
        {
            // Looks only in the in-memory list. An unknown identifier is ignored.
            ItemOrcamento? item = ObterItem(identificadorItem);

            if (item == null)
                return;

            item.AtualizarAmbiente(ambiente);
        }

        /// <summary>
        /// Método para atualizar os dados do cliente para o objeto modelo do orçamento.
        /// </summary>
        public void AtualizarCliente(int codigoCliente, bool validarCliente = true, string? senha = null, string? senhaVendedorRelacionado = null, bool userMessages = true, string codigoFilial = "", bool atualizarClienteMais = false)
        {
            // Validation can throw the aggregated client exception before any change is made to
            // the quote.
            if (validarCliente)
                ValidarCliente(codigoCliente, senha, senhaVendedorRelacionado, codigoFilial);

            Rules.AtualizaClienteOrcamento(this, codigoCliente, senha, senhaVendedorRelacionado, userMessages, atualizarClienteMais);
            Rules.AtualizarTotaisOrcamento(this);

            // Clears the cached client after the rules switched it, so the next Cliente read loads
            // the new one.
            _cliente = null;
            // Sale quotes reload their payment method because it may depend on the client.
            if (TipoOrcamento == TiposOrcamento.Venda)
                Repository.CarregarFormaPagamento(this);
        }

        /// <summary>
        /// Método para atualizar os dados de faturamento do orçamento.
        /// </summary>
        public void AtualizarDadosFaturamentoOutrasSaidas(DadosFaturamentoOutrasSaidasContract dadosFaturamento)
        {
            // Outputs-type data is accepted only for OutrasSaidas quotes; any other type throws.
            if (TipoOrcamento != TiposOrcamento.OutrasSaidas)
                throw new GalraRo.Core.Exceptions.DomainLayerException("Operação inválida. O orçamento não é do tipo Outras Saídas");

            Rules.AtualizarDadosFaturamentoOutrasSaidas(this, dadosFaturamento);
        }

        /// <summary>
        /// Método para atualizar os dados de faturamento de transferência do orçamento.
        /// </summary>
        public void AtualizarDadosFaturamentoTransferencia(DadosDestinoTransferenciaContract dadosDestinoTransferencia)
        {
            // Transfer destination data is accepted only for transfer quotes.
            if (TipoOrcamento != TiposOrcamento.Transferencias)
                throw new GalraRo.Core.Exceptions.DomainLayerException("Operação inválida. O orçamento não é do tipo Transferência");

            Rules.AtualizarDadosFaturamentoTransferencia(this, dadosDestinoTransferencia);
        }

        /// <summary>
        /// Método para atualizar os endereços do orçamento.
        /// </summary>
        public void AtualizarEnderecos(IList<GalraRo.Comum.Contratos.EnderecoContract> enderecos)
        {
            Rules.AtualizarEnderecos(this, enderecos);
        }

        /// <summary>
        /// Método para atualizar dados de endereço do orçamento.
        /// </summary>
        public void AtualizarEnderecos()
        {
            Rules.AtualizarEnderecos(this);
        }

        public void AtualizarEntrega(DateTime? dataPrevisaoEntrega, DateTime? dataMarcadaEntrega, TurnosEntrega? turnoEntrega,
                                    bool entregaPosterior, bool expedicaoExpressa)
        {
            // Midnight of today is the limit, so today's date is accepted and any earlier day is
            // rejected. A time earlier today is still accepted, because only times before midnight
            // fail.
            DateTime dataAtual = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);

            if (dataPrevisaoEntrega.HasValue && dataPrevisaoEntrega.Value < dataAtual)
                throw new GalraRo.Core.Exceptions.DomainLayerException("O campo \"Data Prevista\" não pode ser menor do que a data atual.");

            if (dataMarcadaEntrega.HasValue && dataMarcadaEntrega.Value < dataAtual)
                throw new GalraRo.Core.Exceptions.DomainLayerException("O campo \"Data Marcada\" não pode ser menor do que a data atual.");

            Rules.AtualizarEntrega(this, dataPrevisaoEntrega, dataMarcadaEntrega, turnoEntrega, entregaPosterior, expedicaoExpressa);
        }

        public void ReplicarDatas(DateTime dataAlterar, bool alterarDataPrevista)
        {
            Rules.ReplicarDatas(this, dataAlterar, alterarDataPrevista);
        }

        public void AtualizarFinalidade(string finalidadeVenda)
        {
            Rules.AtualizarFinalidade(this, finalidadeVenda);
        }

        /// <summary>
        /// Método para atualizar a forma de pagamento do orçamento.
        /// </summary>
        /// <param name="codigoFormaPagamento">Código da forma de pagamento.</param>
        /// <param name="codigoTipoDocumento">Código do Tipo de Documento.</param>
        public void AtualizarFormaPagamento(int codigoFormaPagamento, int? codigoTipoDocumento, bool validar = false, int? quantidadeParcelas = null)
        {
            // The codes are stored on the entity before the rules run, so the rules see the new
            // values.
            CodigoFormaPagamento = codigoFormaPagamento;
            CodigoTipoDocumento = codigoTipoDocumento;

            Rules.AtualizarFormaPagamentoOrcamento(this, codigoFormaPagamento, codigoTipoDocumento, validar, quantidadeParcelas);

            // Installments depend on the payment method, so the stored plan and list are dropped.
            LimparParcelas();
        }

        public void AtualizarInconsistencias()
        {
            Inconsistencias = ListarInconsistencias();
        }

        /// <summary>
        /// Empty or missing item lists are left untouched.
        /// </summary>
        public void AtualizarIndicesItens()
        {
            if (_itensOrcamento == null
                || !_itensOrcamento.Any())
                return;

            // OrderBy is stable, so items with equal OrdemItem keep their current relative order.
            // The list is replaced with a new List object.
            _itensOrcamento = _itensOrcamento.OrderBy(i => i.OrdemItem).ToList();

            for (int i = 0; i < _itensOrcamento.Count; i++)
            {
                var iti = _itensOrcamento[i];
                iti.Index = i + 1;
                // Index becomes the 1-based position. An OrdemItem of 0 is replaced by that index.
                // For example, OrdemItem values 0, 5 and 2 sort to 0, 2, 5, get Index 1, 2, 3, and
                // end with OrdemItem 1, 2, 5.
                iti.OrdemItem = iti.OrdemItem == 0 ? iti.Index : iti.OrdemItem;
            }
        }

        /// <summary>
        /// Método para atualizar as quantidades e frete dos itens do orçamento.
        /// </summary>
        public ItemOrcamento? AtualizarItem(ItemOrcamentoContract item)
        {
            // A null contract or an identifier not found in memory returns null with no change.
            if (item == null)
                return null;

            ItemOrcamento? itemExistente = ObterItem(item.Identificador);

            if (itemExistente == null)
                return null;

            itemExistente.Atualizar(item);
            return itemExistente;
        }

        public IList<ItemOrcamento>? AtualizarItens(IList<ItemOrcamentoContract> itens)
        {
            if (itens == null)
                return null;

            // Unknown identifiers are skipped silently. The list is reindexed once after all
            // updates.
            foreach (ItemOrcamentoContract item in itens)
            {
                ItemOrcamento? itemExistente = ObterItem(item.Identificador);

                if (itemExistente != null)
                    itemExistente.Atualizar(item);
            }

            AtualizarIndicesItens();
            return _itensOrcamento;
        }

        /// <summary>
        /// Método para atualizar apenas uma parcela do orçamento.
        /// </summary>
        public void AtualizarParcela(ParcelaContract parcela)
        {
            // Amounts of zero or less and missing due dates are rejected before the rules are
            // called.
            if (parcela.Valor <= 0)
                throw new GalraRo.Core.Exceptions.DomainLayerException("Valor não pode ser menor ou igual a zero.");

            if (!parcela.Vencimento.HasValue)
                throw new GalraRo.Core.Exceptions.DomainLayerException("Vencimento da parcela não foi informado.");

            // Codigo 0 marks a new installment, which is added; any other code updates an existing
            // one.
            if (parcela.Codigo != 0)
                Rules.AtualizarParcela(this, parcela);
            else
                Rules.AdicionarParcela(this, parcela);

            LimparParcelas();
        }

        public void AtualizarParcelaContrato(ParcelaContract parcela)
        {
            Rules.AtualizarParcelaContrato(this, parcela);
        }

        /// <summary>
        /// Loads the plan directly into the field, whatever the quote type.
        /// </summary>
        public void AtualizarParcelamento()
        {
            _parcelamento = Repository.ObterParcelamento(this);
        }

        public void AtualizarPerdaCotacao()
        {
            // Reading PerdasCotacao may load it from the repository first.
            if (PerdasCotacao == null
                || !PerdasCotacao.Any())
                return;

            foreach (var perdaCotacao in PerdasCotacao)
            {
                // Records not yet linked to an order, with NumeroPedido or Codigo 0, are stamped
                // with the quote number and saved. Salvar calls this after the quote itself has
                // been saved.
                if ((perdaCotacao.NumeroPedido == 0 || perdaCotacao.Codigo == 0)
                    && Numero.HasValue)
                {
                    perdaCotacao.NumeroPedido = Numero.Value;
                    perdaCotacao.Salvar();
                }
            }
        }

        /// <summary>
        /// Método para atualizar o atributo informando se é necessário recalcular as parcelas ou não.
        /// </summary>
        /// <param name="recalcular">True caso precise recalcular e False caso contrário.</param>
        public void AtualizarRecalcularParcelas(bool recalcular)
        {
            Rules.AtualizarRecalcularParcelas(this, recalcular);
        }

        public void AtualizarRecalcularVencimentoNoFaturamento(bool recalcular)
        {
            Rules.AtualizarRecalcularVencimentoNoFaturamento(this, recalcular);
        }

        public void AtualizarTotais()
        {
            Rules.AtualizarTotaisOrcamento(this);
        }

        /// <summary>
        /// Iniciando objeto do orçamento.
        /// </summary>
        public static Orcamento Criar(int oidFilial, string codigoVendedor, TiposOrcamento tipoOrcamento = TiposOrcamento.Venda, int oidReferencia = 0)
        {
            // Builds a new quote for the branch and vendor through the rules. The default type is
            // a sale.
            return Rules.IniciarOrcamento(oidFilial, codigoVendedor, tipoOrcamento, oidReferencia);
        }

        /// <summary>
        /// Método para definir os dados do E-Commerce.
        /// </summary>
        /// <param name="numeroPedidoECommerce">Numero pedido do e-Commerce</param>
        /// <param name="oidOrigemPedidoECommerce">Identificador da origem do pedido do e-Commerce</param>
        /// <param name="emailPedido">Email de origem do pedido</param>
        /// <param name="oidMarketPlace">Código do MarketPlace no APP_MARKETPLACE</param>
        public void DefinirDadosECommerce(string numeroPedidoECommerce, int? oidOrigemPedidoECommerce, string emailPedido, int? oidMarketPlace = 0)
        {
            // A null marketplace id is passed as 0.
            Rules.DefinirDadosECommerce(this, numeroPedidoECommerce, oidOrigemPedidoECommerce, emailPedido, oidMarketPlace.GetValueOrDefault());
        }

        public void DefinirDepositoOrigem(string? codigoDepositoOrigem)
        {
            // A null deposit code is passed as an empty string.
            Rules.DefinirDepositoOrigem(this, codigoDepositoOrigem ?? string.Empty);
        }

        /// <summary>
        /// Método para definir o Indicador de Presença do orçamento.
        /// </summary>
        /// <param name="indicadorPresenca">Código do Indicador de Presença</param>
        public void DefinirIndicadorPresenca(string? indicadorPresenca)
        {
            Rules.DefinirIndicadorPresenca(this, indicadorPresenca);
        }

        /// <summary>
        /// Método para definir informações de observação para o orçamento.
        /// </summary>
        public void DefinirObservacoes(string? observacao, string? observacaoNotaFiscal, bool? usarObservacaoTextoLivreNotaFiscal)
        {
            Rules.DefinirObservacoes(this, observacao, observacaoNotaFiscal, usarObservacaoTextoLivreNotaFiscal);
        }

        /// <summary>
        /// Método para definir a finalidade do pedido.
        /// </summary>
        /// <param name="finalidadeOrcamento">Finalidade do orçamento informado.</param>
        public void DefinirFinalidade(FinalidadeOrcamento finalidadeOrcamento)
        {
            Rules.DefinirFinalidade(this, finalidadeOrcamento);
        }

        /// <summary>
        /// Método para definir a data de validade do orçamento.
        /// </summary>
        /// <param name="dataValidade">Data de validade do orçamento.</param>
        public void DefinirDataValidade(DateTime dataValidade)
        {
            Rules.DefinirDataValidade(this, dataValidade);
        }

        /// <summary>
        /// Método para definir o Autorizado da venda.
        /// </summary>
        /// <param name="definirAutorizado">Objeto contendo os dados do Autorizado.</param>
        public void DefinirAutorizado(DefinirAutorizadoEntradaContract definirAutorizado)
        {
            Rules.DefinirAutorizado(this, definirAutorizado);
        }

        /// <summary>
        /// Método para definir o código da carência do plano de pagamento do orçamento.
        /// </summary>
        public DocumentoPlanoPagamento DefinirCarenciaPlanoPagamento(int? codigoCarencia)
        {
            Rules.DefinirCarenciaPlanoPagamento(this, codigoCarencia);

            // After the grace period changes, the refreshed plan document is read back and
            // returned.
            return Repository.ObterDocumentoPlanoPagamento(this);
        }

        /// <summary>
        /// Método para definir o valor das despesas inclusas no orçamento.
        /// </summary>
        /// <param name="valorDespesasInclusas">Valor das despesas inclusas.</param>
        public void DefinirDespesasInclusas(double valorDespesasInclusas)
        {
            // As with the other money setters, the stored installments are dropped after the rules
            // update so they are rebuilt from the new totals.
            Rules.DefinirDespesasInclusas(this, valorDespesasInclusas);
            LimparParcelas();
        }

        /// <summary>
        /// Método para definir o código do documento de entrada relacionado ao orçamento.
        /// </summary>
        /// <param name="codigoDocumentoEntrada">Código de documento de entrada.</param>
        public void DefinirDocumentoEntrada(int? codigoDocumentoEntrada)
        {
            Rules.DefinirDocumentoEntrada(this, codigoDocumentoEntrada);
        }

        /// <summary>
        /// Método para definir informações do frete em carga do orçamento.
        /// </summary>
        public void DefinirFreteCarga(FreteContract frete)
        {
            Rules.DefinirFreteCarga(this, frete);
        }

        /// <summary>
        /// Método para definir o indicador do orçamento referente ao sub indicador de fornecedor.
        /// </summary>
        /// <param name="indicador">Objeto contendo os dados do Inidicador.</param>
        public void DefinirIndicador(IndicadorOrcamentoContract indicador)
        {
            Rules.DefinirIndicador(this, indicador);
        }

        /// <summary>
        /// Método para definir a parcela do plano de pagamento do orçamento.
        /// </summary>
        public void DefinirParcelaPlanoPagamento(int? codigoParcela)
        {
            Rules.DefinirParcelaPlanoPagamento(this, codigoParcela);
        }

        /// <summary>
        /// Método para definir o percentual do desconto informado no orçamento
        /// </summary>
        /// <param name="percentualDesconto">Percentual de desconto.</param>
        public void DefinirPercentualDesconto(double? percentualDesconto)
        {
            Rules.DefinirPercentualDesconto(this, percentualDesconto);
            LimparParcelas();
        }

        /// <summary>
        /// Método para definir o desconto no orçamento
        /// </summary>
        /// <param name="valor">Valor do Desconto.</param>
        /// <param name="tipo">Tipo do Desconto.</param>
        public void DefinirDescontoSobreMercadorias(double? valor, string? tipo)
        {
            Rules.DefinirDescontoSobreMercadorias(this, valor, tipo);
            LimparParcelas();
        }

        /// <summary>
        /// Método para definir o percentual do desconto acumulado da campanha do orçamento.
        /// </summary>
        /// <param name="percentualDescontoAcumulado">Percentual de desconto acumulado.</param>
        public void DefinirPercentualDescontoAcumulado(double? percentualDescontoAcumulado)
        {
            Rules.DefinirPercentualDescontoAcumulado(this, percentualDescontoAcumulado);
            LimparParcelas();
        }

        /// <summary>
        /// Método para definir o percentual do seguro de entrega do orçamento.
        /// </summary>
        /// <param name="percentualSeguroEntrega">Percentual de seguro de entrega.</param>
        public void DefinirPercentualSeguroEntrega(double percentualSeguroEntrega)
        {
            Rules.DefinirPercentualSeguroEntrega(this, percentualSeguroEntrega);
            LimparParcelas();
        }

        /// <summary>
        /// Método para definir o código do plano de pagamento do orçamento.
        /// </summary>
        public void DefinirPlanoPagamento(int codigoPlanoPagamento)
        {
            Rules.DefinirPlanoPagamento(this, codigoPlanoPagamento);
            var listaParcelas = Repository.ListarParcelasPlanoPagamento(this, codigoPlanoPagamento);

            // The plan change reloads the plan into the field rather than clearing it.
            AtualizarParcelamento();
        }

        /// <summary>
        /// Método para definir o código do plano de pagamento do orçamento.
        /// </summary>
        public void DefinirPlanoPagamentoComEntrada(bool comEntrada)
        {
            Rules.DefinirPlanoPagamentoComEntrada(this, comEntrada);
        }

        /// <summary>
        /// Método para definir o código do plano de pagamento do orçamento.
        /// </summary>
        public void DefinirPlanoPagamentoValorEntrada(double valorEntrada)
        {
            Rules.DefinirPlanoPagamentoValorEntrada(this, valorEntrada);
        }

        public void GerarParcelasPlanoPagamento(GerarParcelasContract gerarParcelasContract)
        {
            Rules.GerarParcelasPlanoPagamento(this, gerarParcelasContract);
            LimparParcelas();
        }

        /// <summary>
        /// Método para definir o tipo de entrega de um item de orçamento.
        /// </summary>
        public void DefinirTipoEntregaCargaItemOrcamento(TipoEntregaOrcamentoContract tipoEntrega)
        {
            Rules.DefinirTipoEntregaCargaItemOrcamento(this, tipoEntrega);
        }

        /// <summary>
        /// Método para definir a transportadora do orçamento.
        /// </summary>
        public void DefinirTransportadora(TransportadoraOrcamentoContract transportadora, bool importacaoMarketPlace = false)
        {
            Rules.DefinirTransportadora(this, transportadora, importacaoMarketPlace);
        }

        /// <summary>
        /// Método para definir o roteiro padrão do orçamento.
        /// </summary>
        public void DefinirRoteiroPadrao(string codigoRoteiroPadrao)
        {
            Rules.DefinirRoteiroPadrao(this, codigoRoteiroPadrao);
        }

        /// <summary>
        /// Método para definir o valor de acréscimo financeiro no orçamento.
        /// </summary>
        /// <param name="valorAcrescimoFinanceiro">Valor de acréscimo financeiro.</param>
        public void DefinirValorAcrescimoFinanceiro(double valorAcrescimoFinanceiro)
        {
            Rules.DefinirValorAcrescimoFinanceiro(this, valorAcrescimoFinanceiro);
            LimparParcelas();
        }

        /// <summary>
        /// Método para definir o valor do desconto no orçamento.
        /// </summary>
        /// <param name="valorDesconto">Valor do desconto.</param>
        public void DefinirValorDesconto(double? valorDesconto)
        {
            Rules.DefinirValorDesconto(this, valorDesconto);
            LimparParcelas();
        }

        /// <summary>
        /// Método para definir o valor do desconto acumulado da campanha no orçamento.
        /// </summary>
        /// <param name="valorDescontoAcumulado">Valor do desconto acumulado.</param>
        public void DefinirValorDescontoAcumulado(double? valorDescontoAcumulado)
        {
            Rules.DefinirValorDescontoAcumulado(this, valorDescontoAcumulado);
            LimparParcelas();
        }

        /// <summary>
        /// Método para definir o valor de entrada do plano de pagamento do orçamento.
        /// </summary>
        public void DefinirValorEntradaPlanoPagamento(double? valorEntrada)
        {
            // Unlike the discount and freight setters, this call leaves the stored installments in
            // place.
            Rules.DefinirValorEntradaPlanoPagamento(this, valorEntrada);
        }

        /// <summary>
        /// Método para definir o valor do frete no orçamento.
        /// </summary>
        /// <param name="valorFrete">Valor do frete.</param>
        public void DefinirValorFrete(double valorFrete)
        {
            Rules.DefinirValorFrete(this, valorFrete);
            LimparParcelas();
        }

        /// <summary>
        /// Método para definir o valor do seguro de entrega no orçamento.
        /// </summary>
        /// <param name="valorSeguroEntrega">Valor do seguro de entrega.</param>
        public void DefinirValorSeguroEntrega(double? valorSeguroEntrega)
        {
            Rules.DefinirValorSeguroEntrega(this, valorSeguroEntrega);
            LimparParcelas();
        }

        /// <summary>
        /// Método para duplicar orçamento.
        /// </summary>
        public static string Duplicar(int numero, string codigoVendedor)
        {
            // Returns the identifier string that the rules produce for the copy.
            return Rules.Duplicar(numero, codigoVendedor);
        }

        public void ExcluirItem(ItemOrcamentoContract item)
        {
            if (item == null)
            {
                return;
            }
            // The contract is resolved against the in-memory list only. Unknown items are ignored.
            ItemOrcamento? itemExiste = ObterItem(item.Identificador);

            if (itemExiste == null)
                return;

            ExcluirItem(itemExiste);
        }

        public void ExcluirItem(ItemOrcamento item)
        {
            // The item deletes itself, is then removed from the re-synced list, and the rest are
            // renumbered.
            item.Excluir();
            ItensOrcamento_(false)?.Remove(item);
            AtualizarIndicesItens();
        }
        /// <summary>
        /// Altera o tipo de entrega dos itens informados
        /// </summary>
        /// <param name="itensAlterar">itens que serão alterados</param>
        /// <param name="tipoEntrega">novo tipo de entrega</param>
        public void AlterarTipoEntregaItens(IList<ItemOrcamentoContract>? itensAlterar, string tipoEntrega)
        {
            if (itensAlterar == null) return;


            // Builds a comma-separated id list with a trailing comma, for example "12,15," for two
            // items. An empty input produces no rules call.
            var idItens = string.Empty;
            foreach (var item in itensAlterar)
            {
                idItens += $"{item.Identificador.ToString()},";
            }

            if (idItens != string.Empty)
            {
                Rules.AlterarTipoEntregaItens(this, idItens, tipoEntrega);
            }
        }
        /// <summary>
        /// Método para excluir uma lista de itens no orçamento.
        /// </summary>
        public void ExcluirItens(IList<ItemOrcamentoContract>? itens)
        {
            if (itens == null)
                return;

            var idItens = string.Empty;
            foreach (var item in itens)
            {
                // Each requested id is added to the list sent to the rules, and the item is
                // removed from memory at once.
                idItens += $"{item.Identificador.ToString()},";

                var itemExiste = ObterItem(item.Identificador);
                if (itemExiste != null) _itensOrcamento?.Remove(itemExiste);

                // For a paint line, every other line sharing its CodigoTinta is also removed from
                // memory, but their ids are not added to idItens.
                if (item.CodigoTinta != 0 && !string.IsNullOrEmpty(item.CodigoTinta.ToString()))
                {
                    // Iterates over a copy because lines are removed from the live list inside the
                    // loop.
                    foreach (var itemO in _itensOrcamento?.ToList())
                    {
                        if (itemO.CodigoTinta == item.CodigoTinta)
                        {
                            itemExiste = ObterItem(itemO.Identificador);
                            if (itemExiste != null) _itensOrcamento?.Remove(itemExiste);
                        }
                    }
                }
            }

            if (idItens != string.Empty)
            {
                // After the rules delete the lines, the list is re-synced, renumbered and totalled
                // again.
                Rules.ExcluirItensOrcamento(this, idItens);
                AtualizarListaItens();
                AtualizarIndicesItens();
                AtualizarTotais();
            }
        }

        public void ReordenarItensOrcamento(IList<OrdemItemContract> itens)
        {
            if (itens == null)
                return;

            var itensOrdenar = string.Empty;
            // Builds "id,order|" pairs, for example "12,1|15,2|". The in-memory list is not
            // reordered here.
            foreach (var item in itens)
                itensOrdenar += $"{item.Identificador},{item.OrdemItem}|";

            if (itensOrdenar != string.Empty)
                Rules.ReordenarItensOrcamento(this, itensOrdenar);
        }

        public void IgualarParcelasPrazo()
        {
            // The stored installments are dropped before the rules equalise the terms.
            LimparParcelas();
            Rules.IgualarParcelasPrazo(this);
        }

        /// <summary>
        /// Método para excluir parcela do orçamento.
        /// </summary>
        public void ExcluirParcelas(IList<ParcelaContract> parcelas)
        {
            if (parcelas == null
                || !parcelas.Any())
                return;

            // Each installment is deleted by its code through a separate rules call.
            foreach (ParcelaContract parcelaContract in parcelas)
                Rules.ExcluirParcela(this, parcelaContract.Codigo);

            LimparParcelas();
        }

        /// <summary>
        /// Finaliza o pedido.
        /// </summary>
        public void Finalizar()
        {
            Rules.FinalizaOrcamento(this);
        }

        public void GerarParcelas()
        {
            Rules.GerarParcelas(this);
        }

        public void SubstituirDataMarcadaDataPrevisaoEntregaItens(DateTime? dataMarcadaEntrega)
        {
            Rules.SubstituirDataMarcadaDataPrevisaoEntregaItens(this, dataMarcadaEntrega);
        }

        /// <summary>
        /// Método para obter se exite expedição expressa para o orçamento.
        /// </summary>
        public bool ObterExpedicaoExpressa()
        {
            return Rules.ObterExpedicaoExpressa(this);
        }

        public bool ValidarExpedicaoExpressa(int somenteValidar)
        {
            return Rules.ValidarExpedicaoExpressa(this, somenteValidar);
        }

        /// <summary>
        /// Método que insere situação na tabela pedidopendencia para liberar pendências no pedido.
        /// </summary>
        public void LiberarPendencias(string senhaLiberacaoPendencia, string motivoLiberacaoPendencia = "", string filtroIconsistencias = "")
        {
            Rules.LiberarPendencias(this, senhaLiberacaoPendencia, motivoLiberacaoPendencia, filtroIconsistencias);
        }

        public string ObterSenhaLiberacaoCapacidadeCarga()
        {
            return Rules.ObterSenhaLiberacaoCapacidadeCarga(this);
        }

        /// <summary>
        /// Método para obter carências de uma parcela do plano de pagamento do orçamento.
        /// </summary>
        public IList<CarenciaParcelaPlanoPagamento> ListarCarenciasParcelaPlanoPagamento(int codigoParcela)
        {
            return Repository.ListarCarenciasParcelaPlanoPagamento(this, codigoParcela);
        }

        /// <summary>
        /// Método para obter os endereços do orçamento.
        /// </summary>
        public IList<EnderecoOrcamento> ListarEnderecos()
        {
            return Repository.ListarEnderecosOrcamento(this);
        }

        /// <summary>
        /// Método para obter as formas de pagamento do orçamento.
        /// </summary>
        public IList<FormaPagamento> ListarFormasPagamento()
        {
            return Repository.ListarFormasPagamento(this);
        }

        /// <summary>
        /// Método para listar as inconsistências do orçamento.
        /// </summary>
        public IList<TipoInconsistencia>? ListarInconsistencias()
        {
            // The repository is asked with an empty filter, so all inconsistency types come back.
            var inconsistencias = Repository.ListarInconsistencias(this, "");

            // Entries are grouped by type and ordered by the type's integer value. The colour is
            // taken from the first entry of each group. For example, entries ERRO, PENDENCIA, ERRO
            // form two groups, the ERRO group holding two entries. No entries gives null.
            Inconsistencias =
                (inconsistencias != null && inconsistencias.Any())
                     ? inconsistencias.GroupBy(i => i.Tipo).OrderBy(i => i.Key.ToInt32()).Select(i =>
                                                                    new TipoInconsistencia()
                                                                    {
                                                                        Tipo = i.Key,
                                                                        Cor = i.First().Cor,
                                                                        Inconsistencias = i.ToList()
                                                                    }).ToList()
                     : (IList<TipoInconsistencia>?)null;

            return Inconsistencias;
        }

        /// <summary>
        /// Método para obter os itens do orçamento para apresentação em tela.
        /// </summary>
        public IList<ItemOrcamentoModalContract> ListarItens()
        {
            // The display rows come straight from the repository with the authorised branches. The
            // in-memory list is not changed.
            BustarListaFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento();
            var itensModal = Repository.ListarItensOrcamento(this, _filiaisAutorizadasExibirQuantidadeEstoqueGridOrcamento);

            return itensModal;
        }

        private void BustarListaFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento()
        {
            // An empty result is kept and not fetched again. Only a null result is fetched again
            // on the next call.
            if (_filiaisAutorizadasExibirQuantidadeEstoqueGridOrcamento == null)
            {
                _filiaisAutorizadasExibirQuantidadeEstoqueGridOrcamento = DomainBaseRepository<Pedido, IPedidoRepository>.Repository.ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento();
            }
        }

        /// <summary>
        /// Método para obter os planos de pagamento para o orçamento.
        /// </summary>
        public IList<ParcelaPlanoPagamento> ListarParcelasPlanoPagamento(int codigoPlanoPagamento)
        {
            return Repository.ListarParcelasPlanoPagamento(this, codigoPlanoPagamento);
        }

        /// <summary>
        /// Método para obter os planos de pagamento para o orçamento.
        /// </summary>
        public IList<PlanoPagamento> ListarPlanosPagamento()
        {
            return Repository.ListarPlanosPagamento(this);
        }

        public PageMessage<GalraRo.Entidades.Produto.Lote.ProdutoControleLote> ListarProdutosControleLote(FiltrosListarProdutosControleLoteContract filtros)
        {
            return ProdutoOrcamento.Repository.ListarProdutosControleLote(this, filtros);
        }

        /// <summary>
        /// Método para obter os tipos de documento para o orçamento.
        /// </summary>
        public IList<TipoDocumento> ListarTiposDocumento(int codigoFormaPagamento)
        {
            return Repository.ListarTiposDocumento(this, codigoFormaPagamento);
        }

        /// <summary>
        /// Método para obter os tipos de documento para o orçamento.
        /// </summary>
        public IList<TipoDocumento> ListarTiposDocumentoEntrada(int oidPlanoPagamento = 0)
        {
            return Repository.ListarTiposDocumentoEntrada(this, oidPlanoPagamento);
        }

        public static Orcamento Obter(string identificadorOrcamento, bool totalizar = true)
        {
            // Loads by the identifier string and throws DomainLayerException when nothing matches.
            Orcamento? orcamento = Repository.Obter(identificadorOrcamento);

            if (orcamento == null)
            {
                throw new DomainLayerException($"O orçamento com identificador {identificadorOrcamento} não foi encontrado.");
            }

            if (totalizar)
            {
                Rules.AtualizarTotaisOrcamento(orcamento);
            }

            // The loaded quote is stored in the current ThreadContext under "Orcamento", where
            // other code in the same context can pick it up.
            ThreadContext.Current.AddData("Orcamento", orcamento);

            return orcamento;
        }

        public static Orcamento Obter(int numeroOrcamento, bool somenteLeitura = true, string? senhaVendedor = null, bool userMessages = true)
        {
            // Loading by number throws a plain Exception when not found, and totals are always
            // recalculated.
            Orcamento? orcamento = Repository.Obter(numeroOrcamento, somenteLeitura, senhaVendedor, userMessages);

            if (orcamento == null)
                throw new Exception(string.Format("O orçamento com identificador {0} não foi encontrado.", numeroOrcamento));

            Rules.AtualizarTotaisOrcamento(orcamento);
            return orcamento;
        }

        public static Orcamento ObterComInconsistencias(int numeroOrcamento, bool somenteLeitura = true, string? senhaVendedor = null, bool userMessages = true, string filtroIconsistencias = "")
        {
            Orcamento? orcamento = Repository.ObterComInconsistencias(numeroOrcamento, somenteLeitura, senhaVendedor, userMessages, filtroIconsistencias);

            if (orcamento == null)
                throw new Exception(string.Format("O orçamento com identificador {0} não foi encontrado.", numeroOrcamento));

            Rules.AtualizarTotaisOrcamento(orcamento);
            return orcamento;
        }

        /// <summary>
        /// Método para obter o autorizado do orçamento.
        /// </summary>
        public Autorizado? ObterAutorizado()
        {
            // Unlike the Autorizado property, this queries the repository for every quote type.
            return DomainBaseNoRules<Autorizado, IAutorizadoRepository>.Repository.Obter(this);
        }

        /// <summary>
        /// Método para obter o cliente do orçamento.
        /// </summary>
        public Entidades.Cliente.Cliente? ObterCliente()
        {
            // Clearing the cache makes the following Cliente read load from the repository when
            // Transforming is off.
            _cliente = null;
            return Cliente;
        }

        /// <summary>
        /// Método para obter o DAV
        /// </summary>
        public string ObterDAV(Orcamento orcamento)
        {
            return Rules.ObterDAV(orcamento);
        }

        /// <summary>
        /// Método para obter o documento do plano de pagamento do orçamento.
        /// </summary>
        public DocumentoPlanoPagamento ObterDocumentoPlanoPagamento()
        {
            return Repository.ObterDocumentoPlanoPagamento(this);
        }

        /// <summary>
        /// Método para obter a forma de pagamento do orçamento.
        /// </summary>
        public FormaPagamento ObterFormaPagamento()
        {
            return Repository.ObterFormaPagamento(this);
        }

        /// <summary>
        /// Obtém o valores permitidos de um Indicador.
        /// </summary>
        public IndicadorOrcamento? ObterValoresIndicador(int? codigoIndicador)
        {
            // codigoIndicador.Value throws InvalidOperationException when null is passed, so
            // callers must supply a code.
            return Repository.ObterValoresIndicador(this, codigoIndicador.Value);
        }

        public IndicadorOrcamento? ObterIndicador(int? codigoIndicador)
        {
            // Without a code, the indicator already on the quote is returned.
            return codigoIndicador.HasValue ? Repository.ObterIndicador(this, codigoIndicador.Value) : this.Indicador;
        }

        public ItemOrcamento? ObterItem(int identificador)
        {
            // Searches only the in-memory list and returns null when no items have been loaded.
            ItemOrcamento? item = _itensOrcamento?.FirstOrDefault(i => i.Identificador == identificador);

            return item;
        }

        public ItemOrcamento? ObterItemOrcamentoPorCodigoObjetoItem(int idItemObjeto)
        {
            return Repository.ObterItemOrcamentoPorIdItemObjeto(this, idItemObjeto);
        }

        public ItemOrcamento? ObterItemPorIndice(int index)
        {
            if (_itensOrcamento == null
                || !_itensOrcamento.Any())
                return null;

            // Matches on the 1-based Index set by AtualizarIndicesItens.
            return _itensOrcamento.FirstOrDefault(i => i.Index == index);
        }

        /// <summary>
        /// Método para recuperar o Markup do orçamento
        /// </summary>
        /// <param name="senha">Senha do vendedor.</param>
        public Markup ObterMarkup(string senha)
        {
            return Repository.ObterMarkup(this, senha);
        }

        /// <summary>
        /// Método para obter as parcelas do orçamento.
        /// </summary>
        public IList<Parcela>? ObterParcelas()
        {
            // When a payment plan is set, CodigoPlanoPagamento is not 0 and no free installment
            // list exists, so null is returned. Reading Parcelamento may itself query the
            // repository.
            if (Parcelamento != null && Parcelamento.CodigoPlanoPagamento != 0) return null;
            return Repository.ObterParcelas(this);
        }

        /// <summary>
        /// Método para obter se o orçamento deve recalcular o vencimento das parcelas no faturamento.
        /// </summary>
        public bool ObterRecalculcarVencimentoNoFaturamento()
        {
            return Repository.ObterRecalcularVencimentoNoFaturamento(this);
        }

        public double ObterQuantidadeReservadaLoteProduto(int codigoItemOrcamento)
        {
            return LoteProdutoOrcamento.Repository.ObterQuantidadeReservada(this, codigoItemOrcamento);
        }

        /// <summary>
        /// Método para obter o tipo de documento para o orçamento.
        /// </summary>
        public TipoDocumento ObterTipoDocumento()
        {
            return Repository.ObterTipoDocumento(this);
        }

        /// <summary>
        /// Método para obter a transportadora do orçamento.
        /// </summary>
        public TransportadoraOrcamento? ObterTransportadora()
        {
            var transportadora = Repository.ObterTransportadora(this);
            return transportadora;
        }

        /// <summary>
        /// Método para obter o valor restante do orçamento.
        /// </summary>
        public double ObterValorRestanteParcela()
        {
            var parcelas = ObterParcelas();

            // Subtracts the installments from the total; for example, 1000 minus installments of
            // 300 and 200 leaves 500. With a plan or with no installments, the whole total is
            // returned.
            return parcelas != null && parcelas.Any()
                    ? ValorTotal - parcelas.Sum(p => p.Valor)
                    : ValorTotal;
        }

        /// <summary>
        /// Método para verificar se um produto já foi adicionado no orçamento.
        /// </summary>
        public bool ProdutoAdicionado(string? codigoProduto)
        {
            var itensOrcamento = ObterListaItensAtualizada();

            // A null or empty code is never considered added. The list is refreshed before
            // checking.
            return !string.IsNullOrEmpty(codigoProduto)
                        && itensOrcamento != null
                        && itensOrcamento.Any()
                        && itensOrcamento.Any(i => i.Codigo == codigoProduto);
        }

        /// <summary>
        /// Método para verificar se um produto com uma cor já foi adicionado no orçamento.
        /// </summary>
        public bool ProdutoAdicionado(string codigoProduto, string codigoCor)
        {
            var itensOrcamento = ObterListaItensAtualizada();

            // Only lines with a non-empty colour can match, so paint lines without a colour never
            // count as duplicates.
            return itensOrcamento != null
                       && itensOrcamento.Any()
                       && itensOrcamento.Any(i => i.CodigoProdutoTinta == codigoProduto
                                                   && !string.IsNullOrEmpty(i.CodigoCorTinta)
                                                   && i.CodigoCorTinta == codigoCor);
        }

        public bool ProdutosComPrecoDeCompra(TiposOrcamento? tipoOrcamento)
        {
            bool testarIntegracao = false;
            // Without an explicit type, the type is derived from the group of the quote's
            // operation. When the operation is not found the type stays null and the method
            // returns false.
            if (tipoOrcamento == null)
            {
                var tipoOperacao = DomainBaseRepository<GalraRo.Entidades.Comum.TipoOperacao, ITipoOperacaoRepository>.Repository.Get(this.TPO.Oid);
                if (tipoOperacao != null)
                {
                    if (tipoOperacao.GrupoOutrasSaidas())
                    {
                        tipoOrcamento = TiposOrcamento.OutrasSaidas;
                    }
                    else if (tipoOperacao.GrupoTransferencia())
                    {
                        tipoOrcamento = TiposOrcamento.Transferencias;
                    }
                    else
                    {
                        tipoOrcamento = TiposOrcamento.Venda;
                    }
                }
            }

            if (tipoOrcamento == TiposOrcamento.OutrasSaidas)
            {
                // For outputs, PARAREAVEN = "S" is enough. Otherwise the operation's integration
                // test with the given code decides.
                testarIntegracao = Parametro.Igual("PARAREAVEN", "S") || DomainBaseRepository<GalraRo.Entidades.Comum.TipoOperacao, ITipoOperacaoRepository>.Repository.TestarIntegracao(TPO.Oid, 30402);
            }
            else if (tipoOrcamento == TiposOrcamento.Transferencias)
            {
                // For transfers, the result is the negation of the operation's integration test.
                // Sale quotes always yield false.
                testarIntegracao = !DomainBaseRepository<GalraRo.Entidades.Comum.TipoOperacao, ITipoOperacaoRepository>.Repository.TestarIntegracao(TPO.Oid, 33340);
            }

            return testarIntegracao;
        }

        /// <summary>
        /// Método para inserir informações de perda de cotação em um orçamento.
        /// </summary>
        public void RegistrarPerdaCotacao(SalvarRegistroPerdaCotacaoContract registroPerdaCotacao)
        {
            // At least one selected item is required.
            if (registroPerdaCotacao.ItenSelecionados == null || !registroPerdaCotacao.ItenSelecionados.Any())
            {
                throw new GalraRo.Core.Exceptions.DomainLayerException("Nenhum item selecionado");
            }

            foreach (var item in registroPerdaCotacao.ItenSelecionados)
            {
                // The item list is refreshed once per selected item. When no items exist, that
                // selection is skipped.
                if (ObterListaItensAtualizada() == null)
                {
                    continue;
                }

                var itemOrcamento = ItensOrcamento_(false).FirstOrDefault(i => i.Identificador == item);
                if (itemOrcamento == null)
                {
                    continue;
                }

                Motivo motivo = null;
                if (registroPerdaCotacao.CodigoMotivo != null)
                    motivo = DomainBaseRepository<Motivo, IMotivoRepository>.Repository.Get(registroPerdaCotacao.CodigoMotivo);

                // Looks up an existing record for branch, order number, client and product, or
                // starts a new one. Numero and Cliente must be set here.
                var perda = DomainBaseRepository<PerdaCotacao, IPerdaCotacaoRepository>.Repository.Obter(
                    Filial.Codigo,
                    Numero.Value,
                    Cliente.Codigo,
                    itemOrcamento.Produto.Codigo) ?? new PerdaCotacao();

                if (PerdasCotacao == null)
                    PerdasCotacao = new List<PerdaCotacao>();

                // The record joins the in-memory list only if no entry with the same branch,
                // order, client and product is already there.
                if (!PerdasCotacao.Any() || !PerdasCotacao.Any(p => p.CodigoFilial == Filial.Codigo && p.NumeroPedido == Numero.Value && p.OidCliente == Cliente.Codigo && p.CodigoProduto == itemOrcamento.Produto.Codigo))
                    PerdasCotacao.Add(perda);


                // Only a new record, or a saved one not yet tied to an order, is filled in. A
                // record already tied to an order raises the duplicate error and stops the
                // remaining selections.
                if (perda.Codigo == 0 || (perda.Codigo > 0 && perda.NumeroPedido == 0))
                {
                    perda.ICMS = 0;
                    perda.Moeda = 0;
                    perda.CodigoMotivo = !string.IsNullOrEmpty(registroPerdaCotacao.CodigoMotivo) && motivo != null ? motivo.Codigo : string.Empty;
                    perda.PrecoConcorrente = registroPerdaCotacao.PrecoConcorrente;
                    perda.PrecoVenda = itemOrcamento.PrecoProduto;
                    perda.DefinirProduto(itemOrcamento.Produto.Codigo);
                    // When the item is kept, the quantity typed in the request is recorded;
                    // otherwise the item's full quantity is.
                    perda.Quantidade = registroPerdaCotacao.ManterItem ? registroPerdaCotacao.Quantidade : itemOrcamento.Quantidade;
                    perda.CodigoVendedor = this.Vendedor.Codigo;
                    // A missing observation is stored as a single space.
                    perda.Observacao = string.IsNullOrEmpty(registroPerdaCotacao.Observacao) ? " " : registroPerdaCotacao.Observacao;
                    perda.OidCliente = Cliente.Codigo;
                    perda.CodigoFilial = Filial.Codigo;
                    perda.NumeroPedido = Numero.Value;
                    perda.DefinirConcorrente(registroPerdaCotacao.CodigoConcorrente);
                    perda.CodigoProduto = itemOrcamento.Produto.Codigo;
                    perda.CodigoProdutoExibicao = itemOrcamento.Produto.CodigoProduto;
                    perda.DescricaoProdutoExibicao = itemOrcamento.Produto.Descricao;
                    perda.DescricaoProduto = itemOrcamento.Produto.Descricao;

                    // The record is saved unless it is new and Numero is negative. For example,
                    // Codigo 0 with Numero 0 or Numero 10 saves, while Codigo 0 with Numero -1
                    // does not.
                    if (!(perda.Codigo == 0 && Numero.Value != 0) || (perda.Codigo == 0
                        && Numero.Value > 0))
                        perda.Salvar();
                }
                else
                {
                    throw new GalraRo.Core.Exceptions.DomainLayerException("Já existe uma perda de cotação para os dados informados (Filial/Número Pedido/Cliente/Produto)");
                }

                // Without ManterItem the quoted line is deleted once its loss has been recorded.
                if (!registroPerdaCotacao.ManterItem)
                    ExcluirItem(itemOrcamento);
            }
        }

        /// <summary>
        /// Método para remover o Autorizado de um orçamento.
        /// </summary>
        public void RemoverAutorizado()
        {
            Rules.RemoverAutorizado(this);
        }

        /// <summary>
        /// Método para remover o objeto do cliente do orçamento.
        /// </summary>
        public void RemoverCliente()
        {
            Rules.RemoverCliente(this);
            // The cache is cleared after the rules run so the next Cliente read reflects the
            // removal.
            _cliente = null;
        }

        /// <summary>
        /// Método para remover a forma de pagamento do orçamento.
        /// </summary>
        public void RemoverFormaPagamento()
        {
            Rules.RemoverFormaPagamento(this);
            LimparParcelas();
        }

        /// <summary>
        /// Método para remover o indicador do orçamento.
        /// </summary>
        public void RemoverIndicador()
        {
            Rules.RemoverIndicador(this);
        }

        /// <summary>
        /// Método para remover o plano de pagamento do orçamento.
        /// </summary>
        public void RemoverPlanoPagamento()
        {
            Rules.RemoverPlanoPagamento(this);
        }

        public void RemoverProfissionais(IList<ProfissionalContract> profissionais)
        {
            Rules.RemoverProfissionais(this, profissionais);
        }

        /// <summary>
        /// Método para remover vendedores adicionais do orçamento.
        /// </summary>
        public void RemoverVendedores(IList<VendedorContract> vendedores, string senhaVendedor)
        {
            Rules.RemoverVendedores(this, vendedores, senhaVendedor);
        }

        public LoteProduto ReservarLote(LoteProdutoContract lote)
        {
            return Rules.ReservarLote(this, lote);
        }

        /// <summary>
        /// Método para responder as perguntas contidas em um orçamento.
        /// </summary>
        public void ResponderPerguntas(IList<TipoInconsistenciaContract> inconsistencias)
        {
            // Nothing happens unless at least one group has type PERGUNTA as a string.
            if (inconsistencias == null
                || !inconsistencias.Any(i => i.Tipo == TipoInconsistenciaOrcamento.PERGUNTA.ToString()))
                return;

            // Answers are checked first and can throw. Only the PERGUNTA groups are then passed to
            // the rules.
            ValidarRespostas(inconsistencias);
            Rules.ResponderPerguntas(this, inconsistencias.Where(i => i.Tipo == TipoInconsistenciaOrcamento.PERGUNTA.ToString()).ToList());
        }

        /// <summary>
        /// Método para sair da tela de orçamento.
        /// </summary>
        public void Sair()
        {
            Rules.Sair(this);
        }

        public bool Salvar(int sequencialAlteracao = 0)
        {
            var salvarOrcamento = Rules.SalvarOrcamento(this, sequencialAlteracao);

            // Outside REST, lost-quotation records are linked to the order number after saving.
            if (!Core.FenixConfig.Sistema.Equals("REST"))
            {
                AtualizarPerdaCotacao();
            }

            return salvarOrcamento;
        }

        public void SalvarProfissionais(IList<ProfissionalContract> profissionais)
        {
            Rules.SalvarProfissionais(this, profissionais);
        }

        /// <summary>
        /// Método para validação do orçamento.
        /// </summary>
        public void Validar(bool jogarExcecaoSeInvalido = false, List<string>? inconsistenciaCapacidadeCargaMsg = null)
        {
            // An additional discount above its original raises an exception here, before the rules
            // validation runs and before Valido is updated.
            ValidarDescontosAdicionais();
            Valido = Rules.Validar(this, jogarExcecaoSeInvalido, String.Empty, inconsistenciaCapacidadeCargaMsg);
        }

        public void AjustarDiferencaCentavosParcelasTotalPedido(double totalParcelas)
        {
            Rules.AjustarDiferencaCentavosParcelasTotalPedido(this, totalParcelas);
        }

        private void ValidarDescontosAdicionais()
        {
            // The rules refresh the applied discounts before each is compared with its original.
            Rules.AtualizarDescontosAdicionais(this);
            var descontos = string.Empty;

            // For example, DescontoMaximoFormaPagamento 8 against an original of 5 adds the "Forma
            // de pagamento" line. When the parameters are off, every original of the first three
            // kinds is 0, so any positive applied value fails.
            if (DescontoMaximoFormaPagamento > DescontoMaximoFormaPagamentoOriginal)
                descontos = descontos.ConcatenarComQuebraLinha($"&nbsp;&nbsp; Forma de pagamento");

            if (DescontoFretePorContaDestinatario > DescontoFretePorContaDestinatarioOriginal)
                descontos = descontos.ConcatenarComQuebraLinha($"&nbsp;&nbsp; Frete por conta destinatário");

            if (DescontoPorFaixaValorVenda > DescontoPorFaixaValorVendaOriginal)
                descontos = descontos.ConcatenarComQuebraLinha($"&nbsp;&nbsp; Faixa por valor de mercadoria");

            if (DescontoAdicionalProdutoSemOferta > DescontoAdicionalProdutoSemOfertaOriginal)
                descontos = descontos.ConcatenarComQuebraLinha($"&nbsp;&nbsp; Produto sem oferta");

            if (DescontoAdicionalProdutoComOferta > DescontoAdicionalProdutoComOfertaOriginal)
                descontos = descontos.ConcatenarComQuebraLinha($"&nbsp;&nbsp; Produto com oferta");

            if (!string.IsNullOrWhiteSpace(descontos))
                throw new GalraRo.Core.Exceptions.DomainLayerException($"Descontos adicionais superior ao original: <br> {descontos}");
        }

        public void DefinirAplicativoCriador(int aplicativo)
        {
            Rules.DefinirAplicativoCriador(this, aplicativo);
        }



        /// <summary>
        /// Método para validar o cliente do orçamento.
        /// </summary>
        private void ValidarCliente(int codigoCliente, string? senha = null, string? senhaVendedorRelacionado = null, string codigoFilial = "")
        {
            // The open-order and related-vendor checks run only when neither password is given.
            // With a password, the method returns without checking.
            var desdobraQuestionamentos = string.IsNullOrEmpty(senha) && string.IsNullOrEmpty(senhaVendedorRelacionado);
            ValidacaoClienteOrcamentoException validacaoClienteOrcamentoException = new();

            try
            {
                if (desdobraQuestionamentos)
                    ValidarOrcamentosClienteEmAberto(codigoCliente, codigoFilial);
            }
            catch (ExistemPedidosEmAbertoClienteException ex)
            {
                // Each check's exception is captured rather than thrown, so both checks run and
                // the caller gets one aggregated exception.
                validacaoClienteOrcamentoException.ExistemPedidosEmAbertoClienteException = ex;
            }

            try
            {
                if (desdobraQuestionamentos)
                    ValidarVendedorRelacionado(codigoCliente);
            }
            catch (VendedorRelacionadoClienteDiferenteVendedorLogadoException ex2)
            {
                validacaoClienteOrcamentoException.VendedorRelacionadoClienteDiferenteVendedorLogadoException = ex2;
            }

            if (validacaoClienteOrcamentoException.ExistemPedidosEmAbertoClienteException != null
                || validacaoClienteOrcamentoException.VendedorRelacionadoClienteDiferenteVendedorLogadoException != null
                || validacaoClienteOrcamentoException.ClienteSemAreaDeVendaException != null)
            {
                // The aggregate exposes the captured parts in an anonymous DomainData object. The
                // open-order part contributes its own DomainData.
                validacaoClienteOrcamentoException.DomainData =
                    new
                    {
                        existeOrcamentosEmAberto = validacaoClienteOrcamentoException.ExistemPedidosEmAbertoClienteException?.DomainData,
                        vendedorRelacionadoClienteDiferenteVendedorLogadoException = validacaoClienteOrcamentoException.VendedorRelacionadoClienteDiferenteVendedorLogadoException,
                        clienteSemAreaDeVendaException = validacaoClienteOrcamentoException.ClienteSemAreaDeVendaException
                    };

                throw validacaoClienteOrcamentoException;
            }
        }
        public bool ValidarClienteSemAreaDeVenda(int codigoCliente)
        {
            // Applies only when PARAREAVEN is "S" and OBTER_AREAVEN_UTILIZADOPOR contains "C".
            if (Parametro.Igual("PARAREAVEN", "S") && Parametro.Obter("OBTER_AREAVEN_UTILIZADOPOR").Contains("C"))
            {
                var aditivo = DomainBaseRepository<Aditivo, IAditivoRepository>.Repository.ObterAditivo(codigoCliente, (int)DadoAdicionalCliente.ClienteComunsSemAreaDeVenda);
                var valorAditivo = aditivo?.ValorNumerico;
                // A missing additive counts as 0, so a client without it also returns true. Any
                // value up to and including 7 returns true.
                if (valorAditivo.GetValueOrDefault() <= 7)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Método para validar os orçamentos no cliente.
        /// </summary>
        private void ValidarOrcamentosClienteEmAberto(int codigoCliente, string codigoFilial)
        {
            // Skipped when the client check is off or when this client is blocked from sales
            // lookups.
            if ((!Parametro.Igual("ORCAMENTO_VERIFICA_CLIENTE", "S")) || Parametro.Igual("BLOQUEIA_CONSULTA_VENDAS_ORCAMENTO", codigoCliente, "S"))
                return;
            DateTime dataUltimaVenda = DateTime.Now.AddDays(-90);
            // The window starts at midnight 90 days ago; for example, a call at 15:30 uses 00:00
            // of that earlier day.
            dataUltimaVenda = new DateTime(dataUltimaVenda.Year, dataUltimaVenda.Month, dataUltimaVenda.Day);

            // Only the first page of five open orders is requested, which is enough to tell
            // whether any exist and to show a sample.
            ListarPedidosEmAbertoContract filtros = new ListarPedidosEmAbertoContract()
            {
                CodigoCliente = codigoCliente,
                DataInicial = dataUltimaVenda,
                CodigoFilial = codigoFilial,
                NumeroPagina = 1,
                TamanhoPagina = 5
            };
            PageMessage<PedidoEmAbertoContract> orcamentosPaginacao = DomainBaseRepository<Pedido, IPedidoRepository>.Repository.ListarPedidosEmAberto(filtros);

            if (orcamentosPaginacao == null
                || !orcamentosPaginacao.HasEntities)
                return;

            string? codigoVendedorParaValidacao = CodigoVendedor;
            // A vendor code in the logged-in credential takes precedence over the quote's
            // CodigoVendedor.
            if (!string.IsNullOrWhiteSpace(UsuarioLogado.Current.UserCredential.GetData<string>("CodigoVendedor")))
                codigoVendedorParaValidacao = UsuarioLogado.Current.UserCredential?.GetData<string>("CodigoVendedor");

            // Finding any open order always throws. ExigirSenha tells the caller whether a
            // different vendor owns some of them.
            throw new ExistemPedidosEmAbertoClienteException(new ValidarOrcamentosClienteEmAbertoContract()
            {
                ExigirSenha = DomainBaseRepository<Pedido, IPedidoRepository>.Repository.ExistemPedidosEmAbertoParaVendedorDiferente(codigoCliente, codigoVendedorParaValidacao),
                Filtros = filtros,
                Pedidos = orcamentosPaginacao.Transform<PageMessage<PedidoEmAbertoContract>>()
            });
        }

        private void ValidarRespostas(IList<TipoInconsistenciaContract> inconsistencias)
        {
            // Only the first PERGUNTA group is checked.
            var perguntas = inconsistencias.FirstOrDefault(i => i.Tipo == TipoInconsistenciaOrcamento.PERGUNTA.ToString());

            if (perguntas == null)
                return;

            var respostaProfissionalInternoOuExterno = perguntas.Inconsistencias.FirstOrDefault(i => i.Codigo == "#ID_PERGUNTA_OCORREU_AJUDA_DE_PROFISSIONAL_INTERNO_EXTERNO#");
            // A positive answer to the professional-help question throws, so the professionals
            // must be entered before the answers are accepted.
            if (respostaProfissionalInternoOuExterno != null && respostaProfissionalInternoOuExterno.Resposta)
            {
                throw new ProfissionalNaoInformadoException();
            }

            var linhasRegimeEspecial = perguntas.Inconsistencias.FirstOrDefault(i => i.Codigo == "#ITEM#PEDIDO#DESATIVAREGIMEESPECIAL#");
            // A false answer to the special-regime question throws and asks the user to mark the
            // products.
            if (linhasRegimeEspecial != null && linhasRegimeEspecial.Resposta == false)
                throw new GalraRo.Core.Exceptions.DomainLayerException("Marque os produtos onde o \"Regime Especial\" foi desmarcado manualmente!");
        }

        /// <summary>
        /// Método para validar se o cliente possui vendedor relacionado.
        /// </summary>
        /// <param name="codigoCliente">Identificador do cliente.</param>
        private void ValidarVendedorRelacionado(int codigoCliente)
        {
            // Skipped when client checking is off or when VENDEDOR_RELACIONADO_GRAVACAO_ORCAMENTO
            // is "S".
            if (!Parametro.Igual("ORCAMENTO_VERIFICA_CLIENTE", "S"))
                return;

            if (Parametro.Igual("VENDEDOR_RELACIONADO_GRAVACAO_ORCAMENTO", "S"))
                return;

            // Throws only when the client has a related vendor and CodigoVendedor is not that
            // vendor.
            if (((IClienteRepository)ClienteOrcamento.Repository).PossuiVendedorRelacionado(codigoCliente))
                if (!((IClienteRepository)ClienteOrcamento.Repository).VendedorRelacionado(codigoCliente, this.CodigoVendedor))
                    throw new VendedorRelacionadoClienteDiferenteVendedorLogadoException();
        }

        public bool VendedorPermitidoAlterarVendedorRelacionadoCliente(string codigoVendedor)
        {
            // The quote's own vendor is always allowed.
            if (Vendedor?.Codigo == codigoVendedor)
                return true;

            var vendedor = DomainBase<Entidades.Vendedor.Vendedor, IVendedorRepository, IVendedorRules>.Repository.Obter(codigoVendedor);

            if (vendedor == null)
                return false;

            // Without a client, or when the related vendor is not found, any known vendor is
            // allowed.
            var vendedorCliente = this.Cliente != null ? DomainBase<Entidades.Vendedor.Vendedor, IVendedorRepository, IVendedorRules>.Repository.Obter(this.Cliente.CodigoVendedorRelacionado) : null;

            // A different vendor is refused unless GerenteVendedor reports it as a manager of the
            // client's vendor.
            if (vendedorCliente != null && vendedor.Codigo != vendedorCliente.Codigo && !vendedor.GerenteVendedor(vendedorCliente.Codigo))
                return false;

            return true;
        }

        public bool ContemProduto(string codigoProduto)
        {
            // Uses the request-level cache of the item list, so repeated checks in one request do
            // not re-sync.
            var itensOrcamento = ItensOrcamento_(true);

            if (itensOrcamento != null
                && itensOrcamento.Any(e => e.Codigo == codigoProduto && e.Produto.TipoComponente != "P"))
            {
                return true;
            }

            return false;
        }

        public GalraRo.Cliente.Contratos.ClienteContract ValidarObterClienteNaoCadastrado(string cpfCnpj)
        {
            return Repository.ValidarObterClienteNaoCadastrado(this, cpfCnpj);
        }

        /// <summary>
        /// Método para limpar as informações de parcelas e parcelamento do orçamento em caché.
        /// </summary>
        private void LimparParcelas()
        {
            // Clears only the stored fields. The sale-quote getters reload from the repository on
            // their next non-transforming read anyway.
            _parcelamento = null;
            _parcelasFormaPagamento = null;
        }

        public bool AdicionarPendencia(string tipoPermissao, string mensagemPermissao, string modulo, string mensagem, int cor, bool motivoObrigatorio)
        {
            // The average-term and freight permissions are pre-checked against values already
            // released. Every other type goes straight to the rules.
            switch (tipoPermissao)
            {
                case "TIPO_LIBERACAO_LIBPRAZOMEDIO":
                    return AdicionarPendenciaPrazoMedio(tipoPermissao, mensagemPermissao, modulo, mensagem, cor, motivoObrigatorio);
                case "TIPO_LIBERACAO_LIBFRETE":
                    return AdicionarPendenciaFrete(tipoPermissao, mensagemPermissao, modulo, mensagem, cor, motivoObrigatorio);
                default:
                    return Rules.AdicionarPendencia(this, tipoPermissao, mensagemPermissao, modulo, mensagem, cor, motivoObrigatorio);
            }
        }

        private bool AdicionarPendenciaPrazoMedio(string tipoPermissao, string mensagemPermissao, string modulo, string mensagem, int cor, bool motivoObrigatorio)
        {
            // When nothing has been released, meaning an empty released payment form and a term of
            // 0 or less, the pendency is added directly.
            if (!string.IsNullOrEmpty(FormaDePagarPrazoMedioLiberado) || PrazoMedioLiberado > 0)
            {
                var prazoMedioPadrao = Parametro.Obter("FORMADEPAGAR_PRAZO_MEDIO", CodigoFormaPagamento);
                var vendaPrazoMedio = DomainBaseRepository<VendaPrazoMedio, IVendaPrazoMedioRepository>.Repository.ObterVendaPrazoMedio(ValorTotal);
                // int.Parse throws FormatException when the parameter holds non-numeric text. A
                // value of 0 or an empty value means no default term.
                var prazoMedioPadraoExiste = !string.IsNullOrEmpty(prazoMedioPadrao) && int.Parse(prazoMedioPadrao) > 0;
                var prazoMedioAbsorvidoExiste = vendaPrazoMedio != null;

                // Without a default term or a matching absorbed-term record for ValorTotal, no
                // pendency is added.
                if (!prazoMedioPadraoExiste || !prazoMedioAbsorvidoExiste)
                {
                    return false;
                }
                else
                {
                    // Compares two differences: the default average term minus the absorbed term,
                    // against the released term minus the released average. A pending item is
                    // raised only when the first is larger. For example, 60 - 30 = 30 against 45 -
                    // 20 = 25 raises it; 40 - 30 = 10 against 25 does not.
                    // An empty FormaDePagarPrazoMedioLiberado counts as zero; otherwise it must parse as an integer here.
                    if (int.Parse(prazoMedioPadrao) - vendaPrazoMedio.PrazoMedio > (string.IsNullOrEmpty(FormaDePagarPrazoMedioLiberado) ? 0 : int.Parse(FormaDePagarPrazoMedioLiberado)) - PrazoMedioLiberado)
                    {
                        return Rules.AdicionarPendencia(this, tipoPermissao, mensagemPermissao, modulo, mensagem, cor, motivoObrigatorio);
                    }
                }
            }
            else
            {
                return Rules.AdicionarPendencia(this, tipoPermissao, mensagemPermissao, modulo, mensagem, cor, motivoObrigatorio);
            }

            return false;
        }

        private bool AdicionarPendenciaFrete(string tipoPermissao, string mensagemPermissao, string modulo, string mensagem, int cor, bool motivoObrigatorio)
        {
            // With no freight released, the pendency is always added. Otherwise it is added only
            // when the freight is below the released value; for example, released 50 with freight
            // 40 adds it, and freight 60 does not.
            if (FreteLiberado > 0)
            {
                if (ValorFrete < FreteLiberado)
                {
                    return Rules.AdicionarPendencia(this, tipoPermissao, mensagemPermissao, modulo, mensagem, cor, motivoObrigatorio);
                }
            }
            else
            {
                return Rules.AdicionarPendencia(this, tipoPermissao, mensagemPermissao, modulo, mensagem, cor, motivoObrigatorio);
            }
            return false;
        }

        public bool RemoverPendencia(string tipoPermissao)
        {
            return Rules.RemoverPendencia(this, tipoPermissao);
        }

        public bool RemoverLiberacao(string tipoPermissao)
        {
            return Rules.RemoverLiberacao(this, tipoPermissao);
        }

        public void AplicarDescontosAdicionais(double formaPagamento, double freteFob, double faixaVenda, double comOferta, double semOferta)
        {
            Rules.AplicarDescontosAdicionais(this, formaPagamento, freteFob, faixaVenda, comOferta, semOferta);
        }

        public void AtualizarDescontosAdicionais()
        {
            Rules.AtualizarDescontosAdicionais(this);
        }

        private double ObterDescontoPorFaixaValorVendaOriginal()
        {
            // Adds each item's PrecoUnitarioPrimario without multiplying by quantity; for example,
            // items at 100 and 250 give 350.
            var totalMercadoriaPrimario = this.ObterListaItensAtualizada().Sum(i => i.PrecoUnitarioPrimario);
            // The first branch band whose AvaliarFaixa accepts that total supplies the percentage.
            // No band, or no bands at all, gives 0.
            var faixa = Filial.DescontosFaixaVenda?.Where(d => d.AvaliarFaixa(totalMercadoriaPrimario))?.FirstOrDefault();

            return faixa?.PercentualDesconto ?? 0;
        }

        private bool TratarDescontosAdicionais()
        {
            // Additional discounts are handled only when both DESCTO_FORMADEPAGAR and
            // TRATAR_DESC_UNIT are "S".
            return Parametro.Igual("DESCTO_FORMADEPAGAR", "S") && Parametro.Igual("TRATAR_DESC_UNIT", "S");
        }

        public void LiberarOrcamentoAoSair()
        {
            Rules.LiberarOrcamentoAoSair(this);
        }

        /// <summary>
        /// Método para definir a data de criação do orçamento.
        /// </summary>
        /// <param name="dataCriacao">Data de criação do orçamento.</param>
        public void DefinirDataCriacao(DateTime? dataCriacao)
        {
            Rules.DefinirDataCriacao(this, dataCriacao);
        }

        public void CalcularCustoFreteMarkupReal(double valorCustoFrete)
        {
            Rules.CalcularCustoFreteMarkupReal(this, valorCustoFrete);
        }
    }
}
