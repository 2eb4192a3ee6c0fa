/*
 * Models a customer that is filled from a ClienteContract, reads several values on demand from
 * additional-data (Aditivo) records and system parameters, and hands persistence to its rules
 * object. Saving runs from Salvar or SalvarCliente into SalvarPrivado, which copies contract
 * fields through the fluent Set methods, merges the contract's address list in AtualizarEnderecos,
 * and ends in the Salvar overload with an out flag, which calls Rules.Salvar. When
 * FenixConfig.Sistema equals "REST", several copy steps skip empty contract values, so the stored
 * ones stay. Several getters cache their first loaded value in backing fields. A separate
 * indicator path sets fields directly, then SalvarDadosAdicionaisIndicador and
 * SalvarAcompanhamentoIndicador write additional data and a follow-up record.
 */
using GalraRo.Cliente.Contratos;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Validators;
using GalraRo.Entidades.Comum;
using GalraRo.Regras.Cliente;
using GalraRo.Repositorios.Cliente;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Vendedor;
using GalraRo.Spring.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalraRo.Entidades.Cliente
{
    /// <summary>
    /// Domain entity tied to IClienteRepository and IClienteRules through DomainBase; the
    /// Repository and Rules members used below are not declared in this class.
    /// </summary>
    public class Cliente : DomainBase<Cliente, IClienteRepository, IClienteRules>
    {
        /// <summary>
        /// Starts as an empty list so Add works on a new instance, but the setter can assign null,
        /// which is why AdicionarEndereco and AtualizarEnderecos check again before adding.
        /// </summary>
        public virtual IList<EnderecoCliente> Enderecos { get; set; } = new List<EnderecoCliente>();

        /// <summary>
        /// Cache for ItensFichaCrediario; null means not loaded yet.
        /// </summary>
        private IList<FichaCrediario> _itensFichaCrediario;

        /// <summary>
        /// Cache for InscricaoEstadual; an empty value counts as not loaded, so the getter queries
        /// again on the next read.
        /// </summary>
        private string _inscricaoEstadual;

        /// <summary>
        /// Cache for InscricaoSuframa, with the same empty-means-reload rule as the state
        /// registration.
        /// </summary>
        private string _inscricaoSuframa;

        /// <summary>
        /// Cache for Telefone; null means the getter still has to look in Comunicacoes.
        /// </summary>
        private string _telefone;

        #region Construtores

        public Cliente() { }

        /// <summary>
        /// Casting to object makes the base constructor call bind at compile time instead of being
        /// resolved dynamically at run time.
        /// </summary>
        public Cliente(dynamic dynamicInstance) : base((object)dynamicInstance) { }

        #endregion

        #region Propriedades

        public virtual string Apelido { get; set; }

        public virtual string Bairro { get; set; }

        public virtual string Celular { get; set; }

        /// <summary>
        /// Read from the parameter on every access. "2", "3" or "4" require the mobile number,
        /// while TelefoneObrigatorio accepts "1", "3" or "4", so "3" and "4" require both numbers.
        /// </summary>
        public virtual bool CelularObrigatorio
        {
            get
            {
                string parametro = Parametro.Obter("PADRAO_INCLUSAO_DE_TELEFONE_DE_CLIENTE");

                return parametro == "2" || parametro == "3" || parametro == "4";
            }
        }

        public virtual string Cep { get; set; }

        public virtual GalraRo.Entidades.Comum.Cidade Cidade { get; set; }

        /// <summary>
        /// Null parts concatenate as empty text, so city "Campinas" with state "SP" gives "Campinas
        /// / SP", and a missing city gives " / SP".
        /// </summary>
        public virtual string CidadeUF => NomeCidade + " / " + SiglaUf;

        public virtual IList<int> Classificacoes { get; set; }

        public virtual int Codigo { get; set; }

        public virtual int CodigoEndereco { get; set; }

        public virtual int CodigoTipoPessoa { get; set; }

        /// <summary>
        /// JSON alias: reading or writing "CID" goes straight to CodigoTipoPessoa, so both names
        /// hold one value.
        /// </summary>
        [JsonProperty("CID")]
        public virtual int CodigoTipoPessoaPesquisa
        {
            get { return CodigoTipoPessoa; }
            set { CodigoTipoPessoa = value; }
        }

        public virtual double CodigoVendedorRelacionado { get; set; }

        public virtual string CodVendRelacionado { get; set; }

        public virtual string NomeVendedorRelacionado { get; set; }

        public virtual bool PossuiAtendimentoNaoLido { get; set; }

        public virtual bool PossuiAcompanhamento { get; set; }

        public virtual bool PossuiCreditos { get; set; }

        public virtual string ComplementoEndereco { get; set; }

        public virtual string Contato { get; set; }

        public virtual bool Contribuinte { get; set; }

        public virtual string ContribuinteImpressaoOrcamento { get; set; }

        public virtual string CpfCnpj { get; set; }

        /// <summary>
        /// JSON alias "cgc" for CpfCnpj; it keeps no value of its own.
        /// </summary>
        [JsonProperty("cgc")]
        public virtual string CpfCnpjPesquisa
        {
            get { return CpfCnpj; }
            set { CpfCnpj = value; }
        }

        public virtual DateTime? DataNascimento { get; set; }

        public virtual string Email { get; set; }

        /// <summary>
        /// Recomputed from the current CpfCnpj on every read through the static
        /// ObrigatorioInformarEmail.
        /// </summary>
        public virtual bool EmailObrigatorio => ObrigatorioInformarEmail(CpfCnpj);

        public virtual string Endereco { get; set; }

        public virtual GalraRo.Entidades.Comum.Estado Estado { get; set; }

        public virtual IList<GalraRo.Entidades.Comum.Comunicacao> Comunicacoes { get; set; }

        /// <summary>
        /// An explicitly set value wins. Otherwise the first Comunicacao of type Telefone is copied
        /// into _telefone, so later changes to Comunicacoes are not seen. If none is found, the
        /// field stays null and the next read scans again.
        /// </summary>
        public virtual string Telefone
        {
            get
            {
                if (_telefone != null)
                    return _telefone;

                if (Comunicacoes != null)
                {
                    foreach (Entidades.Comum.Comunicacao comunicacao in Comunicacoes)
                    {
                        if (comunicacao.Tipo.Equals(TipoComunicacao.Telefone))
                        {
                            _telefone = comunicacao.Valor;
                            break;
                        }
                    }
                }

                return _telefone;
            }
            set
            {
                _telefone = value;
            }
        }

        /// <summary>
        /// Nonempty cached value is returned as is. Otherwise the cache is reset to empty and, only
        /// for Codigo above 0 and different from 7, loaded from the Aditivo of this customer. A
        /// customer with Codigo 0 gets an empty value without a query.
        /// </summary>
        public virtual string InscricaoEstadual
        {
            get
            {
                if (!String.IsNullOrEmpty(_inscricaoEstadual))
                {
                    return _inscricaoEstadual;
                }

                _inscricaoEstadual = String.Empty;

                if (Codigo > 0 && Codigo != 7)
                {
                    // Only CodigoTipoPessoa 45 selects the PessoaFisica additional-data code;
                    // every other value, not just 46, selects the PessoaJuridica code.
                    int oidDadoAdicionalInscricaoEstadual = CodigoTipoPessoa == 45 ?
                                                    CodigosDadoAdicional.InscricaoEstadualPessoaFisica.ToInt32() :
                                                    CodigosDadoAdicional.InscricaoEstadualPessoaJuridica.ToInt32();

                    Aditivo aditivo = Comum.Aditivo.Repository.ObterAditivo(Codigo, oidDadoAdicionalInscricaoEstadual);
                    // A missing Aditivo and a null ValorTexto both end as an empty string, which
                    // the next read treats as not loaded.
                    _inscricaoEstadual = aditivo?.ValorTexto ?? string.Empty;
                }

                return _inscricaoEstadual;
            }
            set { _inscricaoEstadual = value; }
        }

        /// <summary>
        /// Same lazy pattern as InscricaoEstadual, but with a single additional-data code for both
        /// person types.
        /// </summary>
        public virtual string InscricaoSuframa
        {
            get
            {
                if (!String.IsNullOrEmpty(_inscricaoSuframa))
                {
                    return _inscricaoSuframa;
                }

                _inscricaoSuframa = String.Empty;

                if (Codigo > 0 && Codigo != 7)
                {
                    Aditivo aditivo = Comum.Aditivo.Repository.ObterAditivo(Codigo, CodigosDadoAdicional.InscricaoSuframa.ToInt32());
                    _inscricaoSuframa = aditivo?.ValorTexto ?? string.Empty;
                }

                return _inscricaoSuframa;
            }
            set { _inscricaoSuframa = value; }
        }

        /// <summary>
        /// JSON alias that passes through InscricaoEstadual, so reading it can trigger the
        /// repository lookup.
        /// </summary>
        [JsonProperty("inscricao_estadual")]
        public virtual string InscricaoEstadualPesquisa
        {
            get { return InscricaoEstadual; }
            set { InscricaoEstadual = value; }
        }

        /// <summary>
        /// Loaded once with the Codigo and TipoPessoa at the time of the first read; changing
        /// Codigo later does not reload. A null result from the repository is retried on the next
        /// read.
        /// </summary>
        public virtual IList<FichaCrediario> ItensFichaCrediario => _itensFichaCrediario ?? (_itensFichaCrediario = Repository.ListarItensFichaCrediario(Codigo, TipoPessoa));

        public virtual string Logradouro { get; set; }

        public virtual string Nome { get; set; }

        /// <summary>
        /// Getter yields null without a Cidade; the setter creates an empty Cidade first so the
        /// name has somewhere to go.
        /// </summary>
        public virtual string NomeCidade
        {
            get { return Cidade?.Nome; }
            set { (Cidade ?? (Cidade = new GalraRo.Entidades.Comum.Cidade())).Nome = value; }
        }

        public virtual string NumeroEndereco { get; set; }

        private int _oid;
        /// <summary>
        /// Setting Oid also sets Codigo, but setting Codigo does not change Oid.
        /// </summary>
        public virtual int Oid
        {
            get { return _oid; }
            set
            {
                _oid = value;
                Codigo = value;
            }
        }

        /// <summary>
        /// False whenever BLOQ_END_COB_ORCAMENTO is "S". Otherwise individuals may edit, and
        /// companies only when ORCAMENTO_ALTERACAO_ENDERECO_CLIENTE is not "S"; with block "N" and
        /// alteration "S", a Juridica customer gets false and a Fisica one true.
        /// </summary>
        public virtual bool PermitirEditarEndereco => !Parametro.Igual("BLOQ_END_COB_ORCAMENTO", "S") && (TipoPessoa == TipoPessoa.Fisica || !Parametro.Igual("ORCAMENTO_ALTERACAO_ENDERECO_CLIENTE", "S"));

        public virtual string RazaoSocial { get; set; }

        [JsonProperty("razsoc")]
        public virtual string RazaoSocialPesquisa
        {
            get { return RazaoSocial; }
            set { RazaoSocial = value; }
        }

        public virtual string Referencia { get; set; }

        public virtual bool Representante { get; set; }

        public virtual GalraRo.Entidades.Cliente.Segmento Segmento { get; set; }
        public virtual bool ClienteMais { get; set; }
        public virtual string NomeDadoAdicionalClienteMais { get; set; }

        /// <summary>
        /// The same parameter also drives VendedorRelacionadoObrigatorio and part of
        /// TelefoneObrigatorio.
        /// </summary>
        public virtual bool SegmentoObrigatorio => Parametro.Igual("ENDERECO_TELEFONE_SEGMENTO_OBRIGATORIOS_CADASTRO_DE_CLIENTE", "S");

        /// <summary>
        /// Same pattern as NomeCidade: the setter creates an empty Estado when none exists.
        /// </summary>
        public virtual string SiglaUf
        {
            get { return Estado?.Sigla; }
            set { (Estado ?? (Estado = new GalraRo.Entidades.Comum.Estado())).Sigla = value; }
        }

        [JsonProperty("sigla")]
        public virtual string SiglaUfPesquisa
        {
            get { return SiglaUf; }
            set { SiglaUf = value; }
        }

        /// <summary>
        /// True for "1", "3" or "4", or when the address/phone/segment parameter is "S". With "2"
        /// and the other parameter "N", this is false while CelularObrigatorio is true.
        /// </summary>
        public virtual bool TelefoneObrigatorio
        {
            get
            {
                string parametro = Parametro.Obter("PADRAO_INCLUSAO_DE_TELEFONE_DE_CLIENTE");

                return parametro == "1" ||
                    parametro == "3" ||
                    parametro == "4" ||
                    Parametro.Igual("ENDERECO_TELEFONE_SEGMENTO_OBRIGATORIOS_CADASTRO_DE_CLIENTE", "S");
            }
        }

        /// <summary>
        /// Only 46 maps to Juridica; 0, 45 and any other value map to Fisica.
        /// </summary>
        public virtual TipoPessoa TipoPessoa => CodigoTipoPessoa == 46 ? TipoPessoa.Juridica : TipoPessoa.Fisica;

        public virtual IList<Entidades.Vendedor.Vendedor> VendedoresRelacionados { get; set; }

        public virtual string VendedorRelacionado { get; set; }

        public virtual bool VendedorRelacionadoObrigatorio => Parametro.Igual("ENDERECO_TELEFONE_SEGMENTO_OBRIGATORIOS_CADASTRO_DE_CLIENTE", "S");
        
        public virtual int CodigoClassificacao { get; set; }

        public virtual string NomeProfissao { get; set; }

        public virtual string TipoNumeroRegistroProfissional { get; set; }

        public virtual string NumeroNitPisPasep { get; set; }

        /// <summary>
        /// Queried again on every read by OidItem equal to Codigo; nothing is cached.
        /// </summary>
        public virtual IList<Aditivo> Aditivos => Comum.Aditivo.Repository.List<Comum.Aditivo>("OidItem", Codigo);
        
        #endregion

        #region Métodos Publicos

        /// <summary>
        /// Recreates the list if it was set to null; duplicates are not checked.
        /// </summary>
        public virtual void AdicionarEndereco(EnderecoCliente endereco)
        {
            Enderecos = Enderecos ?? new List<EnderecoCliente>();
            Enderecos.Add(endereco);
        }

        /// <summary>
        /// Null or empty input returns without change, and existing addresses are not removed. Each
        /// contract address is matched by code, or under "REST" by content, otherwise a new
        /// EnderecoCliente is added. The contract fields are then written onto it.
        /// </summary>
        public virtual Cliente AtualizarEnderecos(IList<EnderecoContract> enderecos)
        {
            if (enderecos == null || !enderecos.Any())
                return this;

            foreach (EnderecoContract enderecoContract in enderecos)
            {
                EnderecoCliente endereco = null;

                // A contract Codigo of 0 marks an address with no stored code, so no lookup by
                // code is made.
                if (enderecoContract.Codigo != 0)
                    endereco = Enderecos.FirstOrDefault(e => e.Codigo == enderecoContract.Codigo);

                if (FenixConfig.Sistema.Equals("REST") && endereco == null)
                {
                    // The comparison address gets a Cidade built from the contract's city code and
                    // name before ValidarEnderecosIguais compares it with the stored addresses.
                    Entidades.Comum.Endereco enderecoComparar = enderecoContract.Transform<Entidades.Comum.Endereco>();

                    enderecoComparar.Cidade = new Entidades.Comum.Cidade()
                    {
                        Nome = enderecoContract.NomeCidade,
                        Codigo = enderecoContract.CodigoCidade,
                        Oid = enderecoContract.CodigoCidade
                    };

                    endereco = Enderecos?.Where(e => e.ValidarEnderecosIguais(enderecoComparar)).FirstOrDefault();
                }

                if (endereco == null)
                {
                    // New address created linked to this customer and appended to the list.
                    endereco = new EnderecoCliente(this);

                    if (Enderecos == null)
                        Enderecos = new List<EnderecoCliente>();

                    Enderecos.Add(endereco);
                }
                else
                {
                    // In "REST" mode the matched address's classifications are added to the
                    // contract's list, so SetClassificacoes receives the union. Outside "REST" the
                    // contract list replaces them. The contract's own list is changed here.
                    if (FenixConfig.Sistema.Equals("REST"))
                    {
                        if (endereco.Classificacoes == null)
                            endereco.Classificacoes = new List<TipoClassificacaoEndereco>();

                        foreach (TipoClassificacaoEndereco tipoClassificacaoEndereco in endereco.Classificacoes)
                        {
                            if(!enderecoContract.Classificacoes.Contains(tipoClassificacaoEndereco))
                                enderecoContract.Classificacoes.Add(tipoClassificacaoEndereco);
                        }
                    }
                }

                // Every field is overwritten from the contract, including with null or empty
                // values.
                endereco.SetClassificacoes(enderecoContract.Classificacoes)
                        .SetCep(enderecoContract.Cep)
                        .SetLogradouro(enderecoContract.Logradouro)
                        .SetNumero(enderecoContract.Numero)
                        .SetComplemento(enderecoContract.Complemento)
                        .SetBairro(enderecoContract.Bairro)
                        .SetCidade(enderecoContract.CodigoCidade)
                        .SetEstado(enderecoContract.CodigoEstado)
                        .SetReferencia(enderecoContract.Referencia);

                // Set on every processed address, new or matched, whatever the value of
                // FenixConfig.Sistema.
                endereco.EnderecoImportadoPeloRest = true;
            }

            return this;
        }

        /// <summary>
        /// Clear keeps the same list instance instead of assigning a new one.
        /// </summary>
        public virtual void LimparEnderecos()
        {
            if (Enderecos != null)
                Enderecos.Clear();
        }

        public virtual IList<string> ListarEmails()
        {
            // A Codigo of 0 or less gives an empty list without a query.
            if (!(Codigo > 0))
                return new List<string>();

            return Repository.ListarEmails(Codigo);
        }

        /// <summary>
        /// Loads the template items for the person type and returns null when there are none.
        /// Values the customer has stored are then copied onto the matching templates by
        /// CodigoDadoAdicional; templates without a customer value keep their own. Unlike
        /// ItensFichaCrediario, nothing is cached.
        /// </summary>
        public virtual IList<FichaCrediario> ListarFichaCrediario()
        {
            IList<FichaCrediario> itensFichaCrediario = Repository.ListarItensFichaCrediario(TipoPessoa);

            if (itensFichaCrediario == null || !itensFichaCrediario.Any())
                return null;

            IList<GalraRo.Entidades.Cliente.FichaCrediario> itens = Repository.ListarItensFichaCrediario(Codigo, TipoPessoa);

            if (itens == null || !itens.Any())
                return itensFichaCrediario;

            foreach (GalraRo.Entidades.Cliente.FichaCrediario item in itensFichaCrediario)
            {
                // If the customer has several items with the same code, the first one wins.
                GalraRo.Entidades.Cliente.FichaCrediario itemCliente = itens.FirstOrDefault(i => i.CodigoDadoAdicional == item.CodigoDadoAdicional);

                if (itemCliente == null)
                    continue;

                item.Data = itemCliente.Data;
                item.Valor = itemCliente.Valor;
                item.Texto = itemCliente.Texto;
                item.TextoLongo = itemCliente.TextoLongo;
            }

            return itensFichaCrediario;
        }

        /// <summary>
        /// A valid CPF marks "F", otherwise a valid CNPJ marks "J", otherwise false. Parameter "1"
        /// requires e-mail for companies only, "2" for both: a valid CNPJ with "1" gives true, a
        /// valid CPF with "1" gives false.
        /// </summary>
        public static bool ObrigatorioInformarEmail(string numeroCpfCnpj)
        {
            string tipoCliente = CPFValidator.Validate(numeroCpfCnpj) ? "F" : (CNPJValidator.Validate(numeroCpfCnpj) ? "J" : null);

            if (string.IsNullOrEmpty(tipoCliente))
                return false;

            string opcaoParametro = Parametro.Obter("PADRAO_INCLUSAO_DE_EMAIL_DE_CLIENTE");

            return (tipoCliente == "J" && opcaoParametro == "1") || opcaoParametro == "2";
        }

        public virtual void Salvar(ClienteContract clienteContract)
        {
            // The out flag is discarded. SalvarPrivado locks this object again, which works
            // because a thread may reenter a monitor it already holds.
            lock (this)
            {
                bool atualizarClienteMais_RET = false;
                SalvarPrivado(clienteContract, out atualizarClienteMais_RET);
            }
        }

        /// <summary>
        /// Returns the flag to the caller; its only locking is the one inside SalvarPrivado.
        /// </summary>
        public virtual void SalvarCliente(ClienteContract clienteContract, out bool atualizarClienteMais_RET)
        {
            SalvarPrivado(clienteContract, out atualizarClienteMais_RET);
        }

        private void SalvarPrivado(ClienteContract clienteContract, out bool atualizarClienteMais_RET)
        {
            // Locks the entity, then the contract, while the Set calls run and the save happens.
            lock (this)
            {
                lock (clienteContract)
                {
                    // Name and company name are copied unless the system is "REST", Codigo is
                    // above 7 and the e-commerce block parameter is "S". With "REST", Codigo 120
                    // and "S", the stored names stay.
                    if (!(Codigo > 7 && FenixConfig.Sistema.Equals("REST")) || (FenixConfig.Sistema.Equals("REST") && Parametro.Obter("E-COMMERCE_BLOQUEAR_ATUALIZACAO_NOME_E_RAZAOSOCIAL_CLIENTE") != "S"))
                    {
                        SetNome(clienteContract.Nome);
                        SetRazaoSocial(clienteContract.RazaoSocial);
                    }

                    SetCpfCnpj(clienteContract.CpfCnpj);
                    SetDataNascimento(clienteContract.DataNascimento);

                    // Under "REST" a null or empty e-mail is skipped so the stored one stays;
                    // elsewhere it is copied even when null.
                    if (!FenixConfig.Sistema.Equals("REST") || (FenixConfig.Sistema.Equals("REST") && clienteContract.Email != null && clienteContract.Email != String.Empty))
                    {
                        SetEmail(clienteContract.Email);
                    }

                    SetApelido(clienteContract.Apelido);
                    SetCep(clienteContract.Cep);

                    // Same skip rule as e-mail, for the phone number.
                    if (!FenixConfig.Sistema.Equals("REST") || (FenixConfig.Sistema.Equals("REST") && clienteContract.Telefone != null && clienteContract.Telefone != String.Empty))
                        SetTelefone(clienteContract.Telefone);

                    // Same skip rule, for the mobile number.
                    if (!FenixConfig.Sistema.Equals("REST") || (FenixConfig.Sistema.Equals("REST") && clienteContract.Celular != null && clienteContract.Celular != String.Empty))
                        SetCelular(clienteContract.Celular);


                    // Under "REST" a null ClienteMais leaves the stored flag; elsewhere null
                    // becomes false.
                    if (!FenixConfig.Sistema.Equals("REST") || (FenixConfig.Sistema.Equals("REST") && clienteContract.ClienteMais.HasValue))
                        SetClienteMais(clienteContract.ClienteMais.GetValueOrDefault());


                    // Overwrites the main address fields; city and state objects are replaced only
                    // when their codes change.
                    SetEndereco(clienteContract.Endereco,
                                clienteContract.ComplementoEndereco,
                                clienteContract.NumeroEndereco,
                                clienteContract.Bairro,
                                clienteContract.CodigoCidade,
                                clienteContract.NomeCidade,
                                clienteContract.CodigoEstado,
                                clienteContract.SiglaUf,
                                clienteContract.Referencia,
                                clienteContract.CodigoEndereco);

                    // A null contract value is ignored, keeping the current or lazily loaded
                    // registration.
                    SetInscricaoEstadual(clienteContract.InscricaoEstadual);
                    // A null contract value makes SetContribuinte read the flag from additional
                    // data when Codigo is above 7.
                    SetContribuinte(clienteContract.Contribuinte);
                    SetInscricaoSuframa(clienteContract.InscricaoSuframa);
                    SetSegmento(clienteContract.CodigoSegmento);
                    SetVendedorRelacionado(clienteContract.VendedorRelacionado);
                    SetContato(clienteContract.Contato);
                    SetClassificacoes(clienteContract.Classificacoes);
                    // Runs after the single-address fields, just before persistence.
                    AtualizarEnderecos(clienteContract.Enderecos);

                    // Calls the overload with the out parameter, which hands off to Rules.Salvar.
                    Salvar(clienteContract, out atualizarClienteMais_RET);
                }
            }
        }

        public virtual Cliente Salvar(ClienteContract clienteContract, out bool atualizarClienteMais_RET)
        {
            // Returns this so the caller can chain further calls.
            Rules.Salvar(this, clienteContract, out atualizarClienteMais_RET);
            return this;
        }

        /// <summary>
        /// Set methods assign the value and return this so calls can be chained.
        /// </summary>
        public virtual Cliente SetApelido(string apelido)
        {
            Apelido = apelido;
            return this;
        }

        public virtual Cliente SetCelular(string celular)
        {
            Celular = celular;
            return this;
        }

        public virtual Cliente SetClienteMais(bool clienteMais)
        {
            ClienteMais = clienteMais;
            return this;
        }

        public virtual Cliente SetCep(string cep)
        {
            Cep = cep;
            return this;
        }

        /// <summary>
        /// The Cidade is replaced only when the code differs, so with city 10 named "A", calling
        /// with (10, "B") keeps "A".
        /// </summary>
        public virtual Cliente SetCidade(int codigoCidade, string nomeCidade)
        {
            if (Cidade == null || Cidade.Codigo != codigoCidade)
                Cidade = new GalraRo.Entidades.Comum.Cidade(codigoCidade) { Nome = nomeCidade };

            return this;
        }

        public virtual Cliente SetClassificacoes(IList<int> classificacoes)
        {
            Classificacoes = classificacoes;
            return this;
        }

        public virtual Cliente SetContato(string contato)
        {
            Contato = contato;
            return this;
        }

        public virtual Cliente SetContribuinte(bool? contribuinte)
        {
            // The lookup runs only for a null argument and Codigo above 7. Trimmed, upper-cased
            // ValorTexto "S" gives true; a missing Aditivo compares null with "S" and gives false.
            if (!contribuinte.HasValue && Codigo > 7)
            {
                // Fixed additional-data code read for this flag.
                int oidSpedZeroTMRICMSSTContribuinte = 17648;
                Aditivo aditivo = Comum.Aditivo.Repository.ObterAditivo(Codigo, oidSpedZeroTMRICMSSTContribuinte);
                Contribuinte = aditivo?.ValorTexto.Trim().ToUpper() == "S";
            }
            else
            {
                // This line is reached with a null value when Codigo is 7 or less, and a missing
                // value then counts as not a contributor.
                Contribuinte = contribuinte.GetValueOrDefault();
            }

            return this;
        }

        public virtual Cliente SetCpfCnpj(string cpfCnpj)
        {
            CpfCnpj = cpfCnpj;
            return this;
        }

        public virtual Cliente SetDataNascimento(DateTime? dataNascimento)
        {
            DataNascimento = dataNascimento;
            return this;
        }

        public virtual Cliente SetEmail(string email)
        {
            Email = email;
            return this;
        }

        /// <summary>
        /// Plain fields are assigned directly, then city and state go through their own setters
        /// with the replace-on-code-change rule.
        /// </summary>
        public virtual Cliente SetEndereco(string endereco, string complementoEndereco, string numeroEndereco, string bairro, int codigoCidade, string nomeCidade, int codigoEstado, string siglaUf, string referencia, int codigoEndereco)
        {
            Endereco = endereco;
            ComplementoEndereco = complementoEndereco;
            NumeroEndereco = numeroEndereco;
            Bairro = bairro;
            Referencia = referencia;
            CodigoEndereco = codigoEndereco;

            SetCidade(codigoCidade, nomeCidade);
            SetEstado(codigoEstado, siglaUf);

            return this;
        }

        /// <summary>
        /// Same rule as SetCidade: the sigla is taken only when the state code changes.
        /// </summary>
        public virtual Cliente SetEstado(int codigoEstado, string siglaUf)
        {
            if (Estado == null || Estado.Codigo != codigoEstado)
                Estado = new GalraRo.Entidades.Comum.Estado(codigoEstado) { Sigla = siglaUf };

            return this;
        }

        /// <summary>
        /// Only null is ignored. An empty string is stored, but the getter then treats it as not
        /// loaded and queries the Aditivo.
        /// </summary>
        public virtual Cliente SetInscricaoEstadual(string inscricaoEstadual)
        {
            if (inscricaoEstadual != null)
                InscricaoEstadual = inscricaoEstadual;

            return this;
        }

        /// <summary>
        /// Null is assigned as is; the getter then reloads the value from the Aditivo.
        /// </summary>
        public virtual Cliente SetInscricaoSuframa(string inscricaoSuframa)
        {
            InscricaoSuframa = inscricaoSuframa;
            return this;
        }

        public virtual Cliente SetNome(string nome)
        {
            Nome = nome;
            return this;
        }

        public virtual Cliente SetRazaoSocial(string razaoSocial)
        {
            RazaoSocial = razaoSocial;
            return this;
        }

        public virtual Cliente SetRepresentante(bool representante)
        {
            Representante = representante;
            return this;
        }

        /// <summary>
        /// The code is a double; the Segmento is replaced only when it differs from the current
        /// one.
        /// </summary>
        public virtual Cliente SetSegmento(double codigoSegmento)
        {
            if (this.Segmento == null || this.Segmento.Codigo != codigoSegmento)
                this.Segmento = new GalraRo.Entidades.Cliente.Segmento(codigoSegmento);

            return this;
        }

        public virtual Cliente SetTelefone(string telefone)
        {
            // Underscores are removed, so "(11) 9999-____" becomes "(11) 9999-". Null or empty
            // becomes an empty string, which is not null, so the getter no longer falls back to
            // Comunicacoes.
            Telefone = !string.IsNullOrEmpty(telefone) ? telefone.Replace("_", string.Empty) : string.Empty;
            return this;
        }

        public virtual Cliente SetVendedorRelacionado(string vendedorRelacionado)
        {
            VendedorRelacionado = vendedorRelacionado;
            return this;
        }

        /// <summary>
        /// Fields are assigned directly, without the "REST" skip rules or the Set helpers, then
        /// addresses are merged and Rules.SalvarIndicador persists.
        /// </summary>
        public virtual void SalvarIndicador(ClienteContract indicadorContract)
        {
            CpfCnpj = indicadorContract.CpfCnpj;
            Nome = indicadorContract.Nome;
            RazaoSocial = indicadorContract.RazaoSocial;
            Email = indicadorContract.Email;
            DataNascimento = indicadorContract.DataNascimento;
            // Assigned raw, without the underscore removal of SetTelefone; null here lets the
            // getter fall back to Comunicacoes.
            Telefone = indicadorContract.Telefone;
            Celular = indicadorContract.Celular;
            CodigoClassificacao = indicadorContract.CodigoClassificacao;
            NomeProfissao = indicadorContract.NomeProfissao;
            TipoNumeroRegistroProfissional = indicadorContract.TipoNumeroRegistroProfissional;
            NumeroNitPisPasep = indicadorContract.NumeroNitPisPasep;
            VendedorRelacionado = indicadorContract.VendedorRelacionado;
            AtualizarEnderecos(indicadorContract.Enderecos);
            Rules.SalvarIndicador(this);
        }

        public virtual void SalvarDadosAdicionaisIndicador(ClienteContract indicadorContract)
        {
            // For each contract entry the Aditivo is looked up by customer code and
            // additional-data code and created when missing.
            foreach (DadoAdicionalContract dadoAdicionalContract in indicadorContract.DadosAdicionais)
            {
                Aditivo aditivo = Comum.Aditivo.Repository.ObterAditivo(this.Codigo, dadoAdicionalContract.Codigo);

                if (aditivo == null)
                {
                    Comum.DadoAdicional dadoAdicional = Comum.DadoAdicional.Repository.Get(dadoAdicionalContract.Codigo);
                    Comum.Item item = Comum.Item.Repository.Get(this.Codigo);

                    // An entry whose DadoAdicional or Item cannot be loaded is skipped and not
                    // saved.
                    if (dadoAdicional == null || item == null)
                    {
                        continue;
                    }

                    aditivo = new Comum.Aditivo(dadoAdicional, item);
                }
                else
                {
                    // An existing Aditivo is cleared first, so only the field that matches the
                    // type ends up holding a value.
                    aditivo.ValorTexto = string.Empty;
                    aditivo.ValorNumerico = null;
                    aditivo.ValorDataHora = null;
                    aditivo.ValorTextoLongo = string.Empty;
                }

                // The type is chosen by comparing NomeInterno with the enum names, ignoring case.
                if (dadoAdicionalContract.Tipo.NomeInterno.ToLower().Equals(TipoDadoAdicional.Caracter.ToString().ToLower()))
                {
                    if (!string.IsNullOrEmpty(dadoAdicionalContract.Valor))
                        aditivo.ValorTexto = dadoAdicionalContract.Valor;
                }
                else if (dadoAdicionalContract.Tipo.NomeInterno.ToLower().Equals(TipoDadoAdicional.Numerico.ToString().ToLower()))
                {
                    // An empty numeric value is stored as 0, while empty values of the other types
                    // leave the cleared field.
                    aditivo.ValorNumerico = string.IsNullOrEmpty(dadoAdicionalContract.Valor) ? 0 : dadoAdicionalContract.Valor.ToDouble();
                }
                else if (dadoAdicionalContract.Tipo.NomeInterno.ToLower().Equals(TipoDadoAdicional.DataHora.ToString().ToLower()))
                {
                    if (!string.IsNullOrEmpty(dadoAdicionalContract.Valor))
                        aditivo.ValorDataHora = dadoAdicionalContract.Valor.ToDateTime();
                }
                else if (dadoAdicionalContract.Tipo.NomeInterno.ToLower().Equals(TipoDadoAdicional.TextoLongo.ToString().ToLower()))
                {
                    if (!string.IsNullOrEmpty(dadoAdicionalContract.Valor))
                        aditivo.ValorTextoLongo = dadoAdicionalContract.Valor;
                }
                else
                {
                    // Any unrecognised type is stored as text.
                    if (!string.IsNullOrEmpty(dadoAdicionalContract.Valor))
                        aditivo.ValorTexto = dadoAdicionalContract.Valor;
                }

                // Each entry is saved on its own as the loop goes.
                Comum.Aditivo.Repository.SaveOrUpdate(aditivo);
            }
        }

        public virtual void SalvarAcompanhamentoIndicador()
        {
            // Complete means nonempty CpfCnpj, Nome, Telefone, Email,
            // TipoNumeroRegistroProfissional and NomeProfissao, a nonzero CodigoClassificacao, at
            // least one address and a birth date. Celular and NumeroNitPisPasep are not checked.
            // Telefone may come from the Comunicacoes fallback.
            if (!(string.IsNullOrEmpty(this.CpfCnpj) || string.IsNullOrEmpty(this.Nome) || string.IsNullOrEmpty(this.Telefone) ||
                string.IsNullOrEmpty(this.Email) || this.CodigoClassificacao == 0 || !(this.Enderecos?.Count > 0) ||
                string.IsNullOrEmpty(this.TipoNumeroRegistroProfissional) || !this.DataNascimento.HasValue || string.IsNullOrEmpty(this.NomeProfissao)))
            {
                Comum.Acompanhamento acompanhamento = Comum.Acompanhamento.Repository.ObterAcompanhamento(
                    TipoAcompanhamento.Liberado, this.Codigo, "CADASTRO COMPLETO");

                // Checking first keeps at most one "CADASTRO COMPLETO" record per customer.
                if (acompanhamento == null)
                {
                    Comum.Acompanhamento.Repository.Gravar(TipoAcompanhamento.Liberado, this.Codigo,
                        "CADASTRO COMPLETO");
                }
            }
            else
            {
                // When the data is incomplete, an existing completion record is removed.
                Comum.Acompanhamento acompanhamento = Comum.Acompanhamento.Repository.ObterAcompanhamento(
                    TipoAcompanhamento.Liberado, this.Codigo, "CADASTRO COMPLETO");

                if (acompanhamento != null)
                {
                    Comum.Acompanhamento.Repository.Delete(acompanhamento);
                }
            }
        }

        #endregion
    }
}
