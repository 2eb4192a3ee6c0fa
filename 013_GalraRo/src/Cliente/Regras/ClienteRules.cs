/*
 * Saves a client, or an indicator, into a remote object reached through an InvokeContext on the
 * current Fenix session. Fields are set one call at a time, the record is persisted with
 * GravarAvulso, and the resulting OID is read back into Codigo. Salvar copies contact and fiscal
 * data, syncs the client's classifications, writes its addresses through
 * AdicionarOuAtualizarEndereco, and then derives a commercial address from the client's flat
 * address fields. Both classification syncs drop remote entries missing locally, walking backward,
 * then add missing local ones. Several steps change when FenixConfig.Sistema is "REST".
 */
using GalraRo.Cliente.Contratos;
using GalraRo.Entidades.Cliente;
using GalraRo.Regras.Cliente;
using Spring.Caching;
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Comum;
using GalraRo.Integracao.Fenix;

namespace GalraRo.Cliente.Regras
{
    /// <summary>
    /// The save methods open their own InvokeContext, and every helper works on the context passed
    /// in. Helpers therefore act on whatever record and address that context is currently
    /// positioned on.
    /// </summary>
    public class ClienteRules : IClienteRules
    {
        /// <summary>
        /// Remote class names given to InvokeContext: Salvar uses ClienteClasse, and
        /// SalvarIndicador uses RepresentanteClasse.
        /// </summary>
        private const string ClienteClasse = "ClienteOrcamento";
        private const string RepresentanteClasse = "Representante";

        #region [ Atualizar pasta ]

        /// <summary>
        /// Drops the ObterClienteCache entry whose key is built from the client's Codigo, so later
        /// reads do not return the pre-save client.
        /// </summary>
        [InvalidateCache("ObterClienteCache", Keys = "'codigoCliente=' + #cliente.Codigo")]
        public void Salvar(Entidades.Cliente.Cliente cliente, ClienteContract clienteContract, out bool atualizarClienteMais_RET)
        {
            var context = new InvokeContext(FenixSession.GetCurrent(), ClienteClasse);

            dynamic lClienteMais;

            // Outside REST, the save is rejected before any remote call if more than one address
            // is tagged Comercial. For example, two addresses that each carry Comercial give a
            // count of 2, which is greater than 1, so the method throws.
            if (FenixConfig.Sistema != "REST")
            {
                if (cliente?.Enderecos?.Count(e => e.Classificacoes != null && e.Classificacoes.Any(c => c == TipoClassificacaoEndereco.Comercial)) > 1)
                    throw new DomainLayerException("Somente é permitido 1(um) endereço do tipo Comercial.");
            }

            // Keeps an existing DynamicInstance and only fills it from the context when the client
            // has none.
            if (cliente.DynamicInstance == null)
                cliente.DynamicInstance = context.DynamicInstance;

            // Import-via-integration mode is switched on only when VERSAO_SISTEMA_UTILIZADA parses
            // to 38477 and the import parameter equals "S". The same pair of parameters is checked
            // again before the state registration is written, and negated when an address city is
            // set.
            if ((Entidades.Comum.Parametro.Obter("VERSAO_SISTEMA_UTILIZADA").ToInt32() == 38477) &&
                (Entidades.Comum.Parametro.Igual("INTEGRACAO_IMPORTAR_MESMO_SE_NAO_ENCONTRAR_CIDADE", "S")))
                context.Call(i => i.DefinirImportacaoViaIntegracao());

            // Codes of 7 or less skip DefinirValor, and user messages raised by that call are
            // suppressed.
            if (cliente.Codigo > 7)
                context.CallWithoutUserMessages(i => i.DefinirValor(cliente.Codigo));

            // The stored ClienteMais value is read before it is overwritten below, so the end of
            // the method can tell whether it changed.
            lClienteMais = context.Read(i => i.lClienteMais);

            context.Call(i => i
                            .ValidarObrigatoriedadeDadosDeContato(cliente.Email,
                                                                    cliente.Telefone,
                                                                    cliente.Celular));

            // Strips '.', '-' and '/' from the document number, so "123.456.789-09" becomes
            // "12345678909".
            context.Call(i => i.cIdentificador = cliente.CpfCnpj.Replace(".", string.Empty).Replace("-", string.Empty).Replace("/", string.Empty));
            context.Call(i => i.cNome = cliente.Nome);
            context.Call(i => i.cRazaoSocial = cliente.RazaoSocial);
            context.Call(i => i.cEmailNfe = cliente.Email);
            context.Call(i => i.cTelefone = cliente.Telefone);
            context.Call(i => i.cCelular = cliente.Celular);
            context.Call(i => i.lClienteMais = cliente.ClienteMais);
            
            // A null birth date leaves the remote date untouched.
            if (cliente.DataNascimento != null)
                context.Call(i => i.dDataNascimento = cliente.DataNascimento.Value);

            AtualizarClassificacoes(context, cliente.Classificacoes);

            context.Call(i => i.lContribuinte = cliente.Contribuinte);
            context.Call(i => i.cInscrSuframa = cliente.InscricaoSuframa);
            // A null or empty related vendor is sent as an empty string.
            context.Call(i => i.cVendedorRelacionado = (!string.IsNullOrEmpty(cliente.VendedorRelacionado) ? cliente.VendedorRelacionado : string.Empty));
            context.Call(i => i.cApelido = cliente.Apelido);
            context.Call(i => i.cNomeContato = cliente.Contato);
            context.Call(i => i.DefinirSegmentoPorOID(cliente.Segmento.Codigo));

            // Addresses are written only when the contract has addresses and the client has at
            // least one. In REST mode, only addresses flagged EnderecoImportadoPeloRest are
            // written.
            if (clienteContract?.Enderecos?.Count > 0 && cliente.Enderecos != null && cliente.Enderecos.Any())
            {
                foreach (var enderecoNoCliente in cliente.Enderecos)
                    if (enderecoNoCliente.EnderecoImportadoPeloRest || !FenixConfig.Sistema.Equals("REST"))
                        this.AdicionarOuAtualizarEndereco(context, enderecoNoCliente);
            }

            // Runs after the address loop and may append a new entry to cliente.Enderecos, then
            // writes that entry itself.
            AtualizarAdicionarEnderecoComercial(context, cliente, clienteContract.Enderecos);

            if ((Entidades.Comum.Parametro.Obter("VERSAO_SISTEMA_UTILIZADA").ToInt32() == 38477) &&
                (Entidades.Comum.Parametro.Igual("INTEGRACAO_IMPORTAR_MESMO_SE_NAO_ENCONTRAR_CIDADE", "S")))
                context.Call(i => i.DefinirImportacaoViaIntegracao());

            context.Call(i => i.cInscrEstadual = cliente.InscricaoEstadual);

            context.Call(i => i.GravarAvulso());

            // The OID is read after GravarAvulso, so a newly created record gets its generated
            // code.
            cliente.Codigo = context.Call(i => i.ObterOID());

            // Becomes true only when the ClienteMais flag differs from the value read before the
            // fields were set.
            atualizarClienteMais_RET = false;

            if (lClienteMais != cliente.ClienteMais)
                atualizarClienteMais_RET = true;
        }

        /// <summary>
        /// Follows the same flow as Salvar against the Representante class. Any nonzero Codigo
        /// positions the record, and no commercial address is derived.
        /// </summary>
        [InvalidateCache("ObterClienteCache", Keys = "'codigoCliente=' + #indicador.Codigo")]
        public void SalvarIndicador(Entidades.Cliente.Cliente indicador)
        {
            var context = new InvokeContext(FenixSession.GetCurrent(), RepresentanteClasse);

            if (indicador.DynamicInstance == null)
                indicador.DynamicInstance = context.DynamicInstance;

            if (indicador.Codigo != 0)
                context.CallWithoutUserMessages(i => i.DefinirValor(indicador.Codigo));

            // Without a CPF/CNPJ, no identifier is sent and the person type is set to "F".
            if (!string.IsNullOrEmpty(indicador.CpfCnpj))
                context.Call(i => i.cIdentificador = indicador.CpfCnpj.Replace(".", string.Empty).Replace("-", string.Empty).Replace("/", string.Empty));
            else
                context.Call(i => i.cTipoPessoa = "F");

            context.Call(i => i.cNome = indicador.Nome);
            context.Call(i => i.cRazaoSocial = indicador.RazaoSocial);
            context.Call(i => i.cEmail = indicador.Email);
            // The same email is written to both cEmail and cEmailNfe.
            context.Call(i => i.cEmailNfe = indicador.Email);
            if (indicador.DataNascimento != null)
                context.Call(i => i.dDataNascimento = indicador.DataNascimento.Value);
            context.Call(i => i.cTelefone = indicador.Telefone);
            context.Call(i => i.cCelular = indicador.Celular);
            context.Call(i => i.nOidClassificacaoFornecedor = indicador.CodigoClassificacao);
            context.Call(i => i.cProfissao = indicador.NomeProfissao);
            context.Call(i => i.cTipoNumeroRegistroProfissional = indicador.TipoNumeroRegistroProfissional);
            context.Call(i => i.cNumeroNitPisPasep = indicador.NumeroNitPisPasep);
            context.Call(i => i.cVendedorRelacionado = (!string.IsNullOrEmpty(indicador.VendedorRelacionado) ? indicador.VendedorRelacionado : string.Empty));

            if (indicador.Enderecos != null && indicador.Enderecos.Any())
            {
                foreach (var enderecoNoIndicador in indicador.Enderecos)
                    this.AdicionarOuAtualizarEndereco(context, enderecoNoIndicador);
            }

            context.Call(i => i.GravarAvulso());

            indicador.Codigo = context.Call(i => i.ObterOID());
        }
        #endregion

        #region [ Métodos ]

        /// <summary>
        /// Makes the client's remote classifications match the given list of categories. A null
        /// list removes every remote classification and adds none.
        /// </summary>
        private void AtualizarClassificacoes(InvokeContext context, IList<int> classificacoes)
        {
            int quantidadeClassificacoes = context.Call(i => i.ObterQuantidade(), i => i.oClassificacao);

            // Indices run from the count down to 1. Removing at the current index therefore never
            // shifts entries still to be visited. For example, with remote categories [A,B,C] and
            // a local list [A], indices 3 and 2 are removed and index 1 is kept.
            for (var indice = quantidadeClassificacoes; indice > 0; indice--)
            {
                var classificacao = context.Read(i => i.Obter(indice), i => i.oClassificacao);
                var tipoClassificacao = context.Read(i => i.nrCategoria, i => classificacao);

                if (classificacoes == null || classificacoes.All(e => e != tipoClassificacao))
                    context.Call(i => i.Remover(indice), i => i.oClassificacao);
            }

            if (classificacoes != null)
            {
                foreach (var oidClassificacao in classificacoes)
                {
                    // VerificarClassificacao stops a category that already exists remotely from
                    // being added a second time.
                    bool classificacaoExistente = context.Read(i => i.VerificarClassificacao(oidClassificacao), i => i.oClassificacao);

                    if (classificacaoExistente)
                        continue;

                    context.Call(i => i.Adicionar(oidClassificacao), i => i.oClassificacao);
                }
            }
        }

        /// <summary>
        /// A Codigo of 0 appends a new remote address. Any other value positions oEndereco on that
        /// OID, and all later calls write to the current address.
        /// </summary>
        private void AdicionarOuAtualizarEndereco(InvokeContext context, Entidades.Comum.Endereco endereco)
        {
            if (endereco.Codigo == 0)
                context.Call(i => i.Adicionar(), i => i.oEndereco);
            else
                context.Call(i => i.PosicionarNoOID(endereco.Codigo), i => i.oEndereco);

            int quantidadeClassificacoes = context.Call(i => i.ObterQuantidade(), i => i.oEndereco.oClassificacao);

            // When the address's Classificacoes is null, its remote classifications are left as
            // they are. Otherwise they are synced the same way as in AtualizarClassificacoes, with
            // categories compared as TipoClassificacaoEndereco values.
            if (endereco.Classificacoes != null)
            {
                for (var indice = quantidadeClassificacoes; indice > 0; indice--)
                {
                    var classificacao = context.Read(i => i.Obter(indice), i => i.oEndereco.oClassificacao);
                    var tipoClassificacao = (TipoClassificacaoEndereco) context.Read(i => i.nrCategoria, i => classificacao);

                    if (endereco.Classificacoes == null || endereco.Classificacoes.All(e => e != tipoClassificacao))
                        context.Call(i => i.Remover(indice), i => i.oEndereco.oClassificacao);
                }

                if (endereco.Classificacoes != null)
                {
                    if (endereco.Classificacoes != null && endereco.Classificacoes.Any())
                    {
                        foreach (var classificacaoEndereco in endereco.Classificacoes)
                        {
                            var oidClassificacao = (int)classificacaoEndereco;

                            bool classificacaoExistente = context.Read(i => i.VerificarClassificacao(oidClassificacao), i => i.oEndereco.oClassificacao);

                            if (classificacaoExistente)
                                continue;

                            context.Call(i => i.Adicionar(oidClassificacao), i => i.oEndereco.oClassificacao);
                        }
                    }
                }
            }

            // The city is set by OID when its code is above 7, or when the import pair of
            // parameters is not both active. Under that import mode, a city code of 7 or less is
            // not written.
            if ((endereco.Cidade.Codigo > 7) ||
                ((Entidades.Comum.Parametro.Obter("VERSAO_SISTEMA_UTILIZADA").ToInt32() != 38477) ||
                (!Entidades.Comum.Parametro.Igual("INTEGRACAO_IMPORTAR_MESMO_SE_NAO_ENCONTRAR_CIDADE", "S"))))
            {
                context.Call(i => i.DefinirCidadePeloOid(endereco.Cidade.Codigo), i => i.oEndereco);
            }

            // The remaining fields are copied unconditionally, so null values are sent as they
            // are.
            context.Call(i => i.cBairro = endereco.Bairro, i => i.oEndereco);
            context.Call(i => i.cCep = endereco.Cep, i => i.oEndereco);
            context.Call(i => i.cRua = endereco.Logradouro, i => i.oEndereco);
            context.Call(i => i.cNumero = endereco.Numero, i => i.oEndereco);
            context.Call(i => i.cComplemento = endereco.Complemento, i => i.oEndereco);
            context.Call(i => i.cReferencia = endereco.Referencia, i => i.oEndereco);
        }

        /// <summary>
        /// Chooses which address receives the client's flat address fields and the Comercial tag,
        /// then writes it. Outside REST this happens only when no address was tagged Comercial; in
        /// REST it always happens.
        /// </summary>
        public void AtualizarAdicionarEnderecoComercial(InvokeContext context, Entidades.Cliente.Cliente cliente, IList<EnderecoContract> enderecosContract)
        {
            var sistemaRest = FenixConfig.Sistema.Equals("REST");
            var enderecoComercialAntigo = cliente?.Enderecos?.Where(e => e.Classificacoes != null && e.Classificacoes.Any(c => c == TipoClassificacaoEndereco.Comercial)).FirstOrDefault();
            var atualizarEnderecoComercial = enderecoComercialAntigo == null;
            // This candidate is built only to find a matching existing address through
            // ValidarEnderecosIguais; it is never added itself.
            var novoEnderecoComercial = new EnderecoCliente
            {
                Logradouro = cliente.Endereco,
                Cep = cliente.Cep,
                Numero = cliente.NumeroEndereco,
                Complemento = cliente.ComplementoEndereco,
                Bairro = cliente.Bairro,
                Cidade = cliente.Cidade
            };

            var enderecoComercial = cliente?.Enderecos?.Where(e => e.ValidarEnderecosIguais(novoEnderecoComercial)).FirstOrDefault();

            // With no match, a blank EnderecoCliente is appended and filled below.
            if (enderecoComercial == null)
            {
                if (cliente.Enderecos == null)
                    cliente.Enderecos = new List<EnderecoCliente>();

                enderecoComercial = new EnderecoCliente();
                cliente.Enderecos.Add(enderecoComercial);
            }

            if (sistemaRest && enderecoComercialAntigo != null)
                atualizarEnderecoComercial = true;

            if (atualizarEnderecoComercial)
            {
                if (sistemaRest)
                {
                    // In REST, when the previous commercial address is a different entry, the
                    // Comercial tag is removed from its local list.
                    if (enderecoComercialAntigo != null && enderecoComercialAntigo.Codigo != enderecoComercial.Codigo)
                    {
                        enderecoComercialAntigo.Classificacoes.Remove(TipoClassificacaoEndereco.Comercial);
                    }

                    if (enderecoComercial.Classificacoes == null)
                        enderecoComercial.Classificacoes = new List<TipoClassificacaoEndereco>();

                    // Before tagging the chosen address, Comercial is cleared from every remote
                    // address, so only one remote address ends up carrying it.
                    if (!enderecoComercial.Classificacoes.Any(c => c == TipoClassificacaoEndereco.Comercial))
                    {
                        context.Call(i => i.RemoverClassificacaoDeTodosEnderecos((int)TipoClassificacaoEndereco.Comercial), i => i.oEndereco);
                        enderecoComercial.Classificacoes.Add(TipoClassificacaoEndereco.Comercial);
                    }

                    // Cobranca, Entrega and Faturamento are each added unless some contract
                    // address has both the matching Selecionado flag and the matching type flag.
                    if (!enderecoComercial.Classificacoes.Any(c => c == TipoClassificacaoEndereco.Cobranca) &&
                        enderecosContract.Where(e => e.CobrancaSelecionado && e.Cobranca).FirstOrDefault() == null)
                        enderecoComercial.Classificacoes.Add(TipoClassificacaoEndereco.Cobranca);

                    if (!enderecoComercial.Classificacoes.Any(c => c == TipoClassificacaoEndereco.Entrega) &&
                        enderecosContract.Where(e => e.EntregaSelecionado && e.Entrega).FirstOrDefault() == null)
                        enderecoComercial.Classificacoes.Add(TipoClassificacaoEndereco.Entrega);

                    if (!enderecoComercial.Classificacoes.Any(c => c == TipoClassificacaoEndereco.Faturamento) &&
                        enderecosContract.Where(e => e.FaturamentoSelecionado && e.Faturamento).FirstOrDefault() == null)
                            enderecoComercial.Classificacoes.Add(TipoClassificacaoEndereco.Faturamento);

                    // A previous commercial address left with no classifications is tagged Outros.
                    if (enderecoComercialAntigo?.Classificacoes?.Count == 0)
                        enderecoComercialAntigo.Classificacoes.Add(TipoClassificacaoEndereco.Outros);
                }
                else
                {
                    // Outside REST, the chosen address's classifications are replaced by Comercial
                    // alone.
                    enderecoComercial.Classificacoes = new List<TipoClassificacaoEndereco>()
                    {
                        TipoClassificacaoEndereco.Comercial
                    };
                }

                enderecoComercial.Cidade = cliente.Cidade;
                enderecoComercial.Bairro = cliente.Bairro;
                enderecoComercial.Cep = cliente.Cep;
                enderecoComercial.Logradouro = cliente.Endereco;
                enderecoComercial.Numero = cliente.NumeroEndereco;
                enderecoComercial.Complemento = cliente.ComplementoEndereco;
                enderecoComercial.Referencia = cliente.Referencia;
                // The address is marked as REST-imported and then written. Because Classificacoes
                // is non-null at this point, its remote classifications are synced as well.
                enderecoComercial.EnderecoImportadoPeloRest = true;

                AdicionarOuAtualizarEndereco(context, enderecoComercial);
            }
        }

        #endregion
    }
}
