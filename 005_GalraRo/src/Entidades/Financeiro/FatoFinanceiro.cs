using System;
using GalraRo.Financeiro;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Spring;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Financeiro
{
    /// <summary>
    /// Classe que modela a entidade de fato financeiro do financeiro.
    /// </summary>
    public class FatoFinanceiro : DomainBaseRepository<FatoFinanceiro, IFatoFinanceiroRepository>
    {
        #region Propriedades

        /// <summary>
        /// Código.
        /// </summary>
        public virtual int Codigo { get; set; }

        /// <summary>
        /// Entidade de ato financeiro.
        /// </summary>
        public virtual AtoFinanceiro AtoFinanceiro { get; set; }

        /// <summary>
        /// Data de Conciliação.
        /// </summary>
        public virtual DateTime? DataConciliado { get; set; }

        /// <summary>
        /// Código da Moeda.
        /// </summary>
        public virtual int OidMoeda { get; set; }

        /// <summary>
        /// Código do Tipo.
        /// </summary>
        public virtual int OidTipo { get; set; }

        /// <summary>
        /// Códgio da Fonte Pagadora.
        /// </summary>
        public virtual int OidFontePagadora { get; set; }

        /// <summary>
        /// Código do Ato Financeiro
        /// </summary>
        public virtual int OidAtoFinanceiro { get; set; }

        /// <summary>
        /// Código do Histórico
        /// </summary>
        public virtual int OidHistorico { get; set; }

        /// <summary>
        /// Código do Tipo de ação financeira.
        /// </summary>
        public virtual int OidTpo { get; set; }

        /// <summary>
        /// Código da Ação Financeira.
        /// </summary>
        public virtual int OidFatoFinanceiro { get; set; }

        /// <summary>
        /// Data de disponibilidade.
        /// </summary>
        public virtual DateTime? Disponibilidade { get; set; }

        /// <summary>
        /// Data.
        /// </summary>
        public virtual DateTime? Data { get; set; }

        /// <summary>
        /// Histórico.
        /// </summary>
        public virtual string Historico { get; set; }

        /// <summary>
        /// Transferência.
        /// </summary>
        public virtual int? Transferencia { get; set; }

        /// <summary>
        /// Valor do fato financeiro.
        /// </summary>
        public virtual decimal? Valor { get; set; }

        /// <summary>
        /// Emissão.
        /// </summary>
        public virtual int? Emissao { get; set; }

        /// <summary>
        /// Sinal.
        /// </summary>
        public virtual int? Sinal { get; set; }

        /// <summary>
        /// Situação do fato financeiro.
        /// </summary>
        public virtual SituacaoFatoFinanceiro? Situacao { get; set; }

        /// <summary>
        /// Mapped column with no logic here.
        /// </summary>
        public virtual int OidFilialAlternativa { get; set; }

        #endregion

        #region Métodos
        /// <summary>
        /// The cached repository is static, so one instance is shared by all fact entities.
        /// </summary>
        private static IFatoFinanceiroRepository _repository = null;
        /// <summary>
        /// Hides the inherited Repository with a lazily resolved one. Without a lock, concurrent
        /// first reads may each resolve one, and the last one stored wins.
        /// </summary>
        public new static IFatoFinanceiroRepository Repository
        {
            get
            {
                if (_repository == null)
                {
                    // Resolved from the Spring object factory on first use.
                    _repository = ObjectFactory.GetObject<IFatoFinanceiroRepository>();
                }
                return _repository;
            }
        }
        #endregion
    }
}
