/*
 * Runs Orcamento operations as a per-call WCF service. Almost every method loads the Orcamento
 * through _ObterOrcamentoPeloIdentificador, calls one domain method on it and maps the entity back
 * to a contract with Transform. Criar is the import entry point: it checks the incoming contract,
 * takes an exclusivity control for the origin order, and picks CriarEletro or CriarHCU from the
 * VERSAO_SISTEMA_UTILIZADA parameter, releasing the control in finally. CadastrarAtualizarCliente
 * finds a client's Codigo from its unformatted CPF/CNPJ, fills an omitted Contribuinte flag
 * through TratarContribuinteOmitidoJSON and then saves the client under the Orcamento's
 * identifier.
 */
namespace GalraRo.Venda.Servicos
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.ServiceModel;

    using Core;
    using Core.Exceptions;
    using Core.Logging;
    using Data.Pagging;
    using Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
    using Entidades.Cliente;
    using Entidades.Comum;
    using Entidades.Venda;
    using Entidades.Venda.Orcamento;
    using Infrastructure.CC.Core;
    using Produto.Contratos;
    using GalraRo.Regras.Cliente;
    using GalraRo.Regras.Comum;
    using GalraRo.Regras.Venda.Orcamento;
    using GalraRo.Repositorios.Cliente;
    using GalraRo.Repositorios.Comum;
    using GalraRo.Repositorios.Venda.Orcamento;
    using Security;
    using Spring.Data;
    using global::Spring.Transaction.Interceptor;
    using Venda.Contratos.Orcamento;
    using Venda.Contratos.Orcamento.Cliente;
    using Venda.Contratos.Orcamento.Financeiro.Parcelamento.FormaPagamento;
    using Venda.Contratos.Orcamento.Produto;
    using Venda.Contratos.Orcamento.Profissionais;
    using Venda.Contratos.Orcamento.Transporte;
    using Venda.Contratos.Orcamento.Vendedor;

    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public partial class OrcamentoService : IOrcamentoService
    {
        #region lazy

        private bool _SilenciarWarning { get; set; }

        #endregion

        #region ObterOrcamentoPeloIdentificador

        /// <summary>
        /// Every identifier-based operation below loads its Orcamento through this one helper,
        /// always passing true as the second argument, so a change here affects all of those
        /// endpoints at once.
        /// </summary>
        private Orcamento _ObterOrcamentoPeloIdentificador(string identificadorOrcamento)
        {
            return Entidades.Venda.Orcamento.Orcamento.Obter(identificadorOrcamento, true);
        }

        #endregion

        #region Itens

        /// <summary>
        /// Read-only: the Orcamento is loaded and mapped straight to the items-and-totals contract
        /// without being changed.
        /// </summary>
        public ItensTotaisOrcamentoContract ObterItensTotaisOrcamento(string identificadorOrcamento)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            var itensTotaisOrcamentoContract = orcamento.Transform<ItensTotaisOrcamentoContract>();
            return itensTotaisOrcamentoContract;
        }

        public ItensTotaisOrcamentoContract AdicionarItens(string identificadorOrcamento, IList<CriarItemOrcamentoContract> produtos)
        {
            LogMU logMU = new Core.Logging.LogMU(nameof(AdicionarItens));

            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            // Items are added on the domain entity before mapping, so the contract built on the
            // next line already contains them.
            orcamento.AdicionarItens(produtos);
            var itensTotaisOrcamentoContract = orcamento.Transform<ItensTotaisOrcamentoContract>();
            int umaFoto;
            // TryParse leaves umaFoto at 0 when the parameter is missing or not numeric, so only
            // an exact value of 1 turns on the image trimming.
            int.TryParse(Parametro.Obter("VISUALIZA_IMAGEM_PRODUTO"), out umaFoto);
            if (umaFoto == 1)
            {
                foreach (var item in itensTotaisOrcamentoContract.ItensOrcamento)
                {
                    // With VISUALIZA_IMAGEM_PRODUTO set to 1, an item with 3 images leaves with a
                    // new list holding only its first image. Items with 0 or 1 images are not
                    // touched, so an empty list is never indexed.
                    if (item.Imagens.Count > 1)
                    {
                        item.Imagens = new List<Produto.Contratos.ImagemProdutoContract>() { item.Imagens[0] };
                    }
                }
            }

            return itensTotaisOrcamentoContract;
        }

        public IList<ItemOrcamentoContract> AdicionarProdutosForaEstoque(string identificadorOrcamento, IList<ProdutoForaEstoqueContract> produtos)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            orcamento.AdicionarProdutosForaEstoque(produtos);
            var itens = orcamento.ObterListaItensAtualizada();
            // Callers get null, not an empty list, when the updated list is null or has no items,
            // so they must check for null.
            return (itens != null && itens.Any()) ? itens.TransformList<ItemOrcamentoContract>() : null;
        }
        #endregion

        #region Profissionais

        public AdicionarProfissionaisContract AdicionarProfissionais(string identificadorOrcamento, IList<ProfissionalContract> profissionais)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            orcamento.AdicionarProfissionais(profissionais);
            var adicionarProfisssionaisContract = orcamento.Transform<AdicionarProfissionaisContract>();
            return adicionarProfisssionaisContract;
        }
        #endregion

        #region Vendedores

        public AdicionarVendedoresContract AdicionarVendedores(string identificadorOrcamento, IList<GalraRo.Vendedor.Contratos.VendedorContract> vendedores, string senhaVendedor)
        {
            // The check runs before the Orcamento is loaded. Any parameter value other than
            // exactly "S", including "s" or a missing value, rejects the call with a
            // DomainLayerException.
            if (DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("PERMITE_VENDA_MAIS_DE_UM_VENDEDOR") != "S")
            {
                throw new DomainLayerException("Empresa não trabalha com múltiplos vendedores no orçamento.");
            }
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            // The vendor password is passed on unchanged; checking it is left to the domain
            // entity.
            orcamento.AdicionarVendedores(vendedores, senhaVendedor);
            var adicionarVendedoresContract = orcamento.Transform<AdicionarVendedoresContract>();
            return adicionarVendedoresContract;
        }
        #endregion

        #region Produto

        public ItensTotaisOrcamentoContract AlterarPedidoCompraCliente(string identificadorOrcamento, int identificador, string numPedidoCompraCliente)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            var item = orcamento.ObterItem(identificador);
            // An unknown item identifier returns null instead of throwing, and the Orcamento is
            // left unchanged.
            if (item == null)
                return null;

            item.AlterarPedidoCompraCliente(numPedidoCompraCliente);

            var itensTotaisOrcamentoContract = orcamento.Transform<ItensTotaisOrcamentoContract>();
            return itensTotaisOrcamentoContract;
        }
        #endregion

        #region Cliente
        public AtualizaClienteOrcamentoContract AtualizaClienteOrcamento(string identificadorOrcamento, int codigoCliente, bool validarCliente, string senha = null, string senhaVendedorRelacionado = null)
        {
            // Unlike the other methods, the work runs inside FluentExecution. The lambda returns
            // the Orcamento entity itself, and FluentExecution produces the
            // AtualizaClienteOrcamentoContract from it.
            return FluentExecution<AtualizaClienteOrcamentoContract>.Execute(delegate
            {
                var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
                // The client is updated for the Orcamento's own branch, taken from Filial.Codigo.
                // The fixed true and false flags are passed as they stand.
                orcamento.AtualizarCliente(codigoCliente, validarCliente, senha, senhaVendedorRelacionado, true, orcamento.Filial.Codigo, false);
                return orcamento;
            });
        }
        #endregion

        #region Orçamento
        public AtualizarDadosOrcamentoContract AtualizarDadosOrcamento(OrcamentoContract orcamentoContract)
        {
            // The identifier is read from inside the contract, and the same contract then carries
            // the new data into Atualizar.
            var orcamento = _ObterOrcamentoPeloIdentificador(orcamentoContract.IdentificadorOrcamento);
            orcamento.Atualizar(orcamentoContract);
            return orcamento.Transform<AtualizarDadosOrcamentoContract>();
        }
        #endregion

        #region Entrega
        public AtualizarEntregaContract AtualizarEntrega(AtualizarEntregaContract atualizarEntrega)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(atualizarEntrega.IdentificadorOrcamento);
            orcamento.AtualizarEntrega(atualizarEntrega.DataPrevisaoEntrega, atualizarEntrega.DataMarcadaEntrega, atualizarEntrega.TurnoEntrega, atualizarEntrega.EntregaPosterior, atualizarEntrega.ExpedicaoExpressa);
            // The reply is the Orcamento after the change, mapped back into the same contract type
            // that was received.
            return orcamento.Transform<AtualizarEntregaContract>();
        }

        public bool ReplicarDatas(AtualizarEntregaContract atualizarEntrega, bool alterarDataPrevista)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(atualizarEntrega.IdentificadorOrcamento);
            var data = atualizarEntrega.DataPrevisaoEntrega;
            // alterarDataPrevista picks which date is copied: true uses DataPrevisaoEntrega and
            // false uses DataMarcadaEntrega. The chosen date must have a value, because .Value is
            // read below.
            if (!alterarDataPrevista)
            {
                data = atualizarEntrega.DataMarcadaEntrega;
            }
            orcamento.ReplicarDatas(data.Value, alterarDataPrevista);
            // Returns true on every run that does not throw; failures show up only as exceptions.
            return true;
        }
        #endregion

        #region Formas de Pagamento

        #region AtualizarFormaPagamentoOrcamento

        public AtualizarFormaPagamentoOrcamentoContract AtualizarFormaPagamentoOrcamento(
            string identificadorOrcamento, int codigoFormaPagamento, int? codigoTipoDocumento, bool validar, int? quantidadeParcelas = null)
        {
            var orcamento = _ObterOrcamentoPeloIdentificador(identificadorOrcamento);
            // quantidadeParcelas is null when the caller omits it; it and codigoTipoDocumento are
            // passed to the domain unchanged.
            orcamento.AtualizarFormaPagamento(codigoFormaPagamento, codigoTipoDocumento, validar, quantidadeParcelas);
            return orcamento.Transform<AtualizarFormaPagamentoOrcamentoContract>();
        }

        #endregion

        #endregion

        #region Consultar orçamento

        public OrcamentoContract ConsultarOrcamento(int numeroOrcamento, string senhaVendedor)
        {
            // Looks up by the numeric Orcamento number through the repository instead of by the
            // string identifier, passing the vendor password. A null result is returned as null.
            var orcamento = DomainBase<Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository.Obter(numeroOrcamento, true, senhaVendedor, true);
            var orcamentoContract = orcamento != null ? orcamento.Transform<OrcamentoContract>() : null;
            return orcamentoContract;
        }

        #endregion

        #region Criar pré-venda

        /// <summary>
        /// Runs inside a Spring-managed transaction with ReadUncommitted isolation, so the
        /// SaveOrUpdate and Flush below belong to that transaction.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public PreVendaContract CriarPreVenda(CriarPreVendaContract preVendaContract)
        {
            if (UsuarioLogado.Current != null && UsuarioLogado.Current.IdSessao.HasValue
                && (UsuarioLogado.Current.IdSessao.Value == 0
                    || UsuarioLogado.Current.IdSessao.Value > 7))
            {
            }

            var preVenda = preVendaContract.Transform<PreVenda>();
            foreach (var item in preVendaContract.Produtos)
            {
                // Every product must carry a Codigo. The first product without one aborts the
                // whole pre-sale with a DomainLayerException before anything is saved.
                if (string.IsNullOrEmpty(item.Codigo)) throw new DomainLayerException("O campo 'Codigo' é obrigatório.");
                // A null or empty TipoEntregaDefinido is set to an empty string on the incoming
                // item, so the mapping sees an empty string rather than null.
                if (string.IsNullOrEmpty(item.TipoEntregaDefinido)) item.TipoEntregaDefinido = "";
                var itemPreVenda = item.Transform<ItemPreVenda>();
                // CodigoProduto is set explicitly after Transform, copied from the contract's
                // Codigo.
                itemPreVenda.CodigoProduto = item.Codigo;
                preVenda.AdicionaItemPrevenda(itemPreVenda);
            }
            preVenda.SaveOrUpdate();
            // Flush pushes the pending writes out right after SaveOrUpdate, before the result is
            // mapped back to a contract.
            preVenda.Flush();

            return preVenda.Transform<PreVendaContract>();
        }
        #endregion

        #region Criar orçamento

        public OrcamentoContract Criar(CriarOrcamentoContract orc)
        {
            // The random number tags the log context and every error message of this call, so one
            // import's lines can be told apart from concurrent ones.
            int processoRandom = _RandomNumero.Next();
            // The log context also records IdPedidoOrigem and OrigemPedido; OrigemPedido is logged
            // as 0 when it is null.
            LogMU logMU = new LogMU(nameof(OrcamentoService) + "." + nameof(Criar), $"PROCESS0_{processoRandom}", "ID_PEDIDO_ORIGEM_" + orc.IdPedidoOrigem, $"ORIGEM_PEDIDO_{orc.OrigemPedido.GetValueOrDefault()}");

            try
            {
                if (UsuarioLogado.Current != null && UsuarioLogado.Current.IdSessao.HasValue
                && (UsuarioLogado.Current.IdSessao.Value == 0
                    || UsuarioLogado.Current.IdSessao.Value > 7))
                {
                }
            }
            catch (Exception e)
            {
                logMU.Error("ValidaSessaoAplicativo()");
                logMU.Error(ObterStackTraceCompleta.Obter(e));
                throw;
            }

            OrcamentoContract contract = null;

            // These checks run before any exclusivity control exists. A missing client, a null
            // CPF/CNPJ or one made only of spaces fails at once.
            if (orc.Cliente == null || orc.Cliente.CpfCnpj == null || orc.Cliente.CpfCnpj.Trim() == string.Empty)
            {
                throw new DomainLayerException($"processo={processoRandom} - Json inválido - Não foi informado o cliente ou o CPF/CNPJ do cliente.");
            }

            // A null or empty product list is rejected the same way, with the process number in
            // the message.
            if (orc.Produtos == null || orc.Produtos.Count == 0)
            {
                throw new DomainLayerException($"processo={processoRandom} - Json inválido - Não foi informado os produtos.");
            }

            // Read once, this value picks the creation path and is read again in the catch block
            // to log which path failed.
            var versaoSistema = Parametro.Obter("VERSAO_SISTEMA_UTILIZADA");
            bool existiuControleExclusividade = false;
            try
            {
                logMU.Performance("Inicio Importacao Pedido");

                // The control is taken before either creation path. The returned flag records
                // whether one was created, and the control is removed afterwards only in that
                // case.
                existiuControleExclusividade = CriarControleExclusividade(orc.IdPedidoOrigem, orc.OrigemPedido.GetValueOrDefault(), processoRandom);
                // The parameter is converted with ToInt32, and 38477 selects CriarEletro.
                if (versaoSistema.ToInt32() == 38477)
                {
                    // Through the container, so that CriarEletro's own transaction (RequiresNew) is in force.
                    contract = global::GalraRo.Spring.ObjectFactory.GetObject<IOrcamentoService>().CriarEletro(orc);
                    logMU.Info($"Pedido Importado PediCliCad.Numped={contract.Numero}");
                }
                else if (versaoSistema.ToInt32() == 38476 || string.IsNullOrWhiteSpace(versaoSistema) || versaoSistema == "0")
                {
                    contract = CriarHCU(orc, processoRandom);
                    logMU.Info($"Pedido Importado PediCliCad.Numped={contract.Numero}");
                }
                else
                {
                    // Any other value aborts the import, and the message quotes the trimmed
                    // parameter value.
                    throw new DomainLayerException($"processo={processoRandom} - O sistema configurado não está preparado para criar um orçamento [" + versaoSistema.TrimEnd() + "] - parametro VERSAO_SISTEMA_UTILIZADA");
                }


            }
            catch (Exception e)
            {
                // The same test as in the try block decides which path name is logged with the
                // stack trace.
                if (versaoSistema.ToInt32() == 38477)
                {
                    logMU.Error(nameof(CriarEletro) + "()");
                }
                else
                {
                    logMU.Error(nameof(CriarHCU) + "()");
                }
                logMU.Error(ObterStackTraceCompleta.Obter(e));

                // Only for a null-reference message, in Portuguese or English, is the control
                // released here already. Any error from that release is swallowed, and the
                // original exception is then rethrown unchanged.
                if (e.Message.Contains("Referência de objeto não definida para uma instância de um objeto") || e.Message.Contains("Object not set to instance of Object"))
                {
                    try
                    {
                        if (existiuControleExclusividade) RemoverControleExclusividade(orc.IdPedidoOrigem, orc.OrigemPedido.GetValueOrDefault(), processoRandom);
                    }
                    catch { }
                }

                throw;
            }
            finally
            {
                // The finally block runs on success and failure alike, and removes the control
                // whenever one was created.
                logMU.Info("Termino importacao de pedido");
                logMU.Info($"Criou controle de exclusividade: {existiuControleExclusividade}");

                if (existiuControleExclusividade) RemoverControleExclusividade(orc.IdPedidoOrigem, orc.OrigemPedido.GetValueOrDefault(), processoRandom);
            }

            return contract;
        }
        #endregion

        #region Contribuinte
        /// <summary>
        /// Works out the "S"/"N" contribuinte value for a client whose JSON left it out. A new
        /// client (Codigo 0) gets "S" only when InscricaoEstadual is filled and does not start with
        /// ISENT. For an existing client an Aditivo is read, and its code depends on the document
        /// length: 11 characters or fewer, as an unformatted CPF has, or more. A null
        /// InscricaoEstadual takes the aditivo's answer. If only the address has an IE the result
        /// is "S", if only the aditivo has one it is "N", and otherwise the text of aditivo 17648
        /// is returned, which may be null.
        /// </summary>
        protected string TratarContribuinteOmitidoJSON(GalraRo.Cliente.Contratos.ClienteContract clienteContract, string cpfCnpjClienteSemFormatacao)
        {
            string contribuinteAux = "";
            bool enderecoTemIE = (!string.IsNullOrEmpty(clienteContract.InscricaoEstadual) && !clienteContract.InscricaoEstadual.Trim().ToUpper().StartsWith("ISENT"));

            if (clienteContract.Codigo == 0)
            {
                contribuinteAux = enderecoTemIE
                    ? "S"
                    : "N";
            }
            else
            {
                int codigoAditivoCorrespondenteASeremBuscados = cpfCnpjClienteSemFormatacao.Trim().Length <= 11 ? 28252 : 3009;
                var aditivo = DomainBaseRepository<Aditivo, IAditivoRepository>.Repository.ObterAditivo(clienteContract.Codigo, codigoAditivoCorrespondenteASeremBuscados);

                // Null when no aditivo is found; otherwise the text is trimmed and upper-cased
                // before the ISENT check.
                string contribuinteAditivo = aditivo?.ValorTexto.Trim().ToUpper();

                bool contribuinteAditivoTemIE = (!string.IsNullOrEmpty(contribuinteAditivo) && !contribuinteAditivo.Trim().ToUpper().StartsWith("ISENT"));

                if (clienteContract.InscricaoEstadual == null)
                    enderecoTemIE = contribuinteAditivoTemIE;

                if (enderecoTemIE && !contribuinteAditivoTemIE)
                    contribuinteAux = "S";
                else if (!enderecoTemIE & contribuinteAditivoTemIE)
                    contribuinteAux = "N";
                else
                    contribuinteAux = DomainBaseRepository<Aditivo, IAditivoRepository>.Repository.ObterAditivo(clienteContract.Codigo, 17648)?.ValorTexto.Trim().ToUpper();
            }

            return contribuinteAux;
        }
        #endregion

        #region Atualizar/Cadastrar Cliente
        /// <summary>
        /// Holds nested locks on the service, the client contract and the Orcamento, always taken
        /// in that order, for the whole lookup and save.
        /// </summary>
        public void CadastrarAtualizarCliente(GalraRo.Cliente.Contratos.ClienteContract cliente, Orcamento orcamento)
        {
            lock (this)
            {
                lock (cliente)
                {
                    lock (orcamento)
                    {
                        // Strips dots, hyphens, underscores, slashes and backslashes, so
                        // "123.456.789-09" becomes "12345678909".
                        var cpfCnpjClienteSemFormatacao = cliente.CpfCnpj
                            .Replace(".", string.Empty)
                            .Replace("-", string.Empty)
                            .Replace("_", string.Empty)
                            .Replace("/", string.Empty)
                            .Replace(@"\", string.Empty)
                            .Replace(@"//", string.Empty); ;

                        // First looks for an existing Pessoa with that document; if one is found,
                        // its Codigo is copied onto the contract.
                        var cnpjCliente = DomainBaseRepository<Pessoa, IPessoaRepository>.Repository.ObterPorCpfCnpj(cpfCnpjClienteSemFormatacao);
                        if (cnpjCliente == null)
                        {
                            PageMessage<Cliente> pesquisaId = null;
                            try
                            {
                                // Otherwise clients are searched by the same document. A "Nenhum
                                // registro encontrado." exception counts as no match; any other
                                // error is rethrown after session details are added to ex.Data.
                                pesquisaId = DomainBase<Cliente, IClienteRepository, IClienteRules>.Repository.PesquisarClientes(new GalraRo.Cliente.Contratos.PesquisaClienteContract() { CpfCnpj = cpfCnpjClienteSemFormatacao }, null);
                            }
                            catch (Exception ex)
                            {
                                try
                                {
                                    // Adding to Data can itself throw, for example on a duplicate
                                    // key or when there is no current user. The inner catch keeps
                                    // that from replacing the original exception.
                                    ex.Data.Add("UserMessage", $"oidSessaoAplivativo:{UsuarioLogado.Current.IdSessao} - Usuario:{UsuarioLogado.Current.NomeUsuario}");
                                }
                                catch (Exception excp)
                                {
                                    string xx = excp.Message;
                                }

                                if (ex.Message != "Nenhum registro encontrado.") throw;
                            }


                            // When several clients match, the first one's Codigo is used; with no
                            // match, Codigo stays as it was received.
                            if (pesquisaId?.Entities != null && pesquisaId.Entities.Any()) cliente.Codigo = pesquisaId.Entities.First().Codigo;
                        }
                        else
                        {
                            cliente.Codigo = cnpjCliente.Codigo;
                        }

                        // Only an omitted Contribuinte is worked out here; an explicit true or
                        // false from the JSON is kept.
                        if (!cliente.Contribuinte.HasValue)
                            cliente.Contribuinte = TratarContribuinteOmitidoJSON(cliente, cpfCnpjClienteSemFormatacao) == "S";

                        // The client is saved last, after Codigo and Contribuinte are settled,
                        // under the Orcamento's identifier.
                        SalvarCliente(orcamento.IdentificadorOrcamento, cliente);
                    }
                }
            }
        }
        #endregion
    }
}
