using System;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Venda;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Financeiro
{
    /// <summary>
    /// Entidade de Lançamento de Caixa.
    /// </summary>
    public class LancamentoCaixa : DomainBaseRepository<LancamentoCaixa, ILancamentoCaixaRepository>
    {
        /// <summary>
        /// These columns carry no logic.
        /// </summary>
        public virtual int Codigo { get; set; }

        /// <summary>
        /// Non-nullable, so an unset date defaults to DateTime.MinValue.
        /// </summary>
        public virtual DateTime DataPagamento { get; set; }

        public virtual FilialOrcamento Filial { get; set; }

        /// <summary>
        /// Pedido associado ao lançamento no caixa.
        /// </summary>
        public virtual Pedido Pedido { get; set; }

        public virtual Item TipoDocumento { get; set; }

        /// <summary>
        /// Stored as double, unlike the decimal values in the other financial entities.
        /// </summary>
        public virtual double Valor { get; set; }

        /// <summary>
        /// Venda associada ao lançamento no caixa.
        /// </summary>
        public virtual Venda.Venda Venda { get; set; }
    }
}
