using System;
using System.Collections.Generic;
using GalraRo.Entidades.Comum;
using GalraRo.Spring.Data;
using GalraRo.Repositorios.Comum;
using Spring.Transaction;
using Spring.Transaction.Interceptor;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Financeiro;

namespace GalraRo.Entidades.Financeiro
{
    /// <summary>
    /// Classe que modela a entidade de ato financeiro do financeiro.
    /// </summary>
    public class AtoFinanceiro : DomainBaseRepository<AtoFinanceiro, IAtoFinanceiroRepository>
    {
        /// <summary>
        /// Código do ato financeiro.
        /// </summary>
        public virtual int Codigo { get; protected set; }
        /// <summary>
        /// Código de estorno.
        /// </summary>
        public virtual int OidEstorno { get; set; }
        /// <summary>
        /// Código do documento de devolução.
        /// </summary>
        public virtual int OidDocDevolucao { get; set; }
        /// <summary>
        /// Tipo do ato financeiro.
        /// </summary>
        public virtual TipoDeAtoFinanceiro Tipo { get; set; }
        /// <summary>
        /// Data.
        /// </summary>
        public virtual DateTime? Data { get; set; }
        /// <summary>
        /// Instância do item.
        /// </summary>
        public virtual Item Item { get; set; }
        /// <summary>
        /// Lista de ações financeiras.
        /// </summary>
        public virtual IList<AcaoFinanceira> AcaoFinanceira { get; set; }

        /// <summary>
        /// Fills defaults, ensures the linked Item exists, then saves and flushes this act.
        /// </summary>
        public virtual void Salvar()
        {
            // Both reference codes are floored at 7, so 0 or negative becomes 7.
            OidEstorno = OidEstorno < 7 ? 7 : OidEstorno;
            OidDocDevolucao = OidDocDevolucao < 7 ? 7 : OidDocDevolucao;
            // A missing or minimum date is replaced by the database server's current date with the
            // time dropped.
            if ((Data == null) || (Data.GetValueOrDefault() == DateTime.MinValue))
                Data = Repository.ObterDataHoraBancoDeDados().Date;

            if (Item == null)
            {
                // Without an Item a new one is created, and its code becomes this act's Codigo. An
                // existing Item is saved instead and Codigo stays unchanged.
                Item = Item.Criar(" ", 149, 7, " ", true);
                Codigo = Item.Codigo;
            }
            else
            {
                // The existing Item is saved first so it is persisted before this act that refers
                // to it.
                Item.SaveOrUpdate();
            }
            base.SaveOrUpdate();
            //Evitar disparo de exception, por fk, caso o chamador não de flush
            Flush();
        }
    }
}
