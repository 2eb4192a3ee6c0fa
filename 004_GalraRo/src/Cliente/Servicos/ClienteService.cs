/*
 * Exposes the WCF client service: each operation reads or saves customer data through the shared
 * static repository and rule accessors on DomainBase and DomainBaseRepository, then maps the
 * entities to contract types with Transform or TransformList. The class keeps no state of its own,
 * so calls can arrive in any order. CadastroSimplificado builds a full ClienteContract from a
 * reduced form and saves it through the entity's Salvar. The batch credit-note flow runs in a
 * fixed order: download a Word template to a temporary file, load the selected credits, add the
 * branch and company data, record the print, render a PDF and delete the file.
 */
using GalraRo.Cliente.Contratos;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Security.Credentials;
using GalraRo.Core.Validators;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Cliente;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Venda;
using GalraRo.Financeiro.Contratos;
using GalraRo.Infrastructure.CC.Core.Net;
using GalraRo.OpenXml;
using GalraRo.Regras.Cliente;
using GalraRo.Repositorios.Cliente;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Security;
using GalraRo.Spring.Data;
using Spring.Transaction.Interceptor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace GalraRo.Cliente.Servicos
{
    /// <summary>
    /// PerCall gives each request a fresh instance, so no field could carry data between
    /// operations. AddressFilterMode.Any accepts a message whatever its To address is.
    /// </summary>
    [ServiceBehavior(
        AddressFilterMode = AddressFilterMode.Any,
        InstanceContextMode = InstanceContextMode.PerCall)]
    public class ClienteService : IClienteService
    {
        public PageMessage<AcompanhamentoContract> ConsultarAcompanhamento(PesquisaClienteConsultasPadraoContract pesquisa)
        {
            // The repository returns a page of Acompanhamento entities, and the whole page is
            // mapped to the contract page type. A null page becomes a null result.
            PageMessage<Entidades.Comum.Acompanhamento> retorno = DomainBase<Entidades.Cliente.Cliente, IClienteRepository, IClienteRules>.Repository.ConsultarAcompanhamento(pesquisa);

            return retorno?.Transform<PageMessage<AcompanhamentoContract>>();
        }



        public CreditosClienteContract ConsultarCreditos(PesquisaClienteConsultasPadraoContract pesquisa)
        {
            // The page of credits feeds two things: the mapped document list and the sum of
            // CreditoDisponivel over the same entities.
            PageMessage<Entidades.Cliente.Credito> retorno = DomainBase<Entidades.Cliente.Cliente, IClienteRepository, IClienteRules>.Repository.ConsultarCreditos(pesquisa);

            CreditosClienteContract creditoCliente = new CreditosClienteContract
            {
                Documentos = retorno?.Entities.TransformList<CreditoContract>(),
                TotalDisponivel = retorno.Entities.Sum(d => d.CreditoDisponivel),
            };

            // Consulting credits is allowed unless the parameter is exactly "S". Any other value,
            // such as "N" or empty, leaves Permitido true.
            creditoCliente.Permitido = Parametro.Obter("EXIGIR_SENHA_CONSULTA_CREDITO_ORCAMENTO") != "S";

            return creditoCliente;
        }

        public FichaFinanceiraContract ConsultarFichaFinanceira(PesquisaClienteConsultasPadraoContract pesquisa)
        {
            FichaFinanceira fichaFinanceira = DomainBase<Entidades.Cliente.Cliente, IClienteRepository, IClienteRules>.Repository.ConsultarFichaFinanceira(pesquisa);

            return fichaFinanceira?.Transform<FichaFinanceiraContract>();
        }

        public LimiteCreditoContract ConsultarLimiteCredito(PesquisaClienteConsultasPadraoContract pesquisa)
        {
            LimiteCredito limiteCredito = DomainBase<Entidades.Cliente.Cliente, IClienteRepository, IClienteRules>.Repository.ConsultarLimiteCredito(pesquisa);

            return limiteCredito?.Transform<LimiteCreditoContract>();
        }

        /// <summary>
        /// Maps a freshly constructed entity, so the contract starts with whatever defaults the
        /// entity constructor sets. CadastroSimplificado uses this as the base for its contract.
        /// </summary>
        public ClienteContract CriarCliente()
        {
            Entidades.Cliente.Cliente cliente = new Entidades.Cliente.Cliente();

            return cliente.Transform<ClienteContract>();
        }

        public PageMessage<ItemPedidoContract> ListarCompras(ListarComprasContract filtros)
        {
            // The repository already returns contract types, so no mapping step follows.
            return DomainBaseRepository<ItemPedido, IItemPedidoRepository>.Repository.ListarComprasCliente(filtros);
        }

        public IList<FichaCrediarioContract> ListarFichaCrediario(int codigoCliente)
        {
            Entidades.Cliente.Cliente cliente = DomainBase<Entidades.Cliente.Cliente, IClienteRepository, IClienteRules>.Repository.Obter(codigoCliente);

            // An unknown code gives null instead of an empty list, so callers must tell "no
            // customer" apart from "no records".
            if (cliente == null)
                return null;

            IList<FichaCrediario> fichaCrediario = cliente.ListarFichaCrediario();

            return fichaCrediario?.TransformList<FichaCrediarioContract>();
        }

        public PageMessage<HistoricoLimiteCreditoContract> ListarHistoricoLimiteCredito(ListarHistoricoLimiteCreditoContract filtros)
        {
            PageMessage<HistoricoLimiteCredito> historicoLimiteCredito =
                DomainBaseRepository<HistoricoLimiteCredito, IHistoricoLimiteCreditoRepository>.Repository.Listar(filtros);

            return historicoLimiteCredito?.Transform<PageMessage<HistoricoLimiteCreditoContract>>();
        }

        public IList<SegmentoContract> ListarSegmentos()
        {
            // The repository comes from the Segmento-typed DomainBase, but ListarSegmentos is the
            // call that supplies the list.
            IList<Segmento> segmento = DomainBase<Segmento, IClienteRepository, IClienteRules>.Repository.ListarSegmentos();

            return segmento?.TransformList<SegmentoContract>();
        }

        public PageMessage<ItemPedidoContract> ListarUltimasCompras(ListarUltimasComprasContract listarUltimasCompras)
        {
            return DomainBaseRepository<ItemPedido, IItemPedidoRepository>.Repository
                .ListarUltimasComprasCliente(listarUltimasCompras.CodigoCliente, listarUltimasCompras.TamanhoPagina);
        }

        public PageMessage<DocumentosQuitadosContract> ListarDocumentosQuitados(ListarDocumentosQuitadosContract filtro)
        {
            // The repository returns contracts directly, so the result passes through unmapped.
            PageMessage<DocumentosQuitadosContract> result = DomainBase<Entidades.Cliente.Cliente, IClienteRepository, IClienteRules>.Repository.ListarDocumentosQuitados(filtro);
            return result;
        }

        public decimal ObterValorTotalDocumentosQuitados(int oidCliente)
        {
            var result = DomainBase<Entidades.Cliente.Cliente, IClienteRepository, IClienteRules>.Repository.ObterValorTotalDocumentosQuitados(oidCliente);
            return result;
        }

        public bool ObrigatorioInformarEmail(string numeroCpfCnpj)
        {
            return Entidades.Cliente.Cliente.ObrigatorioInformarEmail(numeroCpfCnpj);
        }

        /// <summary>
        /// Never returns null: a missing customer falls back to a new empty entity, so callers get
        /// a default contract.
        /// </summary>
        public ClienteContract ObterCliente(int codigoCliente, bool criarInstanciaSeNaoExistir = false)
        {
            Entidades.Cliente.Cliente cliente = DomainBase<Entidades.Cliente.Cliente, IClienteRepository, IClienteRules>.Repository.ObterCliente(codigoCliente) ?? new Entidades.Cliente.Cliente();

            return cliente.Transform<ClienteContract>();
        }

        /// <summary>
        /// Read-only transaction at ReadUncommitted; the lookup may see uncommitted rows from other
        /// transactions.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public ClienteContract ObterIndicador(int codigoIndicador)
        {
            Entidades.Cliente.Cliente cliente = DomainBase<Entidades.Cliente.Cliente, IClienteRepository, IClienteRules>.Repository.ObterIndicador(codigoIndicador) ?? new Entidades.Cliente.Cliente();

            return cliente.Transform<ClienteContract>();
        }


        /// <summary>
        /// Validation, lookup of state and city, building the contract and saving all run in one
        /// transaction at ReadUncommitted. A ServiceLayerException thrown at any step ends the call
        /// before Salvar.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public int CadastroSimplificado(CadastroClienteSimplificadoContract cliente)
        {
            #region Validar campos cliente
            // Required-field checks run first and stop at the first empty field, so only one
            // message is reported per call.
            if (string.IsNullOrEmpty(cliente.CpfCnpj)) throw new ServiceLayerException("O campo Cpf/Cnpj é obrigatório.");
            if (string.IsNullOrEmpty(cliente.Nome)) throw new ServiceLayerException("O campo Nome é obrigatório.");
            if (string.IsNullOrEmpty(cliente.Cep)) throw new ServiceLayerException("O campo CEP é obrigatório.");
            if (string.IsNullOrEmpty(cliente.Logradouro)) throw new ServiceLayerException("O campo Logradouro é obrigatório.");
            if (string.IsNullOrEmpty(cliente.Bairro)) throw new ServiceLayerException("O campo Bairro é obrigatório.");
            if (string.IsNullOrEmpty(cliente.Cidade)) throw new ServiceLayerException("O campo Cidade é obrigatório.");
            if (string.IsNullOrEmpty(cliente.SiglaEstado)) throw new ServiceLayerException("O campo Estado é obrigatório.");
            if (string.IsNullOrEmpty(cliente.Numero)) throw new ServiceLayerException("O campo Numero é obrigatório.");


            // Strips formatting characters so the length test sees digits only. For example,
            // "ddd.ddd.ddd-dd" (14 chars) becomes 11 digits and is treated as a CPF.
            cliente.CpfCnpj = cliente.CpfCnpj.Replace(".", string.Empty).Replace("-", string.Empty).Replace("_", string.Empty).Replace("/", string.Empty);

            bool isPessoaFisica;

            // Length alone picks the person type: 11 digits means a natural person and needs a
            // birth date, 14 means a company. Any other length is rejected.
            if (cliente.CpfCnpj.Length == 11)
            {
                if (!CPFValidator.Validate(cliente.CpfCnpj)) throw new ServiceLayerException("Campo Cpf inválido.");
                isPessoaFisica = true;
                if (!cliente.DataNascimento.HasValue) throw new ServiceLayerException("Campo data de nascimento é obrigatório.");
            }
            else if (cliente.CpfCnpj.Length == 14)
            {
                if (!CNPJValidator.Validate(cliente.CpfCnpj)) throw new ServiceLayerException("Campo Cnpj inválido.");
                isPessoaFisica = false;
            }
            else
            {
                throw new ServiceLayerException("Campo Cpf/Cnpj inválido.");
            }

            // Email is optional; it is validated only when present.
            if (!string.IsNullOrEmpty(cliente.Email))
            {
                if (!EmailValidator.Validate(cliente.Email)) throw new ServiceLayerException("Campo Email inválido.");
            }
            #endregion
            // The sigla is uppercased before the exact comparison, so "sp" matches "SP". The
            // upper-cased value is also stored later as SiglaUf.
            cliente.SiglaEstado = cliente.SiglaEstado.ToUpper();
            // Loads the full state list and picks the first one whose Sigla matches.
            EstadoContract estado = DomainBaseRepository<Estado, IEstadoRepository>.Repository.Listar().Where(e => e.Sigla == cliente.SiglaEstado).FirstOrDefault();
            if (estado == null) throw new ServiceLayerException("Sigla do estado informado não é válida.");

            // The city is looked up by state code and by the typed city name, and its Codigo
            // becomes CodigoCidade.
            Cidade cid = DomainBaseRepository<Cidade, ICidadeRepository>.Repository.ObterCidade(estado.Codigo, cliente.Cidade);

            ClienteContract clienteContract = CriarCliente();

            clienteContract.Bairro = cliente.Bairro;
            clienteContract.Celular = cliente.Celular;
            clienteContract.Cep = cliente.Cep;
            // Only codes are sent, with Cidade left null, and CodigoEndereco 0 so the address is
            // handled as new.
            clienteContract.Cidade = null;
            clienteContract.CodigoCidade = cid.Codigo;
            clienteContract.CodigoEndereco = 0;
            clienteContract.CodigoEstado = estado.Codigo;
            clienteContract.ComplementoEndereco = cliente.Complemento;
            clienteContract.CpfCnpj = cliente.CpfCnpj;
            // Inscrição estadual and razão social are copied only for companies. For a CPF they
            // keep the defaults from CriarCliente.
            if (!isPessoaFisica)
            {
                clienteContract.InscricaoEstadual = cliente.InscricaoEstadual;
                clienteContract.RazaoSocial = cliente.RazaoSocial;
            }
            clienteContract.DataNascimento = cliente.DataNascimento;
            clienteContract.Email = cliente.Email;
            clienteContract.Endereco = cliente.Logradouro;
            clienteContract.Nome = cliente.Nome;
            clienteContract.NumeroEndereco = cliente.Numero;
            clienteContract.Telefone = cliente.Telefone;
            clienteContract.NomeCidade = cliente.Cidade;
            clienteContract.PermitirEditarEndereco = true;
            // An empty segment and an empty classification list are assigned here instead of being
            // left to the entity defaults.
            clienteContract.Segmento = new SegmentoContract();
            clienteContract.SiglaUf = cliente.SiglaEstado;
            clienteContract.TipoPessoa = isPessoaFisica ? "Física" : "Jurídica";

            clienteContract.Classificacoes = new List<int>();

            Entidades.Cliente.Cliente entidadeCliente;

            int codigo;
            // A CPF/CNPJ not yet registered throws RegisterNotFoundException; this is turned into
            // code 0 so the flow goes on to create a new customer.
            try
            {
                codigo = DomainBase<Entidades.Cliente.Cliente, IClienteRepository, IClienteRules>.Repository.ObterCodigoClientePorCpfCnpj(cliente.CpfCnpj);
            }
            catch (RegisterNotFoundException)
            {
                codigo = 0;
            }

            // Any code of 7 or less, including the 0 from the not-found case, creates a new
            // entity. A larger code loads the existing customer, so saving the same CPF/CNPJ again
            // updates that record.
            if (codigo <= 7) entidadeCliente = new Entidades.Cliente.Cliente(); else entidadeCliente = DomainBase<Entidades.Cliente.Cliente, IClienteRepository, IClienteRules>.Repository.ObterCliente(codigo);

            entidadeCliente.Salvar(clienteContract);

            // The code is read after Salvar, so a new customer returns the code assigned while
            // saving.
            return entidadeCliente.Codigo;
        }


        public PageMessage<ClienteContract> PesquisarClientes(PesquisaClienteContract pesquisa)
        {
            // The search is limited by the CodigoVendedor value stored in the logged-in user's
            // credential data.
            PageMessage<Entidades.Cliente.Cliente> retorno = DomainBase<Entidades.Cliente.Cliente, IClienteRepository, IClienteRules>.Repository.PesquisarClientes(pesquisa, UsuarioLogado.Current.UserCredential.GetData<string>("CodigoVendedor"));

            return retorno?.Transform<PageMessage<ClienteContract>>();
        }

        public PesquisarDocumentosAbertoContract PesquisarDocumentos(PesquisaClienteConsultasPadraoContract pesquisa)
        {
            PageMessage<Documento> retorno = DomainBase<Entidades.Cliente.Cliente, IClienteRepository, IClienteRules>.Repository.PesquisarDocumentos(pesquisa);

            // All totals are summed over the current page's entities only, not over every matching
            // document.
            return new PesquisarDocumentosAbertoContract
            {
                Documentos = retorno?.Entities.TransformList<DocumentoContract>(),
                TotalValorDocumento = retorno.Entities.Sum(d => d.Valor),
                TotalCreditos = retorno.Entities.Sum(d => d.Creditos),
                TotalEncargos = retorno.Entities.Sum(d => d.Encargos),
                TotalDescontos = retorno.Entities.Sum(d => d.Desconto),
                TotalFinal = retorno.Entities.Sum(d => d.ValorTotal),
                TotalDocumentoAVencer = retorno.Entities.Where(d => d.Atraso <= 0).Sum(d => d.Valor - d.Creditos),
                TotalDocumentoVencido = retorno.Entities.Where(d => d.Atraso > 0).Sum(d => d.Valor - d.Creditos)
            };
        }

        public ClienteContract Salvar(ClienteContract clienteContract)
        {
            // A Codigo with no stored customer leads to a new entity, so the same call handles
            // insert and update.
            Entidades.Cliente.Cliente cliente = DomainBase<Entidades.Cliente.Cliente, IClienteRepository, IClienteRules>.Repository.ObterCliente(clienteContract.Codigo) ?? new Entidades.Cliente.Cliente();

            cliente.Salvar(clienteContract);
            // Reloads after saving so the returned contract reflects the stored state, including a
            // newly assigned code.
            cliente = DomainBase<Entidades.Cliente.Cliente, IClienteRepository, IClienteRules>.Repository.ObterCliente(cliente.Codigo);

            return cliente.Transform<ClienteContract>();
        }

        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<CategoriaContract> ListarCategorias()
        {
            // Lists the descendants of category 2121.
            IList<Categoria> categorias = DomainBaseRepository<Categoria, ICategoriaRepository>.Repository.ListarDescendentes(2121);

            return categorias?.TransformList<CategoriaContract>();
        }

        public string ObterNomeDadoAdicionalClienteMais()
        {
            return DomainBaseRepository<DadoAdicional, IDadoAdicionalRepository>.Repository.ObterNomeDadoAdicionalClienteMais();
        }

        public IList<CreditoClienteRelatorioContract> ObterCreditoClienteImpressao(IList<int> creditosSelecionados)
        {
            // The list of ContaReceber records for the chosen ids is mapped to report contracts. A
            // null list stays null.
            IList<ContaReceber> creditosCliente = DomainBase<Entidades.Cliente.Cliente, IClienteRepository, IClienteRules>.Repository.ObterCreditosRelatorio(creditosSelecionados);

            IList<CreditoClienteRelatorioContract> creditoCliente = creditosCliente?.TransformList<CreditoClienteRelatorioContract>();

            return creditoCliente;
        }

        /// <summary>
        /// The records for every note in the batch are saved in one transaction.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public void GravarImpressaoNotaCredito(IList<CreditoClienteRelatorioContract> creditoClienteRelatorio, string codigoVendedorLogado)
        {
            foreach (CreditoClienteRelatorioContract NotaCredito in creditoClienteRelatorio)
            {
                //verifica se já foi  criado um pedido e uma relação de nota de credito associada ao cliente.
                RelacionaNotaCreditoOrcamento relacionaNotaCreditoOrcamento;

                // With no existing relation id, a new record is filled from the note; otherwise
                // the stored record is loaded and only its print fields change below.
                if ((NotaCredito.IdRelaciona == null) || (NotaCredito.IdRelaciona == 0))
                {
                    relacionaNotaCreditoOrcamento = new RelacionaNotaCreditoOrcamento();

                    relacionaNotaCreditoOrcamento.ValorCredito = (double)NotaCredito.ValorNaMoeda1;
                    relacionaNotaCreditoOrcamento.Data = DateTime.Now;
                    // A NumPed of 0 or less, or exactly 7, is stored as null.
                    relacionaNotaCreditoOrcamento.NumPed = (NotaCredito.NumPed <= 0 || NotaCredito.NumPed == 7) ? null : NotaCredito.NumPed;
                    relacionaNotaCreditoOrcamento.OidNotaCredito = NotaCredito.Codigo;
                }
                else
                {
                    relacionaNotaCreditoOrcamento = DomainBaseRepository<RelacionaNotaCreditoOrcamento, IRelacionaNotaCreditoOrcamentoRepository>.Repository.Get(NotaCredito.IdRelaciona);
                }

                // The print date is stored without the time part, and the relation records the
                // selling agent who printed it.
                relacionaNotaCreditoOrcamento.DataImpressao = DateTime.Now.GetWithoutTime();
                // Counts the copies printed: null or 0 becomes 1, otherwise the count goes up by
                // one. The cap below holds it at 99, so a record at 99 stays at 99 after another
                // print.
                relacionaNotaCreditoOrcamento.NumeroVias = ((relacionaNotaCreditoOrcamento.NumeroVias == 0) || (relacionaNotaCreditoOrcamento.NumeroVias == null)) ? 1 : relacionaNotaCreditoOrcamento.NumeroVias + 1;

                if (relacionaNotaCreditoOrcamento.NumeroVias > 99) relacionaNotaCreditoOrcamento.NumeroVias = 99;
                relacionaNotaCreditoOrcamento.CodigoVendedor = codigoVendedorLogado;
                relacionaNotaCreditoOrcamento.SaveOrUpdate();
            }
        }

        //################################ Inicio Impressão de Notas de Credito em Lote ################################
        public byte[] GerarPdfCreditoCliente(string creditos, string urlTemplate, UserCredential usuario, string codigoVendedorLogado)
        {
            // The template is fetched before the try block. If the download fails there is no
            // file, so the finally block would have nothing to delete.
            string tempPath = PegarArquivoTemplate(urlTemplate);

            try
            {
                // The ids come as a comma-separated string, such as "12,15,20". Any part that is
                // not an integer makes int.Parse throw, and the temporary file is still removed.
                var idsCredito = new List<int>(Array.ConvertAll(creditos.Split(','), int.Parse));
                IList<CreditoClienteRelatorioContract> creditoCliente = ObterCreditoClienteImpressao(idsCredito);

                // Each note is stamped with the branch and company data from the caller's
                // credential, so the template can print them.
                foreach (var NotaCredito in creditoCliente)
                {
                    NotaCredito.CidadeFilial = usuario.Data.CidadeFilial;
                    NotaCredito.UFFilial = usuario.Data.UFFilial;
                    NotaCredito.RazaoSocialFilial = usuario.Data.RazaoSocialFilial;
                    NotaCredito.Empresa = usuario.Data.NomeEmpresa;
                    NotaCredito.RazaoSocialEmpresa = usuario.Data.RazaoSocialEmpresa;
                }

                var reportData = new ReportData()
                {
                    Data = creditoCliente,
                    Info = new ReportInfo()
                    {
                        User = usuario?.Name,
                        UsuarioLogado = usuario
                    }
                };
                // The print is recorded before the PDF is rendered. A rendering failure after this
                // point still leaves the incremented copy count in place.
                GravarImpressaoNotaCredito(creditoCliente, codigoVendedorLogado);

                return ConverterArquivoParaPdf(reportData, tempPath);
            }
            finally
            {
                // Always removes the downloaded template, whether rendering succeeded or threw.
                System.IO.File.Delete(tempPath);
            }

        }

        private byte[] ConverterArquivoParaPdf(ReportData reportData, string fileName)
        {
            // The document is built from the template at fileName, filled with the report data,
            // and returned as PDF bytes.
            var doc = new WordDocument(reportData, fileName);

            byte[] file = doc.SaveAsPdf();
            return file;
        }

        private string PegarArquivoTemplate(string urlTemplate)
        {
            string file = null;

            // The HTTP client comes from a shared singleton, and the call blocks on Result until
            // the download completes.
            HttpClient client = HttpClientServiceCollectionSingleton.getClient();
            HttpResponseMessage response = client.GetAsync(urlTemplate).Result;
            // Only a success status yields content; any other status leaves responseBody null.
            byte[] responseBody = response?.IsSuccessStatusCode == true
                ? response.Content.ReadAsByteArrayAsync().Result
                : null;

            if (responseBody != null)
            {
                // Writes the downloaded bytes to a new unique temporary file.
                // GerarPdfCreditoCliente later deletes it.
                file = System.IO.Path.GetTempFileName();
                System.IO.File.WriteAllBytes(file, responseBody);
            }

            // A failed download shows up here as a missing path and is reported with a generic
            // exception.
            if (string.IsNullOrEmpty(file))
                throw new Exception("Falha ao obter o modelo selecionado");

            return file;
        }
        //################################ Fim Impressão de Notas de Credito em Lote ################################

    }
}
