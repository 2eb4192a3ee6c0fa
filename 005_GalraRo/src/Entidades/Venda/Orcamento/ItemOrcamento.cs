/*
 * Represents one line of an Orcamento. It holds product, price, quantity, delivery, tax and stock
 * data. Most Definir methods pass the parent Orcamento and this item to the Rules object, and a
 * few then copy the new value onto the item. Read-only properties compute totals, formatted text
 * and stock availability from the stored fields. FilialRetirada and FilialTransferencia are loaded
 * from repositories the first time they are read. SimularDesconto and the two stock-listing
 * methods build preview contracts without changing the item, apart from loading those branches.
 * The Orcamento property must be set before any Rules-backed method runs, since every such call
 * passes it along.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Enums;
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Produto;
using GalraRo.Regras.Comum;
using GalraRo.Regras.Produto;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using GalraRo.Utils;
using GalraRo.Venda;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Produto.Contratos;
using GalraRo.Produto.Contratos.Estoque;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Entidades;
using GalraRo.Domain.Orcamento.Entities.Cliente;
using GalraRo.Repositorios.Cliente;
using GalraRo.Domain.Orcamento.Entities.Produto;

namespace GalraRo.Entidades.Venda.Orcamento
{
    /// <summary>
    /// Repository and Rules used throughout this class come from the DomainBase base class, typed
    /// with the quote repository and rules interfaces named here.
    /// </summary>
    public class ItemOrcamento : DomainBase<ItemOrcamento, Repositorios.Venda.Orcamento.IOrcamentoRepository, IOrcamentoRules>, ITransformable
    {
        /// <summary>
        /// Backing field for CodigoTipoEntrega. The TipoEntrega entity is kept separately and is
        /// synced through SetTipoEntrega.
        /// </summary>
        private string _codigoTipoEntrega;
        /// <summary>
        /// Cache for FilialRetirada. Once loaded it is not reloaded, so later changes to
        /// CodigoFilialRetirada are not seen through FilialRetirada.
        /// </summary>
        private FilialOrcamento _filialRetirada;
        /// <summary>
        /// Cache for FilialTransferencia, with the same load-once behaviour as the retirada cache.
        /// </summary>
        private FilialOrcamento _filialTransferencia;
        private Produto.Produto _produto;
        private string _pendencia;
        protected ItemOrcamento() { }

        /// <summary>
        /// Leaves Orcamento null. It must be assigned before any method that calls Rules, because
        /// those methods pass it on.
        /// </summary>
        public ItemOrcamento(dynamic dynamicInstance) : this()
        {
            DynamicInstance = dynamicInstance;
        }

        public ItemOrcamento(Orcamento orcamento) : this()
        {
            Orcamento = orcamento;
        }

        /// <summary>
        /// Does not chain to this(), but the parameterless constructor has an empty body, so the
        /// result matches the other constructors.
        /// </summary>
        public ItemOrcamento(Orcamento orcamento, dynamic dynamicInstance)
        {
            DynamicInstance = dynamicInstance;
            Orcamento = orcamento;
        }

        public bool? AdquirirQuantidadeTotal { get; set; }
        public IList<AlertaItemOrcamento> Alertas { get; set; }
        public double AliquotaIPI { get; set; }
        public string Ambiente { get; set; }
        [JsonProperty("BloqueadoEstoque")]
        public bool BloqueadoEstoque { get; set; }
        public string Carga { get; set; }
        public string Classe { get; set; }
        public int OrdemItem { get; set; }
        public string Codigo { get; set; }
        public string CodigoCorTinta { get; set; }
        public string CodigoFilialReserva { get; set; }
        public string CodigoFilialRetirada { get; set; }
        public string CodigoFilialTransferencia { get; set; }
        public int CodigoItemOrcamento { get; set; }
        public string CodigoProduto { get; set; }
        [JsonProperty("IDProdutoTinta")]
        public string CodigoProdutoTinta { get; set; }
        public int? CodigoTinta { get; set; }

        /// <summary>
        /// Setting the code also loads the matching TipoEntrega through SetTipoEntrega. A null or
        /// empty code is stored but leaves TipoEntrega unchanged.
        /// </summary>
        public string CodigoTipoEntrega
        {
            get { return _codigoTipoEntrega; }
            set
            {
                _codigoTipoEntrega = value;
                SetTipoEntrega(value);
            }
        }
        public bool? ControleLote { get; set; }
        public bool? ControleValidadeLote { get; set; }
        public string Cor { get; set; }
        public string DescricaoCorTinta { get; set; }
        public DateTime? DataMarcadaEntrega { get; set; }
        public DateTime? DataPrevisaoEntrega { get; set; }
        public bool DescontoPendente { get; set; }
        public string DescricaoProduto { get; set; }
        /// <summary>
        /// Null when no faturamento type is set; otherwise the enum value's name is looked up
        /// through EnumHelper.GetItemDescription.
        /// </summary>
        public string DescricaoTipoFaturamento { get => TipoFaturamento.HasValue ? EnumHelper.GetItemDescription(typeof(TiposFaturamentoItemOrcamento), TipoFaturamento.Value.ToString()) : null; }
        public string DescricaoTurnoEntrega { get => TurnoEntrega.HasValue ? EnumHelper.GetItemDescription(typeof(TurnosEntrega), TurnoEntrega.Value.ToString()) : null; }
        public bool DespesasInclusas { get; set; }

        public int OfertaSelecionada { get; set; }
        public int OidOferta { get; set; }

        public GalraRo.Venda.Contratos.Orcamento.Produto.DadosEncomendaProdutoContract Encomenda
        {
            // Not cached: each read runs a new repository query using the current Orcamento and
            // this item.
            get { return Repository.ObterEncomendaItemOrcamento(Orcamento, this); }
        }
        public bool EncomendaAutomatica { get; set; }
        public bool EntregaPosterior { get; set; }
        /// <summary>
        /// With Quantidade 10, QuantidadeEstoque 8 and PedidosFornecedor 3, this is true when
        /// supplier orders count (10 &lt;= 11) and false otherwise (10 &lt;= 8).
        /// </summary>
        public bool EstoqueProdutoDisponivel { get => ConsideraPedidosFornecedor ? Quantidade <= QuantidadeEstoque + PedidosFornecedor : Quantidade <= QuantidadeEstoque; }
        public double PedidosFornecedor { get; set; }
        /// <summary>
        /// Reads the CONSIDERAR_QTD_PEDIDA parameter on every access and compares it with "S".
        /// </summary>
        public bool ConsideraPedidosFornecedor { get => GalraRo.Entidades.Comum.Parametro.Igual("CONSIDERAR_QTD_PEDIDA", "S", false); }
        public FilialOrcamento FilialRetirada
        {
            get
            {
                // Loads the branch by CodigoFilialRetirada on first read. If the repository
                // returns null, the null-coalescing assignment retries on the next read.
                return _filialRetirada ?? (_filialRetirada = DomainBaseNoRules<FilialOrcamento, Repositorios.Empresa.IFilialOrcamentoRepository>.Repository.ObterFilial(CodigoFilialRetirada));
            }
        }

        public FilialOrcamento FilialTransferencia
        {
            get
            {
                return _filialTransferencia ?? (_filialTransferencia = DomainBaseNoRules<FilialOrcamento, Repositorios.Empresa.IFilialOrcamentoRepository>.Repository.ObterFilial(CodigoFilialTransferencia));
            }
        }

        public int Identificador { get; set; }
        public string IdentificadorErro { get; set; }
        public int Index { get; set; }
        public List<ItemOrcamento> Itens { get; set; }
        public string Lote { get; set; }
        public double? MenorFracaoVenda { get; set; }
        public string NfDevolucao { get; set; }
        public Orcamento Orcamento { get; set; }
        public string PedidoCompraCliente { get; set; }
        public double Peso { get; set; }
        [JsonProperty("Pendencia")]
        public string Pendencia
        {
            get { return _pendencia; }
            set
            {
                _pendencia = value;
                if (!string.IsNullOrEmpty(_pendencia))
                    AdicionarAlerta(TipoAlertaItemOrcamento.Critico, "Sem estoque");
            }
        }
        public double PercentualDesconto { get; set; }
        [JsonProperty("descontomaximo")]
        public double PercentualMaximoDesconto { get; set; }
        public bool PermiteAlterarPreco { get; set; }
        public bool BonificacaoPendente { get; set; }
        public double PercentualBonificacao { get; set; }
        public double PercentualBonificacaoMaximaAvancada { get; set; }
        /// <summary>
        /// True only for items whose Classe is not "Itempedidovendasubordinado" and whose
        /// CodigoTinta is present and not zero.
        /// </summary>
        public bool PossuiSubItens { get => Classe != "Itempedidovendasubordinado" && CodigoTinta.HasValue && CodigoTinta.Value != 0; }
        public double PrecoProduto { get; set; }
        /// <summary>
        /// The "C2" currency format follows the current thread culture, and so does
        /// PrecoAVistaFormatado.
        /// </summary>
        public string PrecoProdutoFormatado { get => PrecoProduto.ToString("C2"); }
        [JsonProperty("PrecoUnitarioAVista")]
        public double PrecoAVista { get; set; }
        public string PrecoAVistaFormatado { get => PrecoAVista.ToString("C2"); }
        public double? PrecoTinta { get; set; }
        public double PrecoTotalAVista { get; set; }
        public double PrecoTotalTabela { get; set; }
        /// <summary>
        /// Plain double product with no truncation, unlike the two totals below.
        /// </summary>
        public double PrecoTotal { get => PrecoProduto * Quantidade; }
        /// <summary>
        /// Computed in decimal and truncated toward zero at 2 decimals. For example, 3.337 × 3 =
        /// 10.011 gives 10.01.
        /// </summary>
        public double PrecoSolTotal { get => (double)(Math.Truncate((decimal)PrecoProduto * (decimal)QuantidadeSolicitada * 100) / 100); }
        /// <summary>
        /// Truncated at 3 decimals instead of 2. For example, 0.3333 × 2 = 0.6666 gives 0.666.
        /// </summary>
        public double PrecoPendenciaTotal { get => (double)(Math.Truncate((decimal)PrecoProduto * (decimal)QuantidadePendente * 1000) / 1000); }
        public double PrecoUnitarioTabela { get; set; }
        public double PrecoUnitarioPrimario { get; set; }
        public virtual Produto.Produto Produto
        {
            get { return _produto; }
            set { _produto = value; }
        }
        /// <summary>
        /// Products whose code starts with "T" count as out of stock. A null or empty code counts
        /// as false.
        /// </summary>
        public virtual bool ProdutoForaEstoque { get => !string.IsNullOrEmpty(CodigoProduto) && CodigoProduto.StartsWith("T"); }
        public double Quantidade { get; set; }
        public double QuantidadeSolicitada { get; set; }
        public double QuantidadePendente { get; set; }
        public string QuantidadeFormatada { get => OrcamentoUtil.FormatarQuantidade(Quantidade); }
        public double QuantidadeDevolvida { get; set; }
        public double QuantidadeEstoque { get; set; }
        public string QuantidadeEstoqueFormatado { get => QuantidadeEstoque.ToString("N2"); }
        /// <summary>
        /// Null when nothing is reserved. With Quantidade 5 and 3 reserved the result is 2, and it
        /// goes negative when more is reserved than ordered.
        /// </summary>
        public double? QuantidadeFaltante
        {
            get
            {
                if (QuantidadeReservada == null) return null;
                return Quantidade - QuantidadeReservada;
            }
        }
        public double? QuantidadeReservada { get; set; }
        public string LocalizacaoEstoque { get; set; }
        public string DescricaoLocalizacaoEstoque { get; set; }
        public TipoEntrega TipoEntrega { get; set; }
        public TiposFaturamentoItemOrcamento? TipoFaturamento { get; set; }
        /// <summary>
        /// Empty string rather than null when no faturamento type is set.
        /// </summary>
        public string CodigoTipoFaturamento { get => TipoFaturamento.HasValue ? EnumHelper.GetItemValue(TipoFaturamento) : string.Empty; }

        public TipoVendaSobEncomenda? TipoVendaSobEncomenda { get; set; }
        public TurnosEntrega? TurnoEntrega { get; set; }
        public string Unidade { get; set; }
        public double ValorDesconto { get; set; }
        public double ValorIPI { get; set; }
        public double ValorSubstituicao { get; set; }
        public double ValorTotal { get; set; }
        public bool VendaSobEncomenda { get; set; }
        public int Volume { get; set; }
        public bool PrecoAlteradoManualmente { get; set; }
        public int IdClienteCentroCusto { get; set; }
        public string NomeCentroCusto { get; set; }

        /// <summary>
        /// Write-only. Setting true adds a critical alert; setting false does nothing and does not
        /// clear an existing alert.
        /// </summary>
        public bool PendenciaLocalRetirada
        {
            set
            {
                if (value)
                {
                    AdicionarAlerta(TipoAlertaItemOrcamento.Critico, "Dados Retirada alterado");
                }
            }
        }

        #region ICMS
        public double BaseCalculoIcms { get; set; }
        public double AliquotaIcms { get; set; }
        public double ValorIcms { get; set; }
        #endregion

        public string PedidoCompra { get; set; }

        public double PercentualMarkUp { get; set; }

        public bool MarkUpAbaixoDoPermitido { get; set; }

        public double? MarkupMinimo { get; set; }

        public double ValorCustoReal { get; set; }

        public double ValorCustoFrete { get; set; }

        public double PrecoVendaMinimoCustoReal { get; set; }
        public double PercentualFinanceiroCustoReal { get; set; }

        //Propriedade utilizada para retornar as qtds em estoque desse item nas filiais.
        public GalraRo.Produto.Contratos.ProdutoFiliaisContract ListEstoqueProduto { get; set; }

        /// <summary>
        /// Se não existiam, preco cheio.
        ///Se preco cheio, não existia
        ///Se o preco participa no próprio preco cheio é regime especial
        /// </summary>
        public bool? DesativaRegimeEspecial { get; set; }

        public bool BloquearRegimeEspecial { get; set; }

        /// <summary>
        /// Propriedade utilizada na atribuição do regime especial e também para mandar para o JSON da logica de negócio. A mesma não é salva em banco.
        /// </summary>
        public bool? DesativaRegimeEspecialAntes { get; set; }

        public bool PendenciaDescontoSobreOferta { get; set; }

        /// <summary>
        /// Creates the list on first use. An alert whose type and message both match an existing
        /// one is ignored, so repeated setter calls add it only once.
        /// </summary>
        public void AdicionarAlerta(TipoAlertaItemOrcamento tipo, string mensagem)
        {
            Alertas = Alertas ?? new List<AlertaItemOrcamento>();
            if (Alertas.Any(a => a.Tipo == tipo && a.Mensagem == mensagem)) return;
            Alertas.Add(new AlertaItemOrcamento { Tipo = tipo, Mensagem = mensagem });
        }

        /// <summary>
        /// Método a ser chamado sempre que o pedido de compra do cliente for atualizado.
        /// Fará ações pendentes e indicarar.
        /// </summary>
        public void AlterarPedidoCompraCliente(string pedidoCompraCliente)
        {
            // Like most Definir methods below, this only forwards to Rules with the parent
            // Orcamento and this item. Any change to the item's fields is made inside Rules.
            Rules.AlterarPedidoCompraCliente(Orcamento, this, pedidoCompraCliente);
        }

        public SimulacaoPrecoItemContract ObterSimulacaoPreco()
        {
            return Rules.ObterSimulacaoPrecoItem(Orcamento, this);
        }

        public SimulacaoPrecoItemContract DefinirDadosSimulacaoPreco(SimulacaoPrecoItemContract dadosSimulacao, string tipo)
        {
            // The simulation contract is passed to Rules as a JSON string, not as an object.
            return Rules.DefinirDadosSimulacaoPreco(Orcamento, this, JsonConvert.SerializeObject(dadosSimulacao), tipo);
        }

        /// <summary>
        /// A null contract is ignored. Otherwise the fields below are copied first, so that
        /// EditarItemOrcamento sees the new values.
        /// </summary>
        public void Atualizar(ItemOrcamentoContract item)
        {
            if (item == null) return;

            OrdemItem = item.OrdemItem;

            Quantidade = item.Quantidade;
            DespesasInclusas = item.DespesasInclusas;

            //sets necessarios
            SetTipoEntrega(item.CodigoTipoEntrega);
            DataPrevisaoEntrega = item.DataPrevisaoEntrega;
            DataMarcadaEntrega = item.DataMarcadaEntrega;
            TurnoEntrega = item.TurnoEntrega;
            EntregaPosterior = item.EntregaPosterior;

            // Runs after all copies, with the item already holding the contract's values.
            Rules.EditarItemOrcamento(Orcamento, this);
        }

        public void AtualizarAmbiente(string ambiente)
        {
            // The property is set before Rules runs, so AtualizarAmbiente sees the new value both
            // on the item and as the argument.
            Ambiente = ambiente;
            Rules.AtualizarAmbiente(Orcamento, this, ambiente);
        }

        public void DefinirAdquirirQuantidadeTotal(bool adquirirQuantidadeTotal)
        {
            Rules.DefinirAdquirirQuantidadeTotalItemOrcamento(Orcamento, this, adquirirQuantidadeTotal);
        }

        public void DefinirAliquotaIPI(double? aliquota)
        {
            Rules.DefinirAliquotaIPIItemOrcamento(Orcamento, this, aliquota);
        }

        public void DefinirDataMarcadaEntrega(DateTime? dataMarcadaEntrega)
        {
            // Midnight of today in local time. Dates earlier than that are rejected, any time
            // today is allowed, and null passes through to Rules.
            var hoje = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);

            if (dataMarcadaEntrega != null && dataMarcadaEntrega < hoje)
                throw new DomainLayerException("O campo\"Data Marcada\" nao pode ser menor do que a data atual.");

            Rules.DefinirDataMarcadaEntregaItemOrcamento(Orcamento, this, dataMarcadaEntrega);
        }

        public void DefinirDataPrevisaoEntrega(DateTime? dataPrevisaoEntrega)
        {
            // Same rule as DefinirDataMarcadaEntrega, applied to the forecast date.
            var hoje = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);

            if (dataPrevisaoEntrega != null && dataPrevisaoEntrega < hoje)
                throw new DomainLayerException("O campo\"Data Prevista\" nao pode ser menor do que a data atual.");

            Rules.DefinirDataPrevisaoEntregaItemOrcamento(Orcamento, this, dataPrevisaoEntrega);
        }

        public void DefinirDescricaoProduto(string descricao)
        {
            Rules.DefinirDescricaoProdutoItemOrcamento(Orcamento, this, descricao);
        }

        public void DefinirDescricaoProdutoForaEstoque(string descricao)
        {
            Rules.DefinirDescricaoProdutoForaEstoqueItemOrcamento(Orcamento, this, descricao);
        }

        public void DefinirDespesasInclusas(bool despesasInclusas)
        {
            // Rules runs before the assignment below, so during the call the item still holds the
            // previous DespesasInclusas value. The next two methods follow the same order.
            Rules.DefinirDespesasInclusasItemOrcamento(Orcamento, this, despesasInclusas);
            DespesasInclusas = despesasInclusas;
        }

        public void DefinirOfertaSeletiva(int ofertaSelecionada)
        {
            Rules.DefinirOfertaSeletiva(Orcamento, this, ofertaSelecionada);
            OfertaSelecionada = ofertaSelecionada;
        }

        public void DefinirEntregaPosterior(bool entregaPosterior)
        {
            Rules.DefinirEntregaPosteriorItemOrcamento(Orcamento, this, entregaPosterior);
            EntregaPosterior = entregaPosterior;
        }

        /// <summary>
        /// The cached FilialRetirada is not cleared here, so an already loaded branch stays in
        /// place unless Rules changes it.
        /// </summary>
        public void DefinirFilialRetirada(string codigoFilialRetirada)
        {
            Rules.DefinirFilialRetiradaItemOrcamento(Orcamento, this, codigoFilialRetirada);
        }

        public void DefinirFilialTransferencia(string codigoFilialTransferencia)
        {
            Rules.DefinirFilialTransferenciaItemOrcamento(Orcamento, this, codigoFilialTransferencia);
        }

        public void DefinirPrecoProduto(double? precoProduto, double? percentualBonificacao)
        {
            Rules.DefinirPrecoProdutoItemOrcamento(Orcamento, this, precoProduto, percentualBonificacao);
        }

        public void DefinirMarkUp(double? markUpPretendido)
        {
            Rules.DefinirMarkUpItemOrcamento(Orcamento, this, markUpPretendido);
        }

        public void DefinirPrecoTinta(double preco)
        {
            Rules.DefinirPrecoTintaItemOrcamento(Orcamento, this, preco);
        }

        /// <summary>
        /// Zero is treated as 1, and 1 is replaced by MenorFracaoVenda when that is set and not
        /// zero. With a fraction of 0.5, passing 0 or 1 adds 0.5, while passing 3 adds 3.
        /// </summary>
        public void IncrementarQuantidadeMenorFracao(double quantAdicionar)
        {
            double quantidadeIncrementar = quantAdicionar;
            if (quantidadeIncrementar == 0)
                quantidadeIncrementar = 1;

            if (quantidadeIncrementar == 1 && MenorFracaoVenda != null && MenorFracaoVenda.Value != 0)
                quantidadeIncrementar = MenorFracaoVenda.Value;

            var novaQuantidade = Quantidade + quantidadeIncrementar;
            // Goes through DefinirQuantidade, so the same Rules checks apply as for a direct
            // change.
            DefinirQuantidade(novaQuantidade);
        }

        public void DefinirQuantidade(double? quantidade, double? quantidadeSolicitada = default(double?))
        {
            // Null is rejected before Rules is called. Negative or zero values are not checked
            // here.
            if (quantidade == null)
                throw new DomainLayerException("O valor do campo \"Quantidade\" é inválido.");

            // Rules sees the old Quantidade on the item. The new value is assigned only after
            // Rules returns without throwing.
            Rules.DefinirQuantidadeItemOrcamento(Orcamento, this, quantidade.Value, quantidadeSolicitada);
            Quantidade = quantidade.Value;
        }

        public void DefinirIdCentroCusto(int? idCentroCusto)
        {
            // A lifted comparison with null gives false, so null passes this check and becomes 0
            // below. Only negative values throw.
            if (idCentroCusto < 0) throw new DomainLayerException("Centro de Custo inválido.");
            if (idCentroCusto == null) idCentroCusto = 0;

            Rules.DefinirIdCentroCustoItemOrcamento(Orcamento, this, idCentroCusto.Value);
            IdClienteCentroCusto = idCentroCusto.Value;
            // The name is cleared first, so an id of 0 leaves it empty. It is looked up only for
            // positive ids.
            NomeCentroCusto = string.Empty;

            //Obtém a descrição do Centro de Custo
            if (IdClienteCentroCusto > 0)
                NomeCentroCusto = DomainBaseRepository<ClienteCentroCusto, IClienteCentroCustoRepository>.Repository.ObterNome(IdClienteCentroCusto);
        }

        /// <summary>
        /// Define o tipo de entrega buscando na base.
        /// </summary>
        public void DefinirTipoEntrega(string codigoTipoEntrega)
        {
            // Rules returns the code it actually chose, which may differ from the argument. That
            // code is then loaded into TipoEntrega.
            string tipoEntregaDefinido = Rules.DefinirTipoEntregaItemOrcamento(Orcamento, this, codigoTipoEntrega);
            SetTipoEntrega(tipoEntregaDefinido);
        }

        public void DefinirTipoFaturamento(TiposFaturamentoItemOrcamento? tipoFaturamento)
        {
            Rules.DefinirTipoFaturamentoItemOrcamento(Orcamento, this, tipoFaturamento);
        }

        public void DefinirTurnoEntrega(TurnosEntrega? turnoEntrega)
        {
            Rules.DefinirTurnoEntregaItemOrcamento(Orcamento, this, turnoEntrega);
        }

        public void DefinirValorIPI(double valor)
        {
            Rules.DefinirValorIPIItemOrcamento(Orcamento, this, valor);
        }

        public void DefinirVendaSobEncomenda(bool vendaSobEncomenda)
        {
            Rules.DefinirVendaSobEncomendaItemOrcamento(Orcamento, this, vendaSobEncomenda);
        }

        public void Excluir()
        {
            Rules.ExcluirItemOrcamento(Orcamento, this);
        }

        public string ObterDescricaoTemporaria(Orcamento orcamento, ItemOrcamento itemOrcamento)
        {
            var resultado = Rules.ObterDescricaoTemporaria(orcamento, itemOrcamento);
            return resultado;
        }

        /// <summary>
        /// Largamente utilizado para recuperar paradas no banco de dados.
        /// Seta o tipo de entrega utilizando a variavel TipoEntrega, caso ela seja nula.
        /// </summary>
        public ItemOrcamento SetTipoEntrega(string codigoTipoEntrega)
        {
            // Returns this so calls can be chained. A null or empty code leaves TipoEntrega as it
            // is.
            if (string.IsNullOrEmpty(codigoTipoEntrega))
                return this;

            // Queries the repository only when no type is loaded or the loaded code differs, so
            // repeated calls with the same code do not query again.
            if (TipoEntrega == null || TipoEntrega.Codigo != codigoTipoEntrega)
                TipoEntrega = DomainBaseNoRules<TipoEntrega, Repositorios.Venda.Orcamento.ITipoEntregaRepository>.Repository.Obter(codigoTipoEntrega);
            
            return this;
        }

        public SimularDescontoItemOrcamentoContract SimularDesconto(double? preco, double? percentualDesconto, double? percentualBonificacao, double? percentualDescontoGeralOrcamento)
        {
            // Returns null when both preco and percentualDesconto are null. A missing bonificação
            // counts as 0.
            if (!(preco ?? percentualDesconto).HasValue) return null;
            if (!percentualBonificacao.HasValue) percentualBonificacao = 0;
            var resultado = new SimularDescontoItemOrcamentoContract();

            // An explicit preco takes precedence over the percentage. With a table price of 100
            // and 10%, the price is 90 before Truncar with the CASAS_DECIMAIS_PRECO_VENDA
            // parameter.
            resultado.Preco = (preco ?? PrecoUnitarioTabela * (1 - (percentualDesconto.Value / 100))).Truncar(Parametro.Obter<int>("CASAS_DECIMAIS_PRECO_VENDA"));

            // The bonificação is applied on top of the discounted price: 90 with 5% gives 85.5.
            if (percentualBonificacao > 0)
                resultado.Preco = (resultado.Preco.Value * (1 - (percentualBonificacao.Value / 100))).Truncar(Parametro.Obter<int>("CASAS_DECIMAIS_PRECO_VENDA"));

            // When both preco and percentage are given, the returned percentage is the one passed
            // in, not one derived from preco.
            resultado.PercentualDesconto = percentualDesconto ?? ((PrecoUnitarioTabela - preco.Value) / PrecoUnitarioTabela * 100);

            resultado.PercentualBonificacao = percentualBonificacao;

            resultado.DescontoPendente = Rules.DescontoPendenteItemOrcamento(Orcamento, this, resultado.Preco.Value, percentualBonificacao.Value);

            resultado.BonificacaoPendente = Rules.BonificacaoPendenteItemOrcamento(Orcamento, this, percentualBonificacao.Value);

            // Adds the order-wide discount on top of the item price. With table 100, price 90 and
            // 5% overall, (100 − 90 + 4.5) / 100 × 100 = 14.5.
            resultado.PercentualDescontoTotal = ((PrecoUnitarioTabela - resultado.Preco + (resultado.Preco * ((percentualDescontoGeralOrcamento ?? 0) / 100)))
                                                 .Value / PrecoUnitarioTabela * 100).Truncar(Parametro.Obter<int>("CASAS_DECIMAIS_PRECO_VENDA"));

            // Checked only when the item-level discount is positive.
            resultado.PendenciaDescontoSobreOferta = resultado.PercentualDesconto > 0 && VerificarPendenciaDescontoSobreOferta(resultado.PercentualDesconto.Value, resultado.Preco.Value);

            // The commission band is looked up by the total discount percentage. With no matching
            // band, both commission fields stay unset.
            ComissaoDesconto comissao = DomainBaseRepository<ComissaoDesconto, Repositorios.Produto.IComissaoDescontoRepository>.Repository.BuscarComissaoDesconto(resultado.PercentualDescontoTotal.Value);
            if (comissao != null)
            {
                resultado.PercentualComissao = comissao.perccomissao;
                // When DESCONTO_ACUMULADO is not "S" and the client works with comissão desconto,
                // the commission base uses the total discount: table 100, total 14.5%, rate 2%
                // gives (100 − 14.5) × 0.02 = 1.71. Otherwise only the item discount is used.
                if ((Parametro.Obter<string>("DESCONTO_ACUMULADO") != "S" && DomainBaseRepository<ComissaoDesconto, Repositorios.Produto.IComissaoDescontoRepository>.Repository.ClienteTrabalhaComComissaoDesconto()))
                    resultado.Comissao = (PrecoUnitarioTabela - ((PrecoUnitarioTabela * (resultado.PercentualDescontoTotal / 100)) as double?)) * (resultado.PercentualComissao / 100);
                else
                    resultado.Comissao = (PrecoUnitarioTabela - ((PrecoUnitarioTabela * (resultado.PercentualDesconto / 100)) as double?)) * (resultado.PercentualComissao / 100);
            }
            return resultado;
        }

        private bool VerificarPendenciaDescontoSobreOferta(double percentualDesconto, double precoProduto)
        {
            // True only when the item has an offer, has a discount or a price below the table
            // price, and the RATEIA_DESCONTO_PRODUTO_OFERTA parameter is "N".
            bool resultado = OidOferta > 0 && (percentualDesconto > 0 || precoProduto < PrecoUnitarioTabela) && DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("RATEIA_DESCONTO_PRODUTO_OFERTA") == "N";

            return resultado;
        }

        /// <summary>
        /// Lista os estoques nas filiais para o controle.
        /// </summary>
        /// <returns>Retorna uma lista de EstoqueProdutoContract.</returns>
        public ProdutoFiliaisContract ListarEstoquesFiliais()
        {
            // Reloads the product from the repository by code and does not use the item's Produto
            // data. Produto must not be null here.
            var produto = DomainBase<Produto.Produto, Repositorios.Produto.IProdutoRepository, IProdutoRules>.Repository.Obter(this.Produto.Codigo, true);
            ProdutoFiliaisContract produtosFiliaisContract = (produto != null) ? produto.Transform<GalraRo.Produto.Contratos.ProdutoFiliaisContract>() : null;
            // Reading FilialRetirada may trigger its lookup. When it gives no branch, the quote's
            // own branch is used.
            string filialRetirada = ((FilialRetirada != null) ? FilialRetirada.Codigo : Orcamento.Filial.Codigo);
            if (produtosFiliaisContract != null)
            {
                foreach (var item in produtosFiliaisContract.Estoques)
                {
                    // Only the pickup branch carries the ordered quantity; all other branches get
                    // 0.
                    item.QuantidadePedida = item.CodigoFilial == filialRetirada ? Quantidade : 0;

                    item.QuantidadeDisponivel = item.Quantidade - item.QuantidadeReservada;

                    // With 4 available and 10 ordered the difference is 6. With −2 available it is
                    // the full 10. It is null for branches where nothing is ordered.
                    if (item.QuantidadePedida == 0)
                        item.QuantidadeDiferenca = null;
                    else
                        item.QuantidadeDiferenca = item.QuantidadeDisponivel < 0 ?
                        item.QuantidadePedida : item.QuantidadePedida - item.QuantidadeDisponivel;
                }
            }
            return produtosFiliaisContract;
        }

        public ProdutoFiliaisContract ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento(string FilialOrcamento, IList<string> filiaisExibirEstoqueGridOrcamento)
        {
            // Products whose code starts with "T" and products the repository cannot find both
            // give null.
            if (this.Produto.Codigo.StartsWith("T")) return null;
            var produto = DomainBase<Produto.Produto, Repositorios.Produto.IProdutoRepository, IProdutoRules>.Repository.Obter(this.Produto.Codigo, true);
            ProdutoFiliaisContract produtosFiliaisContract = (produto != null) ? produto.Transform<GalraRo.Produto.Contratos.ProdutoFiliaisContract>() : null;
            string filialRetirada = ((FilialRetirada != null) ? FilialRetirada.Codigo : FilialOrcamento);
            if (produtosFiliaisContract == null) return null;

            // Adds zero-stock rows for requested branches that have no stock record, so that each
            // requested branch appears in the grid.
            foreach (var filialExibir in filiaisExibirEstoqueGridOrcamento)
            {
                if (!produtosFiliaisContract.Estoques.Any(e => e.CodigoFilial == filialExibir))
                {
                    produtosFiliaisContract.Estoques.Add(new GalraRo.Produto.Contratos.Estoque.EstoqueFilialBasicoContract()
                    {
                        CodigoFilial = filialExibir,
                        Quantidade = 0,
                        QuantidadeReservada = 0,
                        QuantidadePedida = 0,
                        QuantidadeDisponivel = 0,
                        QuantidadeDiferenca = 0,
                        QuantidadePedidoFornecedor = 0
                    });
                }
            }
            // Sorted by branch code with the default string comparer before the quote's branch is
            // moved to the front.
            var listaOrdenada = produtosFiliaisContract.Estoques.OrderBy(e => e.CodigoFilial);
            produtosFiliaisContract.Estoques = listaOrdenada.ToList();

            if (produtosFiliaisContract != null)
            {
                // Moves each row matching the quote's branch to index 0, walking backwards so that
                // indexes of rows not yet visited stay valid.
                for (int i = produtosFiliaisContract.Estoques.Count - 1; i >= 0; i--)
                {
                    if (produtosFiliaisContract.Estoques[i].CodigoFilial == FilialOrcamento)
                    {
                        var estoque = produtosFiliaisContract.Estoques[i];
                        produtosFiliaisContract.Estoques.RemoveAt(i);
                        produtosFiliaisContract.Estoques.Insert(0, estoque);
                    }
                }
                for (int i = produtosFiliaisContract.Estoques.Count - 1; i >= 0; i--)
                {
                    // Keeps a row when its branch code contains any requested string as a
                    // substring, not only when it matches exactly. For example, a request for "01"
                    // also keeps branch "101".
                    if (filiaisExibirEstoqueGridOrcamento.Any(produtosFiliaisContract.Estoques[i].CodigoFilial.Contains))
                    {
                        produtosFiliaisContract.Estoques[i].QuantidadePedida = produtosFiliaisContract.Estoques[i].CodigoFilial == filialRetirada ? Quantidade : 0;

                        // Rounded to 3 decimals, unlike ListarEstoquesFiliais. The difference uses
                        // the same rules as there.
                        produtosFiliaisContract.Estoques[i].QuantidadeDisponivel = Math.Round(produtosFiliaisContract.Estoques[i].Quantidade - produtosFiliaisContract.Estoques[i].QuantidadeReservada, 3);

                        if (produtosFiliaisContract.Estoques[i].QuantidadePedida == 0)
                            produtosFiliaisContract.Estoques[i].QuantidadeDiferenca = null;
                        else
                            produtosFiliaisContract.Estoques[i].QuantidadeDiferenca = produtosFiliaisContract.Estoques[i].QuantidadeDisponivel < 0 ? produtosFiliaisContract.Estoques[i].QuantidadePedida : Math.Round(produtosFiliaisContract.Estoques[i].QuantidadePedida - produtosFiliaisContract.Estoques[i].QuantidadeDisponivel, 3);
                    }
                    else
                    {
                        // Removing while iterating backwards does not skip any row.
                        produtosFiliaisContract.Estoques.RemoveAt(i);
                    }
                }
            }
            return produtosFiliaisContract;
        }

        public void DefinirPercentualBonificacao(double? percentualBonificacao)
        {
            Rules.DefinirBonificaoProdutoItemOrcamento(Orcamento, this, percentualBonificacao);
        }

        public void DefinirPedidoCompra(string pedidoCompra)
        {
            Rules.DefinirPedidoCompra(Orcamento, this, pedidoCompra);
        }

        public void DefinirDesativaRegimeEspecial(bool desativaRegimeEspecial)
        {
            Rules.DefinirDesativaRegimeEspecialItemOrcamento(Orcamento, this, desativaRegimeEspecial);
        }

        public void DefinirBloquearRegimeEspecial(bool bloquearRegimeEspecial)
        {
            Rules.DefinirBloquearRegimeEspecialItemOrcamento(Orcamento, this, bloquearRegimeEspecial);
        }
    }
}
