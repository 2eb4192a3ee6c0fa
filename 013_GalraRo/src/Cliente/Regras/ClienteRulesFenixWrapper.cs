/*
 * Saves a client or a referrer into the Fenix integration by driving a remote stateful object
 * through InvokeContext2. Each save opens a context for the current user and creates an instance
 * of the remote class. It optionally loads the existing record by code, then sets properties and
 * calls methods field by field. It persists with GravarAvulso and writes the resulting OID back
 * into the entity's Codigo. Helpers reconcile the remote classification and address collections
 * with the entity's lists, and Salvar folds the client's flat address fields into one address
 * carrying the Comercial classification, with branches on FenixConfig.Sistema being "REST" and on
 * two system parameters.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core.Exceptions;

using System;
using System.Collections.Generic;
using System.Linq;

using GalraRo.Core;
using GalraRo.Integracao.Fenix;
using GalraRo.Cliente.Contratos;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Comum;
using GalraRo.Regras.Cliente;
using Spring.Caching;

namespace GalraRo.Cliente.Regras
{
    /// <summary>
    /// Wrapper para as regras do cliente da integração com o FENIX 
    /// </summary>
    public class ClienteRulesFenixWrapper : IClienteRules
    {
        #region Constantes

        /// <summary>
        /// Name under which the client instance is created and addressed in the context; Salvar and
        /// AtualizarClassificacoes use it directly, while the address helpers receive it as the
        /// classe argument.
        /// </summary>
        private const string ClienteClasse = "ClienteOrcamento";
        /// <summary>
        /// Remote class for the referrer saved by SalvarIndicador; passed to
        /// AdicionarOuAtualizarEndereco so addresses go into this instance instead of the client
        /// one.
        /// </summary>
        private const string RepresentanteClasse = "Representante";

        #endregion

        #region IClienteRules Members
        /// <summary>
        /// After the save, the ObterClienteCache entry whose key is 'codigoCliente=' followed by
        /// the client's code is invalidated, so later reads do not return the old record.
        /// </summary>
        [InvalidateCache("ObterClienteCache", Keys = "'codigoCliente=' + #cliente.Codigo")]
        public void Salvar(Entidades.Cliente.Cliente cliente, ClienteContract clienteContract, out bool atualizarClienteMais_RET)
        {
            // All calls below share this context: the instance created next is kept in it and
            // later calls reach it by the class name, so nothing works before
            // CreateStatefulInstance.
            using (InvokeContext2 ivk = InvokeContext2.GetForCurrentUser())
            {
                bool clienteMaisOriginal;
                // Outside REST mode at most one address may carry the Comercial classification;
                // two such addresses raise DomainLayerException before any remote call. A null
                // client or address list counts as zero.
                if (!FenixConfig.Sistema.Equals("REST"))
                    if ((cliente?.Enderecos?.Count(e => e.Classificacoes != null && e.Classificacoes.Any(c => c == TipoClassificacaoEndereco.Comercial)) ?? 0) > 1)
                        throw new DomainLayerException("Somente é permitido 1(um) endereço do tipo Comercial."); 

                ivk.CreateStatefulInstance(ClienteClasse, true, true, true);

                // Runs only when the parameter VERSAO_SISTEMA_UTILIZADA equals 38477 and
                // INTEGRACAO_IMPORTAR_MESMO_SE_NAO_ENCONTRAR_CIDADE is "S";
                // AdicionarOuAtualizarEndereco checks the same pair when deciding whether to set
                // the city.
                if (Entidades.Comum.Parametro.Obter("VERSAO_SISTEMA_UTILIZADA").ToInt32() == 38477 && Entidades.Comum.Parametro.Igual("INTEGRACAO_IMPORTAR_MESMO_SE_NAO_ENCONTRAR_CIDADE", "S"))
                {
                    ivk.CallInstanceMethod(ClienteClasse, "DefinirImportacaoViaIntegracao", null, null, true, true, true, true).ThrowIfError();
                }

                // Only codes above 7 load an existing record into the instance; for 7 or less,
                // including 0, the instance is left unloaded before the fields are set.
                if (cliente.Codigo > 7)
                {
                    ivk.CallInstanceMethod(ClienteClasse, "DefinirValor", new object[] { cliente.Codigo }, null, true, true, true, true).ThrowIfError(false);
                }

                // Read before lClienteMais is overwritten below, so the value held by the instance
                // before this save can be compared with the new one at the end.
                clienteMaisOriginal = ivk.GetProperty<bool>(ClienteClasse, "lClienteMais").ThrowIfError();

                // Checked with the raw e-mail and phone values before any of them is assigned to
                // the instance.
                ivk.CallInstanceMethod(ClienteClasse, "ValidarObrigatoriedadeDadosDeContato", new object[] { cliente.Email,
                        cliente.Telefone, cliente.Celular }, null, true, true, true, true).ThrowIfError();
                // Formatting marks are stripped, e.g. "12.345.678/0001-90" becomes
                // "12345678000190". CpfCnpj must not be null here.
                ivk.SetProperty(ClienteClasse, "cIdentificador", cliente.CpfCnpj.Replace(".", string.Empty).Replace("-", string.Empty).Replace("/", string.Empty), null, true, true, true, true).ThrowIfError();
                ivk.SetProperty(ClienteClasse, "cNome", cliente.Nome, null, true, true, true, true).ThrowIfError();
                ivk.SetProperty(ClienteClasse, "cRazaoSocial", cliente.RazaoSocial, null, true, true, true, true).ThrowIfError();
                ivk.SetProperty(ClienteClasse, "cEmailNfe", cliente.Email, null, true, true, true, true).ThrowIfError();
                ivk.SetProperty(ClienteClasse, "cTelefone", cliente.Telefone, null, true, true, true, true).ThrowIfError();
                ivk.SetProperty(ClienteClasse, "cCelular", cliente.Celular, null, true, true, true, true).ThrowIfError();
                ivk.SetProperty(ClienteClasse, "lClienteMais", cliente.ClienteMais, null, true, true, true, true).ThrowIfError();
                if (cliente.DataNascimento.HasValue)
                {
                    ivk.SetProperty(ClienteClasse, "dDataNascimento", cliente.DataNascimento.Value, null, true, true, true, true).ThrowIfError();
                }

                // Classifications are synced before the addresses, against the same instance.
                AtualizarClassificacoes(ivk, cliente.Classificacoes);

                ivk.SetProperty(ClienteClasse, "lContribuinte", cliente.Contribuinte, null, true, true, true, true).ThrowIfError();
                ivk.SetProperty(ClienteClasse, "cInscrSuframa", cliente.InscricaoSuframa, null, true, true, true, true).ThrowIfError();
                // Null becomes an empty string, so the remote property never receives null.
                ivk.SetProperty(ClienteClasse, "cVendedorRelacionado", !string.IsNullOrEmpty(cliente.VendedorRelacionado) ? cliente.VendedorRelacionado : string.Empty, null, true, true, true, true).ThrowIfError();
                ivk.SetProperty(ClienteClasse, "cApelido", cliente.Apelido, null, true, true, true, true).ThrowIfError();
                ivk.SetProperty(ClienteClasse, "cNomeContato", cliente.Contato, null, true, true, true, true).ThrowIfError();
                // Segmento must be set; its code selects the segment by OID.
                ivk.CallInstanceMethod(ClienteClasse, "DefinirSegmentoPorOID", new object[] { cliente.Segmento.Codigo }, null, true, true, true, true).ThrowIfError();
                // The loop only runs when the contract also brought addresses. In REST mode only
                // addresses flagged EnderecoImportadoPeloRest are sent; otherwise all of them.
                if (clienteContract?.Enderecos?.Count > 0 && cliente.Enderecos != null && cliente.Enderecos.Any())
                {
                    foreach (EnderecoCliente endereco in cliente.Enderecos)
                    {
                        if (endereco.EnderecoImportadoPeloRest || !FenixConfig.Sistema.Equals("REST"))
                        {
                            AdicionarOuAtualizarEndereco(ClienteClasse, ivk, endereco);
                        }
                    }
                }
                // The commercial address is handled after the loop, so its classification changes
                // are applied last; it may append to cliente.Enderecos, which does not disturb the
                // foreach because that has already ended.
                AtualizarAdicionarEnderecoComercial(ClienteClasse, ivk, cliente,clienteContract.Enderecos);
                
                // Same condition and call as before the field assignments, repeated after the
                // addresses have been written.
                if (Entidades.Comum.Parametro.Obter("VERSAO_SISTEMA_UTILIZADA").ToInt32() == 38477 && Entidades.Comum.Parametro.Igual("INTEGRACAO_IMPORTAR_MESMO_SE_NAO_ENCONTRAR_CIDADE", "S"))
                {
                    ivk.CallInstanceMethod(ClienteClasse, "DefinirImportacaoViaIntegracao", null, null, true, true, true, true).ThrowIfError();
                }
                
                ivk.SetProperty(ClienteClasse, "cInscrEstadual", cliente.InscricaoEstadual, null, true, true, true, true).ThrowIfError();
                
                // Persists the instance; the OID read next is written back into cliente.Codigo, so
                // callers see the code of the saved record.
                ivk.CallInstanceMethod(ClienteClasse, "GravarAvulso", null, null, true, true, true, true).ThrowIfError();

                cliente.Codigo = ivk.CallInstanceMethod<int>(ClienteClasse, "ObterOID", null, null, true, true, true, true).ThrowIfError();
                atualizarClienteMais_RET = false;

                // The out flag is true only when ClienteMais differs from what the instance held
                // before the save, e.g. false held and true sent gives true.
                if (clienteMaisOriginal != cliente.ClienteMais)
                {
                    atualizarClienteMais_RET = true;
                }
            }
        }
        /// <summary>
        /// Same cache invalidation as Salvar, keyed by the referrer's code.
        /// </summary>
        [InvalidateCache("ObterClienteCache", Keys = "'codigoCliente=' + #indicador.Codigo")]
        public void SalvarIndicador(Entidades.Cliente.Cliente indicador)
        {
            using (InvokeContext2 ivk = InvokeContext2.GetForCurrentUser())
            {
                ivk.CreateStatefulInstance(RepresentanteClasse, true, true, true).ThrowIfError();

                // Unlike Salvar, any nonzero code loads an existing referrer.
                if (indicador.Codigo != 0)
                {
                    ivk.CallInstanceMethod(RepresentanteClasse, "DefinirValor", new object[] { indicador.Codigo }, null, true, true, true, true).ThrowIfError(false);
                }

                // Without a CPF/CNPJ no identifier is set and the person type is fixed to "F";
                // with one, the stripped digits are sent as in Salvar.
                if (!string.IsNullOrEmpty(indicador.CpfCnpj))
                {
                    ivk.SetProperty(RepresentanteClasse, "cIdentificador", indicador.CpfCnpj.Replace(".", string.Empty).Replace("-", string.Empty).Replace("/", string.Empty), null, true, true, true, true).ThrowIfError();
                }
                else
                {
                    ivk.SetProperty(RepresentanteClasse, "cTipoPessoa", "F", null, true, true, true, true).ThrowIfError();
                }

                ivk.SetProperty(RepresentanteClasse, "cNome", indicador.Nome, null, true, true, true, true).ThrowIfError();

                ivk.SetProperty(RepresentanteClasse, "cRazaoSocial", indicador.RazaoSocial, null, true, true, true, true).ThrowIfError();
                // The same e-mail feeds both the regular and the NF-e e-mail properties.
                ivk.SetProperty(RepresentanteClasse, "cEmail", indicador.Email, null, true, true, true, true).ThrowIfError();
                ivk.SetProperty(RepresentanteClasse, "cEmailNfe", indicador.Email, null, true, true, true, true).ThrowIfError();
                if (indicador.DataNascimento.HasValue)
                {
                    ivk.SetProperty(RepresentanteClasse, "dDataNascimento", indicador.DataNascimento.Value, null, true, true, true, true).ThrowIfError();
                }
                ivk.SetProperty(RepresentanteClasse, "cTelefone", indicador.Telefone, null, true, true, true, true).ThrowIfError();
                ivk.SetProperty(RepresentanteClasse, "cCelular", indicador.Celular, null, true, true, true, true).ThrowIfError();
                ivk.SetProperty(RepresentanteClasse, "nOidClassificacaoFornecedor", indicador.CodigoClassificacao, null, true, true, true, true).ThrowIfError();
                ivk.SetProperty(RepresentanteClasse, "cProfissao", indicador.NomeProfissao, null, true, true, true, true).ThrowIfError();
                ivk.SetProperty(RepresentanteClasse, "cTipoNumeroRegistroProfissional", indicador.TipoNumeroRegistroProfissional, null, true, true, true, true).ThrowIfError();
                ivk.SetProperty(RepresentanteClasse, "cNumeroNitPisPasep", indicador.NumeroNitPisPasep, null, true, true, true, true).ThrowIfError();
                ivk.SetProperty(RepresentanteClasse, "cVendedorRelacionado", !string.IsNullOrEmpty(indicador.VendedorRelacionado) ? indicador.VendedorRelacionado : string.Empty, null, true, true, true, true).ThrowIfError();

                // Every address is sent, with no REST filter and no commercial-address step as in
                // Salvar.
                if (indicador.Enderecos != null && indicador.Enderecos.Any())
                {
                    foreach (EnderecoCliente endereco in indicador.Enderecos)
                    {
                        AdicionarOuAtualizarEndereco(RepresentanteClasse, ivk, endereco);
                    }
                }

                ivk.CallInstanceMethod(RepresentanteClasse, "GravarAvulso", null, null, true, true, true, true).ThrowIfError();

                indicador.Codigo = ivk.CallInstanceMethod<int>(RepresentanteClasse, "ObterOID", null, null, true, true, true, true).ThrowIfError();
            }
        }

        #endregion

        #region Métodos Auxiliares

        /// <summary>
        /// Reconciles the instance's oClassificacao collection with the given category list in two
        /// passes: first removes entries whose nrCategoria is not in the list, then adds each
        /// listed category not already present. A null list removes all existing entries and adds
        /// nothing; a category repeated in the list is added once, since VerificarClassificacao is
        /// checked before each Adicionar.
        /// </summary>
        private void AtualizarClassificacoes(InvokeContext2 ivk, IList<int> classificacoes)
        {
            int quantidadeClassificacoes = ivk.CallInstanceMethod<int>(ClienteClasse, "ObterQuantidade", null, "oClassificacao", true, true, true, true).ThrowIfError();

            // Positions run from the count down to 1; walking backwards means that if a removal
            // shifts the entries after it, only positions already visited move.
            for (int i = quantidadeClassificacoes; i > 0; i--)
            {
                Guid classificacaoCliente = ivk.CallInstanceMethod<Guid>(ClienteClasse, "Obter", new object[] { i }, "oClassificacao", true, true, true, true).ThrowIfError();
                // Each entry comes back as a Guid handle, and its category is then read through
                // that handle.
                int tipoClassificacao = ivk.GetProperty<int>(classificacaoCliente, "nrCategoria").ThrowIfError();

                if (classificacoes == null || classificacoes.All(e => e != tipoClassificacao))
                {
                    ivk.CallInstanceMethod(ClienteClasse, "Remover", new object[] { i }, "oClassificacao", true, true, true, true).ThrowIfError();
                }
            }
            if (classificacoes != null)
            {
                foreach (int item in classificacoes)
                {
                    int outroItem = item;
                    bool existente = ivk.CallInstanceMethod<bool>(ClienteClasse, "VerificarClassificacao", new object[] { outroItem }, "oClassificacao", true, true, true, true).ThrowIfError();
                    if (existente)
                    {
                        continue;
                    }

                    ivk.CallInstanceMethod(ClienteClasse, "Adicionar", new object[] { outroItem }, "oClassificacao", true, true, true, true).ThrowIfError();
                }
            }
        }

        /// <summary>
        /// Método utilizado para adicionar ou atualizar um endereço e suas classificações
        /// </summary>
        private void AdicionarOuAtualizarEndereco(string classe, InvokeContext2 ivk, Endereco endereco)
        {
            // Code 0 appends a new address; any other code positions on the existing address with
            // that OID. Later calls on "oEndereco" then work on that address.
            if (endereco.Codigo == 0)
            {
                ivk.CallInstanceMethod(classe, "Adicionar", null, "oEndereco", true, true, true, true).ThrowIfError();
            }
            else
            {
                ivk.CallInstanceMethod(classe, "PosicionarNoOID", new object[] { endereco.Codigo }, "oEndereco", true, true, true, true).ThrowIfError();
            }

            int quantidadeClassificacoes = ivk.CallInstanceMethod<int>(classe, "ObterQuantidade", null, "oEndereco.oClassificacao", true, true, true, true).ThrowIfError();

            // Removal only runs when the address has a list; a null list leaves the stored
            // classifications untouched, whereas an empty list removes them all.
            if (endereco.Classificacoes != null)
            {
                for (int i = quantidadeClassificacoes; i > 0; i--)
                {
                    Guid classificacaoEndereco = ivk.CallInstanceMethod<Guid>(classe, "Obter", new object[] { i }, "oEndereco.oClassificacao", true, true, true, true).ThrowIfError();

                    TipoClassificacaoEndereco tipoClassificacao = (TipoClassificacaoEndereco)ivk.GetProperty<int>(classificacaoEndereco, "nrCategoria").ThrowIfError();

                    if (endereco.Classificacoes == null || endereco.Classificacoes.All(e => e != tipoClassificacao))
                    {
                        ivk.CallInstanceMethod(classe, "Remover", new object[] { i }, "oEndereco.oClassificacao", true, true, true, true).ThrowIfError();
                    }
                }
            }

            // Classifications are added and the city and text fields written only when the list
            // has at least one entry; an address with a null or empty list is added or positioned
            // but its fields are not sent.
            if (endereco.Classificacoes != null && endereco.Classificacoes.Any())
            {
                foreach (var item in endereco.Classificacoes)
                {
                    int valor = (int)item;//permitir aceitar qq valor

                    bool existente = ivk.CallInstanceMethod<bool>(classe, "VerificarClassificacao", new object[] { valor }, "oEndereco.oClassificacao", true, true, true, true).ThrowIfError();
                    if (existente)
                    {
                        continue;
                    }
                    ivk.CallInstanceMethod(classe, "Adicionar", new object[] { valor }, "oEndereco.oClassificacao", true, true, true, true).ThrowIfError();
                }

                // The city is set when its code is above 7, or whenever integration import is not
                // switched on.
                if (endereco.Cidade.Codigo > 7 || Entidades.Comum.Parametro.Obter("VERSAO_SISTEMA_UTILIZADA").ToInt32() != 38477 || !Entidades.Comum.Parametro.Igual("INTEGRACAO_IMPORTAR_MESMO_SE_NAO_ENCONTRAR_CIDADE", "S"))
                {
                    // For example, with city code 3 and both parameters matching, this call is
                    // skipped; with code 3 and VERSAO_SISTEMA_UTILIZADA at any other value, it
                    // runs.
                    ivk.CallInstanceMethod(classe, "DefinirCidadePeloOid", new object[] { endereco.Cidade.Codigo }, "oEndereco", true, true, true, true).ThrowIfError();
                }

                ivk.SetProperty(classe, "cBairro", endereco.Bairro, "oEndereco", true, true, true, true).ThrowIfError();
                ivk.SetProperty(classe, "cCep", endereco.Cep, "oEndereco", true, true, true, true).ThrowIfError();
                ivk.SetProperty(classe, "cRua", endereco.Logradouro, "oEndereco", true, true, true, true).ThrowIfError();
                ivk.SetProperty(classe, "cNumero", endereco.Numero, "oEndereco", true, true, true, true).ThrowIfError();
                ivk.SetProperty(classe, "cComplemento", endereco.Complemento, "oEndereco", true, true, true, true).ThrowIfError();
                ivk.SetProperty(classe, "cReferencia", endereco.Referencia, "oEndereco", true, true, true, true).ThrowIfError();
            }
        }

        /// <summary>
        /// Builds or updates the address that carries the client's flat address fields and writes
        /// it through AdicionarOuAtualizarEndereco. The first Comercial address becomes
        /// enderecoOriginal; the one to update is the first address that ValidarEnderecosIguais
        /// matches against those fields, or else a new one appended to cliente.Enderecos. Outside
        /// REST the step runs only when no address is Comercial yet; in REST it always runs.
        /// </summary>
        public void AtualizarAdicionarEnderecoComercial(String classe, InvokeContext2 ivk, Entidades.Cliente.Cliente cliente, IList<EnderecoContract> enderecosContract)
        {
            bool rest = FenixConfig.Sistema.Equals("REST");
            EnderecoCliente enderecoOriginal =
                cliente?.Enderecos?.Where(e => e.Classificacoes != null && e.Classificacoes.Any(c => c == TipoClassificacaoEndereco.Comercial)).FirstOrDefault();
            // True when no address is Comercial yet; outside REST this is the only case in which
            // the step below runs.
            bool isIgual = enderecoOriginal == null;
            EnderecoCliente enderecoRecebidoCliente = new EnderecoCliente
            {
                Logradouro = cliente.Endereco,
                Cep = cliente.Cep,
                Numero = cliente.NumeroEndereco,
                Complemento = cliente.ComplementoEndereco,
                Bairro = cliente.Bairro,
                Cidade = cliente.Cidade
            };

            EnderecoCliente enderecoAtualizar = cliente?.Enderecos?.Where(e => e.ValidarEnderecosIguais(enderecoRecebidoCliente)).FirstOrDefault();

            if (enderecoAtualizar == null)
            {
                enderecoAtualizar = new EnderecoCliente();
                cliente.Enderecos.Add(enderecoAtualizar);
            }
            // In REST mode the step is forced to run even when a Comercial address already exists.
            if (rest && !isIgual)
            {
                isIgual = true;
            }

            if (isIgual)
            {
                if (rest)
                {
                    // When the Comercial address is a different one (different code), it loses
                    // Comercial in the local list, so only the updated address keeps it.
                    if (enderecoOriginal != null && enderecoOriginal.Codigo != enderecoAtualizar.Codigo)
                    {
                        enderecoOriginal.Classificacoes.Remove(TipoClassificacaoEndereco.Comercial);
                    }
                    if (enderecoAtualizar.Classificacoes == null)
                    {
                        enderecoAtualizar.Classificacoes = new List<TipoClassificacaoEndereco>();
                    }
                    // If the updated address is not Comercial yet, Comercial is first removed from
                    // all addresses on the instance and then added here, so the remote side ends
                    // up with a single Comercial address.
                    if (!(enderecoAtualizar.Classificacoes.Any(c => c == TipoClassificacaoEndereco.Comercial)))
                    {
                        //Caso aconteça de retirar a classificação comercial de alguém antes de passar para outro ele ao informar o cliente novo (IGUAL ao enderecoAtualizar lxo em cima antes de chegar neste if)
                        ivk.CallInstanceMethod(classe, "RemoverClassificacaoDeTodosEnderecos", new object[] { (int)TipoClassificacaoEndereco.Comercial }, "oEndereco", true, true, true, true).ThrowIfError();
                        enderecoAtualizar.Classificacoes.Add(TipoClassificacaoEndereco.Comercial);
                    }
                    // caso não tenha sido dado action no backoffice
                    if (!(enderecoAtualizar.Classificacoes.Any(c => c == TipoClassificacaoEndereco.Cobranca)) && enderecosContract.Where((e => e.CobrancaSelecionado && e.Cobranca)).FirstOrDefault() == null)
                    {
                        enderecoAtualizar.Classificacoes.Add(TipoClassificacaoEndereco.Cobranca);
                    }
                    // caso não tenha sido dado action no backoffice
                    if (!(enderecoAtualizar.Classificacoes.Any(c => c == TipoClassificacaoEndereco.Entrega)) && enderecosContract.Where((e => e.EntregaSelecionado && e.Entrega)).FirstOrDefault() == null) enderecoAtualizar.Classificacoes.Add(TipoClassificacaoEndereco.Entrega);
                    // caso não tenha sido dado action no backoffice
                    if (!(enderecoAtualizar.Classificacoes.Any(c => c == TipoClassificacaoEndereco.Faturamento)) && enderecosContract.Where((e => e.FaturamentoSelecionado && e.Faturamento)).FirstOrDefault() == null) enderecoAtualizar.Classificacoes.Add(TipoClassificacaoEndereco.Faturamento);

                    // An original address left with no classification at all gets Outros, so its
                    // list is not left empty.
                    if (enderecoOriginal?.Classificacoes?.Count == 0) enderecoOriginal.Classificacoes.Add(TipoClassificacaoEndereco.Outros);
                }
                else
                {
                    // Outside REST the address's classifications are replaced by Comercial alone.
                    enderecoAtualizar.Classificacoes = new List<TipoClassificacaoEndereco>() { TipoClassificacaoEndereco.Comercial };
                }

                // The client's flat fields overwrite the address, including Referencia, which took
                // no part in the match.
                enderecoAtualizar.Cidade = cliente.Cidade;
                enderecoAtualizar.Bairro = cliente.Bairro;
                enderecoAtualizar.Cep = cliente.Cep;
                enderecoAtualizar.Logradouro = cliente.Endereco;
                enderecoAtualizar.Numero = cliente.NumeroEndereco;
                enderecoAtualizar.Complemento = cliente.ComplementoEndereco;
                enderecoAtualizar.Referencia = cliente.Referencia;
                // Flags the address as REST-imported, matching the filter that Salvar's loop uses.
                enderecoAtualizar.EnderecoImportadoPeloRest = true;

                // Sends the address; its list now holds Comercial, so the city and text fields are
                // written as well.
                AdicionarOuAtualizarEndereco(classe, ivk, enderecoAtualizar);
            }
        }
        #endregion
    }
}
