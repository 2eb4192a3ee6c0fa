/*
 * Holds one card transaction record as plain settable properties, with no logic of its own. The
 * generic base class is given this type and a card-transaction repository interface, which ties
 * the record to that repository. Every property is a virtual auto-property, so a subclass may
 * override any of them.
 */
using System;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Venda
{
    public class TransacaoCartao : DomainBaseRepository<TransacaoCartao, GalraRo.Repositorios.Venda.Orcamento.ITransacaoCartaoRepository>
    {

        #region Propriedades

        public virtual int Item
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so a record without a date leaves it null; the other DateTime? properties
        /// below follow the same rule.
        /// </summary>
        public virtual DateTime? Data
        {
            get;
            set;
        }

        public virtual string NSUSitef
        {
            get;
            set;
        }

        public virtual string NSUAdministradora
        {
            get;
            set;
        }

        public virtual string Autorizacao
        {
            get;
            set;
        }

        /// <summary>
        /// No check here links NumeroParcelas to ValorParcela, and both default to zero when unset.
        /// </summary>
        public virtual int NumeroParcelas
        {
            get;
            set;
        }

        public virtual double ValorParcela
        {
            get;
            set;
        }

        public virtual int OIDAdministradora
        {
            get;
            set;
        }

        /// <summary>
        /// A char holds exactly one character and defaults to '\0' when unset; the same holds for
        /// every other char property here.
        /// </summary>
        public virtual char Estabelecimento
        {
            get;
            set;
        }

        public virtual char Terminal
        {
            get;
            set;
        }

        /// <summary>
        /// Plain int with no range enforced here; Divergente and Adiantamento below are likewise
        /// unchecked ints that default to 0.
        /// </summary>
        public virtual int Ativa
        {
            get;
            set;
        }

        public virtual char FilialTicket
        {
            get;
            set;
        }

        public virtual int OIDItemParcelaVenda
        {
            get;
            set;
        }

        public virtual int OIDItemParcelaVendaConf
        {
            get;
            set;
        }

        /// <summary>
        /// An int, so it carries only whole numbers, and a value such as 2.5 cannot be stored.
        /// </summary>
        public virtual int PercAdm
        {
            get;
            set;
        }

        public virtual char Filial
        {
            get;
            set;
        }

        public virtual int Caixa
        {
            get;
            set;
        }

        public virtual DateTime? EnvioConciliacao
        {
            get;
            set;
        }

        public virtual char Bandeira
        {
            get;
            set;
        }

        public virtual char CodigoAdministradora
        {
            get;
            set;
        }

        public virtual int NumeroOrdem
        {
            get;
            set;
        }

        public virtual DateTime? AtualizadoEm
        {
            get;
            set;
        }

        public virtual DateTime? EnviadoCancelamento
        {
            get;
            set;
        }

        public virtual int Divergente
        {
            get;
            set;
        }

        public virtual DateTime? DataCancelamento
        {
            get;
            set;
        }

        /// <summary>
        /// Being a char, Observacao holds a single character rather than free text.
        /// </summary>
        public virtual char Observacao
        {
            get;
            set;
        }

        public virtual DateTime? EnvioNaoDivergente
        {
            get;
            set;
        }

        public virtual char Operadora
        {
            get;
            set;
        }

        public virtual char NSUConcilia
        {
            get;
            set;
        }

        public virtual int Adiantamento
        {
            get;
            set;
        }


        #endregion

    }
}
