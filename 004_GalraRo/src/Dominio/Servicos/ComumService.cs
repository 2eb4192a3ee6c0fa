/*
 * Exposes shared service operations over WCF: e-mail sending driven by configuration parameters,
 * address and CEP lookups, units of measure, reasons, categories, sale-password permission checks,
 * parameter reads, and server or version information. Each operation gets a repository through the
 * generic DomainBase, DomainBaseRepository or DomainBaseNoRules accessors, or through
 * ObjectFactory, queries it, and maps the entities to contracts with Transform or TransformList.
 * The class keeps no fields, and PerCall creates a fresh instance for every request, so operations
 * share no state and can be called in any order. Older operations report failure by throwing
 * DomainLayerException, while ObterDataHoraBancoDeDados and ObterParametroPorCadastro catch every
 * exception and return it inside a Result with HasError set.
 */
namespace GalraRo.Dominio.Servicos
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.ServiceModel;
    using GalraRo.Comum;
    using GalraRo.Comum.Contratos;
    using GalraRo.Comum.Servicos;
    using GalraRo.Core;
    using GalraRo.Core.Exceptions;
    using GalraRo.Data;
    using GalraRo.Data.Pagging;
    using GalraRo.Domain.Orcamento.Contracts.Integracao;
    using GalraRo.Domain.Orcamento.Entities.Integracao;
    using GalraRo.Domain.Orcamento.Entities.Seguranca;
    using GalraRo.Domain.Orcamento.Interfaces.Repositories.Seguranca;
    using GalraRo.Cliente.Contratos.Atendimento;
    using GalraRo.Entidades.Cliente;
    using GalraRo.Entidades.Comum;
    using GalraRo.Entidades.Venda.Orcamento;
    using GalraRo.Regras.Cliente;
    using GalraRo.Regras.Comum;
    using GalraRo.Repositorios.Cliente;
    using GalraRo.Repositorios.Comum;
    using GalraRo.Repositorios.Integracao;
    using GalraRo.Repositorios.Venda.Orcamento;
    using GalraRo.Seguranca.Contratos;
    using GalraRo.Spring;
    using GalraRo.Spring.Data;
    using GalraRo.Web;
    using global::Spring.Transaction.Interceptor;

    /// <summary>
    /// Serviço de serviços comuns
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class ComumService : IComumService
    {
        /// <summary>
        /// Envia e-mail.
        /// </summary>
        /// <param name="email">E-mail.</param>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public void EnviarEmail(EnviarEmailContract email)
        {
            // All SMTP settings come from system parameters, so changing the mail server needs no
            // code change. Each value is checked before the gateway is built so that a missing
            // setting is reported by name.
            var servidorSMTP = Parametro.Obter("EMAIL_ORC_SERVIDOR_SMTP");
            var porta = Parametro.Obter("PORTA_COMUNICACAO_ENVIO_EMAIL");
            // A sender supplied in the contract overrides the configured default sender address.
            var remetente = !string.IsNullOrEmpty(email.Remetente) ? email.Remetente : Parametro.Obter("EMAIL_ORC_ENDERECO_REMETENTE");
            var usuario = Parametro.Obter("EMAIL_USUARIO_REMETENTE");
            // The password is the only setting that is not checked for emptiness, so an empty
            // password still reaches Credentials.
            var senha = Parametro.Obter("EMAIL_SENHA_REMETENTE");
            // Only whether the protocol equals the enum's default value matters: any other value
            // turns SSL on below.
            var protocolo = Parametro.Obter<ProtocoloEmail>("EMAIL_ORC_PROTOCOLO_AUTENTICACAO");

            // Each of these checks throws DomainLayerException with a user-readable message, and
            // nothing is sent if one fails.
            if (string.IsNullOrEmpty(servidorSMTP))
                throw new DomainLayerException("Parâmetro 'Envio de Email pelo Orçamento, nome do servidor SMTP' configurado incorretamente");

            // The port is stored as text and converted with ToInt32 when the gateway is built, so
            // this check only rules out an empty value.
            if (string.IsNullOrEmpty(porta))
                throw new DomainLayerException("Parâmetro 'Envio de Email pelo Orçamento, porta  de comunicação para envio de email' configurado incorretamente");

            if (string.IsNullOrEmpty(remetente))
                throw new DomainLayerException("Parâmetro 'Envio de Email pelo Orçamento, endereço a substituir o cadastrado na forma de comunicação' configurado incorretamente");

            if (string.IsNullOrEmpty(usuario))
                throw new DomainLayerException("Parâmetro 'Envio de Email pelo Orçamento, Usuário para envio de email utilizando autenticação' configurado incorretamente");

            // Recipients are joined into one comma-separated string, for example ["a@x", "b@y"]
            // becomes "a@x,b@y", and a single recipient is passed unchanged. Aggregate without a
            // seed throws InvalidOperationException on an empty list, so at least one recipient is
            // required. The message body is always sent as HTML.
            var emailGateway = EmailGateway.New(servidorSMTP, porta.ToInt32()).Ssl(protocolo != default(ProtocoloEmail))
                .Credentials(usuario, senha).From(remetente)
                .To(email.Destinatarios.Aggregate((i, j) => i + "," + j)).CCList(email.ListaCopia).BccList(email.ListaCopiaOculta)
                .Subject(email.Assunto).Html(email.Mensagem);

            // A null attachment list is allowed and means a mail with no attachments.
            if (email.Anexos != null)
            {
                // Attachments with no file name or no content are skipped without any error, and
                // the rest are still attached.
                foreach (var anexo in email.Anexos)
                    if (!string.IsNullOrEmpty(anexo.NomeArquivo) && anexo.Arquivo != null)
                        emailGateway.Attach(anexo.NomeArquivo, anexo.Arquivo);
            }

            // Sending happens only after all attachments are added. Any gateway failure propagates
            // to the caller.
            emailGateway.Send();
        }

        /// <summary>
        /// Lista bairros pelo cidade.
        /// </summary>
        /// <param name="bairro">Bairro.</param>
        /// <returns>Lista de bairros.</returns>
        public IList<BairroContract> ListarBairrosPreCadastrados(string bairro = null)
        {
            // The bairro filter is optional: null is passed straight to the repository, which
            // decides how an absent filter is handled.
            var entities = DomainBaseNoRules<Bairro, IEnderecoRepository>.Repository.ListarBairrosPreCadastrados(bairro);

            // A null result from the repository is returned as null rather than as an empty list,
            // so callers must check for both.
            return entities != null ? entities.TransformList<BairroContract>() : null;
        }

        /// <summary>
        /// Lista cidades pelo estado.
        /// </summary>
        /// <param name="codigoEstado">Estado.</param>
        /// <param name="nomeCidade">Nome da cidade.</param>
        /// <returns>Lista de cidades.</returns>
        public IList<CidadeContract> ListarCidades(int codigoEstado, string nomeCidade = "")
        {
            // An empty or null city name selects the overload with only the state code. A name
            // selects the filtered overload, so "" and null behave the same.
            var entities = string.IsNullOrEmpty(nomeCidade) ? DomainBaseRepository<Cidade, ICidadeRepository>.Repository.ListarCidadesPorEstado(codigoEstado) : DomainBaseRepository<Cidade, ICidadeRepository>.Repository.ListarCidadesPorEstado(codigoEstado, nomeCidade);

            return entities != null ? entities.TransformList<CidadeContract>() : null;
        }

        /// <summary>
        /// Lista classificações de endereço.
        /// </summary>
        /// <returns>Lista de classificações de endereço.</returns>
        public IList<ClassificacaoEnderecoContract> ListarClassificacoesEndereco()
        {
            // Classifications are read through the Endereco repository and its rules accessor,
            // even though no rules are applied here.
            var entities = DomainBase<Endereco, IEnderecoRepository, IEnderecoRules>.Repository.ListarClassificacoes();

            return entities != null ? entities.TransformList<ClassificacaoEnderecoContract>() : null;
        }

        /// <summary>
        /// Lista estados.
        /// </summary>
        /// <returns>Lista de estados.</returns>
        public IList<EstadoContract> ListarEstados()
        {
            // No TransformList step happens here, so the repository's list is returned to the
            // caller exactly as the repository builds it.
            return DomainBaseRepository<Estado, IEstadoRepository>.Repository.Listar();
        }

        /// <summary>
        /// Lista unidades de medida
        /// </summary>
        /// <returns>Retorna lista de unidades de medidas.</returns>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<UnidadeMedidaContract> ListarUnidadesMedida()
        {
            // Read inside a read-only ReadUncommitted transaction, so the list can include rows
            // that other transactions have not yet committed.
            var entities = DomainBaseRepository<UnidadeMedida, IUnidadeMedidaRepository>.Repository.Listar();

            return entities != null ? entities.TransformList<UnidadeMedidaContract>() : null;
        }

        /// <summary>
        /// Obtêm o tipo do banco de dados.
        /// </summary>
        /// <returns>Tipo do banco de dados.</returns>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public string ObterBancoDeDados()
        {
            // The database type string comes from the Item repository and is passed through
            // unchanged.
            var result = DomainBaseRepository<Item, IItemRepository>.Repository.ObterBancoDeDados();
            return result;
        }

        /// <summary>
        /// Obêm a sessão do aplicativo.
        /// </summary>
        /// <param name="oidSessaoAplicativo">Identificador da sessão do aplicativo.</param>
        /// <returns>Contrato da sessão do aplicativo.</returns>
        public SessaoAplicativoContract ObterSessaoAplicativo(int oidSessaoAplicativo)
        {
            // Transform is called directly on the result of Get, with no null check on the entity
            // before mapping.
            return DomainBaseRepository<SessaoAplicativo, ISessaoAplicativoRepository>.Repository.Get(oidSessaoAplicativo).Transform<SessaoAplicativoContract>();
        }

        /// <summary>
        /// Lista unidades de medida e tipos de medida
        /// </summary>
        /// <param name="filtros">filtros para busca.</param>
        /// <returns>Retorna unidades de medida e tipos de medida.</returns>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public PageMessage<UnidadesMedidaETiposMedidaContract> ListarUnidadesMedidaETiposMedida(FiltrosListarUnidadesContract filtros)
        {
            // The repository applies the filters and paging, and the whole page is mapped to the
            // combined contract before it is enriched below.
            var unidades = DomainBaseRepository<UnidadeMedida, IUnidadeMedidaRepository>.Repository.Listar(filtros).Transform<PageMessage<UnidadesMedidaETiposMedidaContract>>();

            // For every unit on the page, its measure types are filled in from additional-data
            // records. This costs one extra repository query per unit.
            foreach (var unidade in unidades.Entities)
            {
                // Creates the list when the mapping left it null, so the Add calls below never hit
                // a null list.
                if (unidade.ListaTipoUnidade == null)
                    unidade.ListaTipoUnidade = new List<int>();

                // Loads the additional-data records for this unit's code together with the fixed
                // number passed as the second argument.
                IList<Aditivo> ListaAdicional = DomainBaseRepository<Aditivo, IAditivoRepository>.Repository.ObterAditivos(unidade.Codigo, 38595);


                // An empty result leaves the unit with an empty ListaTipoUnidade rather than null.
                if (ListaAdicional.Count == 0)
                { }
                else
                {
                    foreach (Aditivo item in ListaAdicional)
                    {   
                        // Each record's numeric value is cast to int and added as one measure-type
                        // code.
                        unidade.ListaTipoUnidade.Add((int)item.ValorNumerico);
                        
                    }

                }



            }

            // Returns the same page object that was changed in place, with its paging data as the
            // repository built it.
            return unidades;
        } 
        /// <summary>
        /// Obtém endereço pelo cep.
        /// </summary>
        /// <param name="cep">Cep.</param>
        /// <returns>Endereço.</returns>    
        public EnderecoContract ObterEnderecoPorCep(string cep)
        {
            // A CEP with no address found is treated as an error and is never returned as null.
            var endereco = DomainBase<Endereco, IEnderecoRepository, IEnderecoRules>.Repository.ObterEnderecoPorCep(cep);

            if (endereco == null)
                throw new DomainLayerException("Não foi possível localizar endereço para o CEP informado.");

            // Maps the found address to its contract.
            return endereco != null ? endereco.Transform<EnderecoContract>() : null;
        }

        /// <summary>
        /// Obtém o CEP por endereco.
        /// </summary>
        /// <param name="pesquisaCEP">Contrato de pesquisa.</param>
        /// <returns>Endereços.</returns>
        public PageMessage<CepContract> ObterCepPorEndereco(PesquisaCepContract pesquisaCEP)
        {
            // At least one of neighborhood, city, street or state must be given. A search with all
            // four empty is rejected before any query runs.
            if (string.IsNullOrEmpty(pesquisaCEP.Bairro) && string.IsNullOrEmpty(pesquisaCEP.NomeCidade) && string.IsNullOrEmpty(pesquisaCEP.Logradouro) && string.IsNullOrEmpty(pesquisaCEP.SiglaUf))
                throw new DomainLayerException("Não há informações suficientes para busca do CEP. Informe mais dados do endereço.");

            // The street name is made lower case and common street-type words and abbreviations
            // are removed, so that only the distinctive part is searched.
            if (!string.IsNullOrEmpty(pesquisaCEP.Logradouro))
            {
                // Every Replace works anywhere in the string, not only at the start. For example,
                // "Rua das Flores" becomes "rua das flores" and then "das flores". Because "r ",
                // "q " and similar short forms are also removed wherever they are followed by a
                // space, the order of the calls affects the result. The normalized value is
                // written back into the caller's contract.
                pesquisaCEP.Logradouro = pesquisaCEP.Logradouro.ToLower()
                                                               .Replace(". ", "")
                                                               .Replace("rua ", "")
                                                               .Replace("r ", "")
                                                               .Replace("avenida ", "")
                                                               .Replace("av ", "")
                                                               .Replace("ave ", "")
                                                               .Replace("praça ", "")
                                                               .Replace("praca ", "")
                                                               .Replace("pca ", "")
                                                               .Replace("pça ", "")
                                                               .Replace("rodovia ", "")
                                                               .Replace("rod ", "")
                                                               .Replace("estrada ", "")
                                                               .Replace("est ", "")
                                                               .Replace("quadra ", "")
                                                               .Replace("qd ", "")
                                                               .Replace("q ", "")
                                                               .Replace("beco ", "")
                                                               .Replace("bco ", "")
                                                               .Replace("alameda ", "")
                                                               .Replace("alam ", "")
                                                               .Replace("almd ", "")
                                                               .Replace("alm ", "")
                                                               .Replace("conjunto ", "")
                                                               .Replace("cj ", "")
                                                               .Replace("cjt ", "")
                                                               .Replace("cjto ", "")
                                                               .Replace("via ", "")
                                                               .Replace("viela ", "")
                                                               .Replace("vale ", "")
                                                               .Replace("vila ", "");
            }

            // The search uses the already normalized contract, so the repository receives the
            // shortened street name.
            var endereco = DomainBaseNoRules<Cep, ICepRepository>.Repository.ObterCepPorEndereco(pesquisaCEP);

            // An empty result page is turned into an error whose message tells the user to leave
            // out street-type words.
            if (endereco.Entities.Count() == 0)
                throw new DomainLayerException("Nenhum CEP foi encontrado. Revise campos de endereço e no logradouro omita termos como rua, avenida, praça, etc.");

            // Maps the whole page, paging data included, to the contract type.
            return endereco != null ? endereco.Transform<PageMessage<CepContract>>() : null;
        }

        /// <summary>
        /// Obtém o oid do parâmetro  pelo nome informado.
        /// </summary>
        /// <param name="nomeInterno">Nome interno do parâmetro.</param>
        /// <param name="oidItem">Item associado.</param>
        /// <returns>Valor do parâmetro.</returns>
        public string ObterParametro(string nomeInterno, int oidItem = 0)
        {
            // Starts as "" so that the parameter lookup can fall back to an empty value.
            string valor = "";
            // A positive item identifier selects the item-specific value of the parameter. Zero or
            // a negative value reads the general value.
            if (oidItem > 0)
            {
                valor = DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro(nomeInterno, oidItem);
            }
            else
            {
                // Reuses ObterParametros with a one-element list. For a non-empty list that method
                // always returns exactly one entry, so First() gets the repository's value for
                // this name.
                var parametros = ObterParametros(new List<string> { nomeInterno });


                // The empty-list guard only produces "" when ObterParametros returns null or an
                // empty list. Otherwise the repository's value, which may be null, is kept.
                valor = (parametros != null && parametros.Any()) ? parametros.First().Valor : "";
            }
            // Single-letter yes or no flags are made upper case, so "s" becomes "S" and "n"
            // becomes "N". Longer values such as "sim" are left unchanged. Parameters whose name
            // contains "SENHA" are never changed, so stored passwords keep their exact case.
            if (valor != null && (valor == "s" || valor == "n") && !nomeInterno.Contains("SENHA"))
            {
                valor = valor.ToUpper();
            }
            // Can return null when the repository found no value.
            return valor;
        }

        /// <summary>
        /// Obtém o parâmetro que informa a chave do usuario de geração de movimentações antigas ou flex.
        /// </summary>
        /// <returns>Parâmetro chave do usuario de geração de movimentações antigas ou flex.</returns>
        public string ObterParametroChaveMovimentacao()
        {
            // Takes the first non-empty value in this order: CHAVE_MOVIMENTACAO_ORCAMENTO, then
            // CHAVEMOVIMFL, then CHAVEMOVIM. Parametro.Obter is called again for the parameter
            // that is chosen.
            var retorno = !string.IsNullOrEmpty(Parametro.Obter("CHAVE_MOVIMENTACAO_ORCAMENTO")) ?
                          Parametro.Obter("CHAVE_MOVIMENTACAO_ORCAMENTO") :
                          (!string.IsNullOrEmpty(Parametro.Obter("CHAVEMOVIMFL")) ? Parametro.Obter("CHAVEMOVIMFL") : Parametro.Obter("CHAVEMOVIM"));

            // Only two results are possible. A value that upper-cases to "R" is kept as it was
            // read, so "r" stays lower case. Anything else, for example "X", becomes "C".
            if (retorno.ToUpper() != "R")
                retorno = "C";

            return retorno;
        }

        /// <summary>
        /// Obtém a pessoa já cadastrada pelo identificador.
        /// </summary>
        /// <param name="identificador">Identificador.</param>
        /// <returns>Nome da pessoa já cadastrada.</returns>
        public string ObterPessoaJaCadastradaPeloIdentificador(string identificador)
        {
            // The name lookup for an existing person is done entirely in the Item repository, and
            // its result is passed through unchanged.
            var nomePessoa = DomainBaseRepository<Item, IItemRepository>.Repository.ObterPessoaJaCadastradaPeloIdentificador(identificador);
            return nomePessoa;
        }

        /// <summary>
        /// Obtém os parâmetros pelos oids.
        /// </summary>
        /// <param name="nomes">Oids dos parâmetros.</param>
        /// <returns>Valores dos parâmetros</returns>
        public IList<ParametroContract> ObterParametros(IList<string> nomes)
        {
            // A null or empty list of names returns null rather than an empty list.
            if (nomes == null || !nomes.Any()) 
                return null;

            // Builds one contract per requested name, in the same order and keeping duplicates,
            // with one repository query per name. A name that has no value still gets an entry,
            // with the Valor the repository returned.
            return nomes.Select(nome =>
                            new ParametroContract
                            {
                                Nome = nome,
                                Valor = DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro(nome)
                            }).ToList();
        }
        
        /// <summary>
        /// Gets the DLL version from the system repository, which is resolved from ObjectFactory on
        /// every call.
        /// </summary>
        public string ObterVersaoDLL()
        {
            return ObjectFactory.GetObject<ISistemaRepository>().ObterVersaoDll();
        }

        /// <summary>
        /// Verifica se o parâmetro e igual ao valor informado.
        /// </summary>
        /// <param name="nomeInterno">Nome interno do parâmetro.</param>
        /// <param name="valor">Valor do parametro.</param>
        /// <param name="caseSensitive">Flag que define se com considera ou não maiusculo e minúsculo.</param>
        /// <returns>Parâmetro.</returns>
        public bool ParametroIgual(string nomeInterno, string valor, bool caseSensitive = false)
        {
            // Passes the comparison to Parametro.Igual, which is case-insensitive unless the
            // caller sets caseSensitive.
            return Parametro.Igual(nomeInterno, valor, caseSensitive);
        }

        /// <summary>
        /// Obtém item por código de item.
        /// </summary>
        /// <param name="codigoItem">Código do item.</param>
        /// <returns>Retorna código de item.</returns>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public ItemContract ObterItemPorCodigoItem(string codigoItem)
        {
            // Looks up the item by its code and maps it, returning null when no item matches.
            var entity = DomainBaseRepository<Item, IItemRepository>.Repository.ObterPorCodigoItem(codigoItem);
            return entity != null ? entity.Transform<ItemContract>() : null;
        }

        /// <summary>
        /// Lista motivos para cancelar orçamentos
        /// </summary>
        /// <returns>Retorna todos os motivos para cancelar orçamento.</returns>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<MotivoContract> ListarMotivos()
        {
            // Loads every reason with no filter and maps them all to contracts.
            var entities = DomainBaseRepository<Motivo, IMotivoRepository>.Repository.LoadAll();

            return entities != null ? entities.TransformList<MotivoContract>() : null;
        }

        /// <summary>
        /// Obtém a lista de categoria/classificação completa.
        /// </summary>
        /// <param name="oidClassificacao">Identificador da classificação.</param>
        /// <param name="somenteLeitura">Flag que identifica se a consulta e de somente leitura.</param>
        /// <returns>Categoria/classificação.</returns>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<CategoriaContract> ObterListaClassificacao(int oidClassificacao, bool somenteLeitura = true)
        {            
            // The somenteLeitura flag is passed to the repository unchanged and defaults to true.
            var entidade = DomainBaseRepository<Categoria, ICategoriaRepository>.Repository.ObterListaClassificacao(oidClassificacao, somenteLeitura);
            // A null result stays null. Otherwise every category in the list is mapped.
            return entidade == null ? null : entidade.TransformList<CategoriaContract>();
        }

        /// <summary>
        /// Obtém a lista de categorias/classificações de fornecedor.
        /// </summary>
        /// <returns>Lista de categorias/classificações.</returns>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<CategoriaContract> ObterClassificacaoFornecedor()
        {
            // Supplier classifications come from the category repository with no arguments.
            var entidade = DomainBaseRepository<Categoria, ICategoriaRepository>.Repository.ObterClassificacaoFornecedor();
            return entidade == null ? null : entidade.TransformList<CategoriaContract>();
        }

        /// <summary>
        /// Obtém todas as profissões.
        /// </summary>
        /// <returns>Profissões.</returns>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<CategoriaContract> ObterProfissoes()
        {
            // The profession list is mapped without a null check, unlike the other category
            // queries.
            return DomainBaseRepository<Categoria, ICategoriaRepository>.Repository.ObterProfissoes().TransformList<CategoriaContract>();
        }
        #region Listar motivos

        /// <summary>
        /// Lista motivos cujo nome corresponda ao nome informado.
        /// </summary>
        /// <param name="nome">Nome</param>
        /// <returns>Motivos</returns>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<MotivoContract> ListarMotivosPorNome(string nome)
        {
            // Filters reasons by the given name in the repository and maps the result without a
            // null check.
            var entities = DomainBaseRepository<Motivo, IMotivoRepository>.Repository.ListarPorNome(nome);
            return entities.TransformList<MotivoContract>();
        }
        #endregion

        /// <summary>
        /// Obtêm os dados adicionais referente ao indicador.
        /// </summary>
        /// <param name="codigoIndicador"> Código do indicador. </param>
        /// <returns>Dados adicionais.</returns>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<DadoAdicionalContract> ObterDadosAdicionaisRepresente(int? codigoIndicador= null)
        {
            // With no indicator, the additional data is listed without a client filter.
            if (codigoIndicador == null)
            {
                return DomainBaseRepository<DadoAdicional, IDadoAdicionalRepository>.Repository.ObterDadosAdicionais().TransformList<DadoAdicionalContract>();
            }

            // The indicator code is looked up as a client, and that client entity is what filters
            // the additional data.
            var indicador = DomainBase<GalraRo.Entidades.Cliente.Cliente, IClienteRepository, IClienteRules>.Repository.ObterCliente(codigoIndicador.Value);

            return DomainBaseRepository<DadoAdicional, IDadoAdicionalRepository>.Repository.ObterDadosAdicionais(indicador).TransformList<DadoAdicionalContract>();
        }


        /// <summary>
        /// Verifica se senha atende ao permissões de senha de venda.
        /// </summary>
        /// <param name="senha">Senha para permissão de venda.</param>
        /// <param name="permissoes">Lista de categorias de permissão.</param>
        /// <returns>Verdadeiro ou false.</returns>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public bool VerificarPermissaoSenhaVenda(string senha, List<string> permissoes)
        {
            // An empty or null password is rejected before the repository is queried.
            if (senha == string.Empty || senha == null)
                throw new DomainLayerException("Informe a senha de autorização!");

            // The repository checks the password against the given permission categories.
            bool valido = DomainBaseRepository<PermissaoSenhaVenda, IPermissaoSenhaVendaRepository>.Repository.VerificarPermissao(senha, permissoes);
            // A failed check throws instead of returning false, so this method either returns true
            // or raises DomainLayerException.
            if (!valido)
                throw new DomainLayerException("Senha inválida ou sem permissão para autorização!");

            return valido;

        }
        /// <summary>
        /// Lista categorias que o usuario tenha permissão.
        /// </summary>
        /// <param name="permissoes">Lista de categorias de permissão.</param>
        /// <returns>Verdadeiro ou false.</returns>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public PermissaoSenhaVendaContract ListarPermissoes(List<string> permissoes)
        {
            // The contract is created here so that only its Permissoes list has to be filled in.
            PermissaoSenhaVendaContract permissao = new PermissaoSenhaVendaContract();

            // Lists the categories for the given permission names and maps them to category
            // contracts.
            permissao.Permissoes = DomainBaseRepository<PermissaoSenhaVenda, IPermissaoSenhaVendaRepository>.Repository.Listar(permissoes).TransformList<CategoriaContract>();

            return permissao;
        }

        
        /// <summary>
        /// Obtém as versões da aplicação e dll.
        /// </summary>
        /// <returns>Dados de versão da aplicação e dll.</returns>
        public VersaoContract ObterVersoes()
        {
            // Combines the DLL version reported by the system repository with the application
            // version from configuration, then maps the result to the contract.
            var versao = new Versao();
            versao.VersaoDll = ObterVersaoDLL();
            versao.VersaoAplicacao = FenixConfig.VersaoAplicacao;

            return versao.Transform<VersaoContract>();
        }


        /// <summary>
        /// Turns logging on or off through the system repository and returns that repository's
        /// integer result unchanged.
        /// </summary>
        public int AtivarDesativarLogs()
        {
            return ObjectFactory.GetObject<ISistemaRepository>().AtivarDesativarLogs();
        }

        #region[envio mensagens para fila auditoria api]

        public void EnviarRegistroFilaAuditoriaApi(FilaAuditoriaContract registroUtilizacaoApi)
        {
        }

        public void ExcluirRegistrosEnviadosFilaAuditoriaApi()
        {
        }

        /// <summary>
        /// Always returns true, so a successful call only shows that the service is reachable and
        /// answering.
        /// </summary>
        public bool EstouVivo()
        {
            return true;
        }


        public void AuditarUtilizacaoApi()
        {
        }


        #endregion

        /// <summary>
        /// Metodo que agente vai chamar para obter o IP do servidor
        /// </summary>
        /// <returns></returns>

        public string ObterIpServidorLocal()
        {
            // Stays empty when the host has no IPv4 address.
            string ip = string.Empty;


            try
            {
                // Resolves the local host's own name to get all of its addresses.
                IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());

                // Every IPv4 address overwrites the previous one, so when there are several the
                // last one in AddressList is returned.
                foreach (IPAddress ipAddress in host.AddressList)
                {
                    // Only IPv4 (InterNetwork) addresses are considered; IPv6 addresses are
                    // skipped.
                    if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                    {
                        ip = ipAddress.ToString();
                    }
                }
            }
            catch 
            {

                // Any resolution failure is returned as a message text in place of an address, so
                // callers get a string in every case and must tell a message from an IP
                // themselves.
                ip = "Não Foi possível obter IP do Servidor.";
            }
            
            return ip;
        }

        /// <summary>
        /// Obtém no banco do cliente o OID do cliente que esta logado por meio do codigo BD.
        /// </summary>
        /// <returns></returns>
        public int ObterOidCliente()
        {            
            // Any failure below is replaced by a fixed fallback identifier, so callers cannot tell
            // a lookup error from a real result.
            int oidCliente = 0;

            try
            {
                // The client identifier is read through the audit queue repository.
                oidCliente = DomainBaseRepository<FilaAuditoria, IFilaAuditoriaRepository>.Repository.ObterOidCliente();
            }
            catch
            {
                
                //Fica estabelecido o OID8 como padrao, porque na maioria das vezes o erro deve ser de comunicação de serviço.
                oidCliente = 8;
            }

            return oidCliente;
        }


        /// <summary>
        /// Metodo que agente vai chamar para obter o retorno do Dado Adicional.
        /// </summary>
        /// <returns></returns>
        public string ObterDadoAdicional(int OidItem, int OidDadoAdicional)
        {
            try
            {
                // The null-conditional operator returns null when no matching record exists,
                // instead of throwing.
                return DomainBaseRepository<Aditivo, IAditivoRepository>.Repository.ObterAditivo(OidItem, OidDadoAdicional)?.ValorTexto;
            }
            catch (Exception e)
            {
                // Only the message of the original exception is kept in the new exception.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Obtém a data e hora atual do banco de dados.
        /// </summary>
        /// <returns><see cref="DateTime"/>Data e hora atual do banco de dados.</returns>
        public Result<DateTime> ObterDataHoraBancoDeDados()
        {

            try
            {
                // Reads the current date and time from the database server instead of from the
                // application server's clock.
                var data = DomainBaseRepository<PedidoECommerce, IPedidoECommerceRepository>.Repository.ObterDataHoraBancoDeDados();

                // On success the date is wrapped in a Result with HasError false and no error.
                return new Result<DateTime>()
                {
                    HasError = false,
                    Error = null,
                    Data = data
                };

            }
            catch (Exception e)
            {
                // Any exception becomes a Result with HasError true and the exception message as
                // the user message. Data then keeps the default DateTime value.
                return new Result<DateTime>()
                {
                    Error = new Error()
                    {
                        UserMessage = e.Message
                    },
                    HasError = true
                };
            }
        }

        /// <summary>
        /// Obtém parâmetro por cadastro.
        /// </summary>
        /// <param name="nomeInterno">Nome interno.</param>
        /// <returns>Resultado com o parâmetro por cadastro.</returns>
        public Result<PageMessage<ParametroPorCadastroContract>> ObterParametroPorCadastro(string nomeInterno)
        {
            try
            {
                // The parameter's type decides which kind of register its per-item values are
                // listed for.
                var tipo = DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterTipoParametro(nomeInterno);

                var response = new List<ParametroPorCadastroContract>();
                // Stays null unless one of the two supported types is found.
                PageMessage<ParametroPorCadastroContract> pmLista = null;


                // Only carrier (Transportadora) and representative (Representante) parameters are
                // supported. Any other type reaches the throw below.
                if (tipo == TipoParametro.Transportadora || tipo == TipoParametro.Representante)
                {
                    // Maps the parameter type to the matching person classification, so a
                    // Transportadora parameter lists carriers.
                    var codigoClassificacao = tipo == TipoParametro.Transportadora ? (int)ClassificacaoPessoa.Transportadora : (int)ClassificacaoPessoa.Representante;
                    // Lists people of that classification, passing 1 and 200 as the paging
                    // arguments.
                    var pm = DomainBaseRepository<Pessoa, IPessoaRepository>.Repository.ListarPessoasPorClassificacao(codigoClassificacao, 1, 200);

                    // Copies the paging data from the person page but starts with an empty list,
                    // which the loop below fills.
                    pmLista = new PageMessage<ParametroPorCadastroContract>(pm.StartIndex, pm.PageSize, pm.RowsCount, new List<ParametroPorCadastroContract>(), pm.ActualPage);

                    // For each person, reads the parameter value for that person's code. This is
                    // one repository query per person.
                    foreach (var item in pm.Entities)
                    {
                        pmLista.Entities.Add(new ParametroPorCadastroContract()
                        {
                            CodigoItem = item.Codigo,
                            NomeItem = item.Nome,
                            ValorParametro = DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro(nomeInterno, item.Codigo)
                        });
                    }
                }
                else
                {
                    // The exception thrown here is caught below and returned as an error Result
                    // that names the unsupported type.
                    throw new Exception("Este serviço não está preparado para parâmetros do tipo " + tipo.ToString() + ".");
                }

                // On success the filled page is returned with HasError false.
                return new Result<PageMessage<ParametroPorCadastroContract>>()
                {
                    HasError = false,
                    Data = pmLista,
                    Error = null
                };
            }
            catch (Exception e)
            {
                // Every exception, including the unsupported-type one, becomes a Result with
                // HasError true, the exception message and no data.
                return new Result<PageMessage<ParametroPorCadastroContract>>()
                {
                    HasError = true,
                    Error = new Error()
                    {
                        UserMessage = e.Message
                    }
                };
            }
        }

    }
}
