/*
 * Holds a purchase order's header columns as mapped properties, most of them nullable, plus its
 * list of ItemPedidoCompra and its Filial. The class has only auto-properties and no SaveOrUpdate
 * override, so no field gets a default or a check here. A nullable column that is never set stays
 * null rather than zero or empty.
 */
using GalraRo.Domain.Orcamento.Entities.Compra;
using GalraRo.Entidades.Empresa;
using GalraRo.Repositorios.Compra;
using GalraRo.Spring.Data;
using System;
using System.Collections.Generic;

namespace GalraRo.Entidades.Compra
{
    public class PedidoCompra : DomainBaseRepository<PedidoCompra, IPedidoCompraRepository>
    {
        #region [ Propriedades ]
        /// <summary>
        /// NumeroPedido is a non-nullable Int32, so an unset order reads as 0, unlike the nullable
        /// columns below.
        /// </summary>
        public virtual Int32 NumeroPedido
        {
            get;
            set;
        }

        /// <summary>
        /// OidFornecedor is nullable, while OidPessoaRepresentante further down is a plain Int32
        /// that reads 0 when unset. CodigoRepresentante is a separate string, and nothing here
        /// keeps the representative fields in step.
        /// </summary>
        public virtual Nullable<Int32> OidFornecedor
        {
            get;
            set;
        }

        public virtual String CodigoRepresentante
        {
            get;
            set;
        }

        public virtual Nullable<DateTime> PrevisaoRecebimento
        {
            get;
            set;
        }

        /// <summary>
        /// ValorPedido, ValorEntrada and Desconto are nullable Decimal values. No property here
        /// derives one from another, so any total must be computed by the caller.
        /// </summary>
        public virtual Nullable<Decimal> ValorPedido
        {
            get;
            set;
        }

        public virtual Nullable<Decimal> ValorEntrada
        {
            get;
            set;
        }

        public virtual Nullable<Decimal> Desconto
        {
            get;
            set;
        }

        /// <summary>
        /// QuantidadePagamentos is an Int16, so values above 32767 cannot be stored.
        /// </summary>
        public virtual Nullable<Int16> QuantidadePagamentos
        {
            get;
            set;
        }

        public virtual Nullable<DateTime> PrimeiroPagamento
        {
            get;
            set;
        }

        public virtual Nullable<DateTime> DataPedido
        {
            get;
            set;
        }

        public virtual String Observacao
        {
            get;
            set;
        }

        public virtual Nullable<Int32> NumeroOrdemNota
        {
            get;
            set;
        }

        public virtual String TpO
        {
            get;
            set;
        }

        /// <summary>
        /// CodigoFilial is a string code held alongside the Filial navigation property at the end
        /// of the class. Setting one does not update the other.
        /// </summary>
        public virtual String CodigoFilial
        {
            get;
            set;
        }

        public virtual String Referencia
        {
            get;
            set;
        }

        public virtual Nullable<Int32> MoedaDeCorrecao
        {
            get;
            set;
        }

        public virtual Nullable<DateTime> DataAtualizacao
        {
            get;
            set;
        }

        public virtual Nullable<Int32> OidCondicaoPagamento
        {
            get;
            set;
        }

        public virtual String CodigoComprador
        {
            get;
            set;
        }

        public virtual String NomeTransportadora
        {
            get;
            set;
        }

        public virtual Nullable<Decimal> DespesaInclusa
        {
            get;
            set;
        }

        public virtual Nullable<Decimal> DespesaNaoInclusa
        {
            get;
            set;
        }

        public virtual Nullable<Decimal> Frete
        {
            get;
            set;
        }

        /// <summary>
        /// PercentualDesconto sits beside the ten numbered slots PercentualDesconto1 to
        /// PercentualDesconto10 and beside Desconto. No code here combines them into a single rate.
        /// </summary>
        public virtual Nullable<Decimal> PercentualDesconto
        {
            get;
            set;
        }

        public virtual Nullable<DateTime> PrevisaoFaturamento
        {
            get;
            set;
        }

        /// <summary>
        /// CIF, TipoFrete and PercentualFrete are independent columns. Nothing here ties the
        /// TipoFrete string to Frete or PercentualFrete.
        /// </summary>
        public virtual String CIF
        {
            get;
            set;
        }

        public virtual Nullable<Decimal> PercentualFrete
        {
            get;
            set;
        }

        public virtual String TipoFrete
        {
            get;
            set;
        }

        public virtual Nullable<Decimal> PercentualDesconto1
        {
            get;
            set;
        }

        public virtual Nullable<Decimal> PercentualDesconto2
        {
            get;
            set;
        }

        public virtual Nullable<Decimal> PercentualDesconto3
        {
            get;
            set;
        }

        public virtual Nullable<Decimal> PercentualDesconto4
        {
            get;
            set;
        }

        public virtual Nullable<Decimal> PercentualDesconto5
        {
            get;
            set;
        }

        public virtual Nullable<Decimal> PercentualDesconto6
        {
            get;
            set;
        }

        public virtual Nullable<Decimal> PercentualDesconto7
        {
            get;
            set;
        }

        public virtual Nullable<Decimal> PercentualDesconto8
        {
            get;
            set;
        }

        public virtual Nullable<Decimal> PercentualDesconto9
        {
            get;
            set;
        }

        public virtual Nullable<Decimal> PercentualDesconto10
        {
            get;
            set;
        }

        public virtual Nullable<Decimal> TaxaFinanceira
        {
            get;
            set;
        }

        public virtual Nullable<Decimal> TaxaVendor
        {
            get;
            set;
        }

        public virtual String TelefoneTransportadora
        {
            get;
            set;
        }

        public virtual String NomeContatoTransportadora
        {
            get;
            set;
        }

        public virtual String Deposito
        {
            get;
            set;
        }

        public virtual String TipoPedido
        {
            get;
            set;
        }

        public virtual String TipoAlteracao
        {
            get;
            set;
        }

        public virtual String LocalEntrega
        {
            get;
            set;
        }

        /// <summary>
        /// NumeroRA is a nullable Decimal, not an integer, so it can hold fractional values.
        /// </summary>
        public virtual Nullable<Decimal> NumeroRA
        {
            get;
            set;
        }

        public virtual String SequenciaAlteracao
        {
            get;
            set;
        }

        public virtual String Observacao2
        {
            get;
            set;
        }

        public virtual String Observacao3
        {
            get;
            set;
        }

        public virtual String CentroCusto
        {
            get;
            set;
        }

        public virtual Nullable<DateTime> DataCancelamento
        {
            get;
            set;
        }

        public virtual String TextoTecnico
        {
            get;
            set;
        }

        /// <summary>
        /// OidTipoAlteracao is a plain Int32 held apart from the TipoAlteracao string above.
        /// Neither one is derived from the other.
        /// </summary>
        public virtual Int32 OidTipoAlteracao
        {
            get;
            set;
        }

        public virtual Int32 OidPessoaRepresentante
        {
            get;
            set;
        }

        /// <summary>
        /// From here several amounts are nullable Double, while the earlier ones are Decimal.
        /// Arithmetic that mixes them needs an explicit cast, and the Double values may carry
        /// binary rounding.
        /// </summary>
        public virtual Nullable<Double> BaseSubstituicaoTributaria
        {
            get;
            set;
        }

        public virtual Nullable<Double> FretePorPeso
        {
            get;
            set;
        }

        public virtual Nullable<Double> ValorSubstituicaoTributaria
        {
            get;
            set;
        }

        public virtual String SituacaoManutencao
        {
            get;
            set;
        }
        public virtual String Exportado
        {
            get;
            set;
        }
        /// <summary>
        /// CodigoDeposito is a separate string from Deposito above, and nothing here keeps the two
        /// equal.
        /// </summary>
        public virtual String CodigoDeposito
        {
            get;
            set;
        }
        public virtual Nullable<Double> Contrato
        {
            get;
            set;
        }
        public virtual Nullable<Double> CotacaoMoeda
        {
            get;
            set;
        }
        public virtual Nullable<Double> DescontoEspecialNota
        {
            get;
            set;
        }
        /// <summary>
        /// MoedaCompra is a nullable Int32 like MoedaDeCorrecao earlier, while CotacaoMoeda is held
        /// as a Double.
        /// </summary>
        public virtual Nullable<Int32> MoedaCompra
        {
            get;
            set;
        }

        /// <summary>
        /// The class never initialises Itens, so it may be null until it is assigned or loaded.
        /// Code that iterates it should allow for that.
        /// </summary>
        public virtual IList<ItemPedidoCompra> Itens { get; set; }
        public virtual Filial Filial { get; set; }

        #endregion
    }
}
