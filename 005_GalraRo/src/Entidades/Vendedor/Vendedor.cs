/*
 * Models a seller: commission settings and accumulators, branch, manager, contact data, and a
 * password with a change history. Several properties load lazily and cache their value. Filial
 * loads from CodigoFilial and GerenciaOutrosVendedores from the repository. Phone and email values
 * come from the first matching entry in Comunicacoes. AlterarSenha changes the password by
 * validating it, recording a history entry and saving. VerificarValidadeSenha throws when the
 * configured number of days since the last recorded change has passed.
 */
using System.Collections.Generic;
using System;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Security.Cryptography;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Repositorios.Empresa;
using GalraRo.Repositorios.Vendedor;
using GalraRo.Regras.Vendedor;
using GalraRo.Spring.Data;
using GalraRo.Vendedor.Excecoes;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Vendedor
{
    public class Vendedor : DomainBase<Vendedor, IVendedorRepository, IVendedorRules>
    {

        /// <summary>
        /// These are caches for the lazy getters below; null (or no value) means not yet loaded.
        /// </summary>
        private FilialOrcamento _filial;
        private bool? _gerenciaOutrosVendedores;
        private string _telefone;
        private string _telefoneCelular;
        private string _emailComunicacao;
        private string _emailNfe;

        public virtual IList<Cliente.Cliente> ClientesRelacionados { get; set; }
        public virtual string Codigo { get; set; }
        public virtual string CodigoFilial { get; set; }
        /// <summary>
        /// Serialized to JSON under the name OidFuncionarioAssociado rather than CodigoPessoa.
        /// </summary>
        [JsonProperty("OidFuncionarioAssociado")]
        public virtual int CodigoPessoa { get; set; }//campo a.OIDFUNCI do vendedor
        /// <summary>
        /// Serialized as codigovendedor; the repository lookups below use Codigo, which is a
        /// separate property.
        /// </summary>
        [JsonProperty("codigovendedor")]
        public virtual string CodigoVendedor { get; set; }
        public virtual int? OidAreaVenda { get; set; }
        public virtual string TipoComissao { get; set; }
        public virtual string Codger { get; set; }
        public virtual decimal PercentualComissaoIndividual { get; set; }
        public virtual decimal PercentualComissaoIndireta { get; set; }
        /// <summary>
        /// There is one commission accumulator and one sales accumulator for each suffix from 01 to
        /// 12.
        /// </summary>
        public virtual decimal AcumuladorComissaoMes01 { get; set; }
        public virtual decimal AcumuladorComissaoMes02 { get; set; }
        public virtual decimal AcumuladorComissaoMes03 { get; set; }
        public virtual decimal AcumuladorComissaoMes04 { get; set; }
        public virtual decimal AcumuladorComissaoMes05 { get; set; }
        public virtual decimal AcumuladorComissaoMes06 { get; set; }
        public virtual decimal AcumuladorComissaoMes07 { get; set; }
        public virtual decimal AcumuladorComissaoMes08 { get; set; }
        public virtual decimal AcumuladorComissaoMes09 { get; set; }
        public virtual decimal AcumuladorComissaoMes10 { get; set; }
        public virtual decimal AcumuladorComissaoMes11 { get; set; }
        public virtual decimal AcumuladorComissaoMes12 { get; set; }
        public virtual decimal AcumuladorVendaMes01 { get; set; }
        public virtual decimal AcumuladorVendaMes02 { get; set; }
        public virtual decimal AcumuladorVendaMes03 { get; set; }
        public virtual decimal AcumuladorVendaMes04 { get; set; }
        public virtual decimal AcumuladorVendaMes05 { get; set; }
        public virtual decimal AcumuladorVendaMes06 { get; set; }
        public virtual decimal AcumuladorVendaMes07 { get; set; }
        public virtual decimal AcumuladorVendaMes08 { get; set; }
        public virtual decimal AcumuladorVendaMes09 { get; set; }
        public virtual decimal AcumuladorVendaMes10 { get; set; }
        public virtual decimal AcumuladorVendaMes11 { get; set; }
        public virtual decimal AcumuladorVendaMes12 { get; set; }
        public virtual decimal PercentualComissaoFaturamento { get; set; }
        public virtual decimal PercentualComissaoRecebimento { get; set; }
        public virtual string Matricula { get; set; }
        public virtual string Relaciona { get; set; }
        public virtual double? TipoVendedor { get; set; }
        public virtual int? UltimoNumeroPedido { get; set; }
        public virtual DateTime? DataUltimaAutorizacao { get; set; }
        public virtual string FilialAutorizada { get; set; }
        public virtual double? PercentualComissaoTroca { get; set; }
        public virtual string Grupo { get; set; }
        public virtual decimal? ComissaoAVista { get; set; }
        public virtual decimal? ComissaoaPrazo { get; set; }
        public virtual string BloqueiaEdicaoValorServico { get; set; }
        public virtual double? AlteraDeposito { get; set; }
        public virtual double? AlteraOrcamentoOutroVendedor { get; set; }
        public virtual int? Cobrador { get; set; }
        public virtual double? IgnoraVendedorRelacionado { get; set; }
        public virtual bool? Inativo { get; set; }
        public virtual double? PercentualComissaoRateada { get; set; }
        public virtual double PercentualComissaoRateadaMetaAtingida { get; set; }
        public virtual double PercentualComissaoRateadaMetaNaoAtingida { get; set; }


        public virtual IList<Comunicacao> Comunicacoes { get; set; }

        public virtual FilialOrcamento Filial
        {
            // Loaded from CodigoFilial on first read and then cached. Changing CodigoFilial
            // afterwards does not reload it, and a null result is looked up again on the next
            // read.
            get { return _filial ?? (_filial = FilialOrcamento.Repository.ObterFilial(CodigoFilial)); }
        }
        public virtual string FilialUltimoPedido { get; set; }
        public virtual bool GerenciaOutrosVendedores
        {
            get
            {
                // A cached answer, whether loaded earlier or assigned through the setter, takes
                // precedence over a repository query.
                if (_gerenciaOutrosVendedores.HasValue)
                    return _gerenciaOutrosVendedores.Value;

                // The repository is queried by Codigo only when nothing is cached yet.
                _gerenciaOutrosVendedores = Repository.Gerente(Codigo);
                return _gerenciaOutrosVendedores.Value;
            }
            set { _gerenciaOutrosVendedores = value; }
        }
        public virtual Vendedor Gerente { get; set; }
        public virtual IList<HistoricoSenhaVendedor> HistoricoSenha { get; set; }

        [JsonProperty("nome")]
        public virtual string Nome { get; set; }
        public virtual int Oid { get; set; }
        public virtual int? OidUsuarioAssociado { get; set; }
        public virtual Pessoa Pessoa { get; set; }

        public virtual string Telefone
        {
            get
            {
                // Only a null cache triggers the scan, so a value assigned through the setter,
                // even an empty one, is never replaced. When no entry matches, the cache stays
                // null and the list is scanned again on every read.
                if (_telefone == null)
                {
                    if (Comunicacoes != null)
                    {
                        foreach (Comunicacao comunicacao in Comunicacoes)
                        {
                            // The first Comunicacao of type Telefone wins; any later ones are
                            // ignored.
                            if (comunicacao.Tipo.Equals(TipoComunicacao.Telefone))
                            {
                                _telefone = comunicacao.Valor;
                                break;
                            }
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

        public virtual string TelefoneCelular
        {
            get
            {
                // Uses the same lazy scan as Telefone, for type TelefoneCelular.
                if (_telefoneCelular == null)
                {
                    if (Comunicacoes != null)
                    {
                        foreach (Comunicacao comunicacao in Comunicacoes)
                        {
                            if (comunicacao.Tipo.Equals(TipoComunicacao.TelefoneCelular))
                            {
                                _telefoneCelular = comunicacao.Valor;
                                break;
                            }
                        }
                    }
                }
                return _telefoneCelular;
            }
            set
            {
                _telefoneCelular = value;
            }
        }

        public virtual string EmailComunicacao
        {
            get
            {
                // Uses the same lazy scan as Telefone, for type EmailComunicacao.
                if (_emailComunicacao == null)
                {
                    if (Comunicacoes != null)
                    {
                        foreach (Comunicacao comunicacao in Comunicacoes)
                        {
                            if (comunicacao.Tipo.Equals(TipoComunicacao.EmailComunicacao))
                            {
                                _emailComunicacao = comunicacao.Valor;
                                break;
                            }
                        }
                    }
                }
                return _emailComunicacao;
            }
            set
            {
                _emailComunicacao = value;
            }
        }

        public virtual string EmailNfe
        {
            get
            {
                // Uses the same lazy scan as Telefone, for type EmailComunicacaoNFe.
                if (_emailNfe == null)
                {
                    if (Comunicacoes != null)
                    {
                        foreach (Comunicacao comunicacao in Comunicacoes)
                        {
                            if (comunicacao.Tipo.Equals(TipoComunicacao.EmailComunicacaoNFe))
                            {
                                _emailNfe = comunicacao.Valor;
                                break;
                            }
                        }
                    }
                }
                return _emailNfe;
            }
            set
            {
                _emailNfe = value;
            }
        }

        public virtual bool PossuiPermissaoFuncionalidade { get; set; }
        public virtual string SenhaVendedor { get; set; }
        public virtual int? UltimoPedido { get; set; }

        private void AdicionarHistorico()
        {
            // Builds the entry from the current SenhaVendedor, so this must run after the new
            // password has been assigned.
            var historico = new HistoricoSenhaVendedor(this);

            historico.DataTroca = DateTime.Now;
            // The history keeps MUCryptor.Crypt output with argument 11, not the plain text held
            // in SenhaVendedor.
            historico.SenhaVendedor = MUCryptor.Crypt(SenhaVendedor, 11);

            // The list is created on demand, so a seller loaded without a history list can still
            // record a change.
            HistoricoSenha = HistoricoSenha ?? new List<HistoricoSenhaVendedor>();
            HistoricoSenha.Add(historico);
        }

        public virtual void AlterarSenha(string novaSenha)
        {
            // Validation throws before any field changes, so a rejected password leaves the seller
            // and its history as they were.
            ValidarNovaSenha(novaSenha);

            SenhaVendedor = novaSenha;
            AdicionarHistorico();

            // Persists this seller after the history entry has been added.
            Repository.SaveOrUpdate(this);
        }

        public virtual bool GerenteVendedor(string codigoVendedor)
        {
            // Asks the repository whether this seller, identified by Codigo, manages the seller
            // with the given code.
            return Repository.GerenteVendedor(Codigo, codigoVendedor);
        }

        /// <summary>
        /// Looks up a seller by password and never returns null, since a missing match raises
        /// DomainLayerException.
        /// </summary>
        public static Vendedor ObterPorSenha(string senha)
        {
            Vendedor vendedor = Repository.ObterPorSenha(senha);

            if (vendedor == null)
                throw new DomainLayerException("Vendedor não encontrado");

            return vendedor;
        }

        private bool SenhaJaUtilizada(string novaSenha)
        {
            return HistoricoSenhaVendedor.Repository.SenhaJaUtilizada(Codigo, novaSenha);
        }

        /// <summary>
        /// The checks run in this order and stop at the first failure. They reject a password equal
        /// to the current one ignoring surrounding spaces, one already used by some seller, one
        /// found in this seller's history, and one longer than 5 characters after trimming.
        /// Example: with current "123", the new value " 123 " fails the first check, while "123456"
        /// passing the others fails the last.
        /// </summary>
        private void ValidarNovaSenha(string novaSenha)
        {
            // Both values are trimmed, so novaSenha and the current SenhaVendedor must be non-null
            // here.
            if (novaSenha.Trim() == SenhaVendedor.Trim())
                throw new DomainLayerException("Senha deve ser diferente da atual");

            var vendedor = Repository.ObterPorSenha(novaSenha);
            if (vendedor != null)
                throw new DomainLayerException("Senha inválida, informe outra senha");

            if (SenhaJaUtilizada(novaSenha))
                throw new DomainLayerException("Senha informada deve ser diferente das senhas já utilizadas");

            if (novaSenha.Trim().Length > 5)
            {
                throw new DomainLayerException("A senha deve ter no máximo 5 caracteres");
            }
        }

        public virtual void VerificarValidadeSenha()
        {
            int numeroDias = Parametro.Obter("NUMERO_DIAS_TROCA_SENHA_VENDEDOR").ToInt32();

            // A parameter value of zero or below switches the expiry check off entirely.
            if (numeroDias <= 0)
                return;

            // With no recorded change, the password counts as expired, so a seller must change it
            // once before this check passes.
            var historicoSenha = HistoricoSenhaVendedor.Repository.ObterUltimaAlteracao(Codigo);

            if (historicoSenha == null)
                throw new AlterarSenhaVendedorException();

            var dataLimiteLiberacao = DateTime.Now.Subtract(historicoSenha.DataTroca);

            // Only whole days count. With a limit of 30, a change made 29 days and 23 hours ago
            // passes, while one made 30 days and 1 hour ago throws.
            if (dataLimiteLiberacao.Days >= numeroDias)
                throw new AlterarSenhaVendedorException();
        }
    }
}
