/*
 * Holds one purchase-note authorization record as plain virtual properties with no logic of its
 * own, so any saving or loading is inherited from its DomainBaseRepository base.
 */
using System;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Spring.Data;
using Spring.Transaction.Interceptor;

namespace GalraRo.Entidades.Financeiro
{
    /// <summary>
    /// Classe que modela a AutorizacaoNotaDeCompra
    /// </summary>
    public class AutorizacaoNotaDeCompra : DomainBaseRepository<AutorizacaoNotaDeCompra, IAutorizacaoNotaDeCompraRepository>
    {
        /// <summary>
        /// Oid da tabela.
        /// </summary>
        public virtual int Oid { get; set; }
        /// <summary>
        /// Filial.
        /// </summary>
        public virtual string Filial { get; set; }
        /// <summary>
        /// Empresa.
        /// </summary>
        public virtual string Empresa { get; set; }
        /// <summary>
        /// Código.
        /// </summary>
        public virtual string Codigo { get; set; }
        /// <summary>
        /// Código da série.
        /// </summary>
        public virtual string Serie { get; set; }
        /// <summary>
        /// Integer key kept beside the string codes above; nothing in this class fills or checks
        /// it.
        /// </summary>
        public virtual int Cp_Oid { get; set; }
        /// <summary>
        /// Oid do fornecedor
        /// </summary>
        public virtual string Fornecedor { get; set; }
        public virtual decimal Valornamoeda1 { get; set; }
        public virtual string Tpo { get; set; }
        public virtual DateTime? Emissao { get; set; }
        public virtual DateTime? Chegada { get; set; }
        /// <summary>
        /// Unlike Emissao and Chegada, Vencimento and Mudanca are not nullable, so an unset value
        /// reads as DateTime.MinValue instead of null.
        /// </summary>
        public virtual DateTime Vencimento { get; set; }
        public virtual string OrdemDeCompra { get; set; }
        public virtual DateTime Mudanca { get; set; }
        public virtual string Usuario { get; set; }
        /// <summary>
        /// The class enforces no relation between these required counts and Quant_vistos or
        /// Quant_aprov; it only carries the numbers.
        /// </summary>
        public virtual int Visto_necessarios { get; set; }
        public virtual int Aprovacao_necessarios { get; set; }
        public virtual string ContaContabil { get; set; }
        public virtual int Quant_vistos { get; set; }
        public virtual int Quant_aprov { get; set; }
    }
}
