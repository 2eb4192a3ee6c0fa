using System;
using GalraRo.Repositorios.Transporte;
using GalraRo.Spring.Data;
using GalraRo.Transporte;

namespace GalraRo.Entidades.Transporte
{
    /// <summary>
    /// Entidade para Expedicao.
    /// </summary>
    public class Expedicao : DomainBaseRepository<Expedicao, IExpedicaoRepository>
    {
        #region Properties

        /// <summary>
        /// O número da nota fiscal de saída.
        /// </summary>
        public virtual int NumeroOrdemNota { get; set; }

        /// <summary>
        /// A Filial.
        /// </summary>
        public virtual string CodigoFilial { get; set; }

        /// <summary>
        /// O Número da Nota Fiscal.
        /// </summary>
        public virtual string NumeroNotaFiscal { get; set; }

        /// <summary>
        /// A Série da Nota.
        /// </summary>
        public virtual string SerieNotaFiscal { get; set; }

        /// <summary>
        /// O tipo da entrega.
        /// </summary>
        public virtual string TipoEntrega { get; set; }

        /// <summary>
        /// O Número do Pedido.
        /// </summary>
        public virtual int NumeroOrdemVenda { get; set; }

        /// <summary>
        /// Data de entrega.
        /// </summary>
        public virtual DateTime DataEntrega { get; set; }

        /// <summary>
        /// Freight number of the shipment, kept as text.
        /// </summary>
        public virtual string NumeroFrete { get; set; }

        /// <summary>
        /// Flag de emissão.
        /// </summary>
        public virtual string FlagEmit { get; set; }

        /// <summary>
        /// O bairro de entrega.
        /// </summary>
        public virtual string BairroEntrega { get; set; }

        /// <summary>
        /// Delivery city, paired with BairroEntrega.
        /// </summary>
        public virtual string CidadeEntrega { get; set; }

        /// <summary>
        /// Freight value. Null means no value was recorded, which is distinct from a freight of
        /// zero.
        /// </summary>
        public virtual decimal? ValorFrete { get; set; }

        /// <summary>
        /// Shipment history status, from the same enum used by HistoricoExpedicao.
        /// </summary>
        public virtual SituacaoHistoricoExpedicao TipoHistorico { get; set; }

        /// <summary>
        /// O Número da carga.
        /// </summary>
        public virtual string NumeroCarga { get; set; }

        /// <summary>
        /// O Número da ordem na nota fiscal.
        /// </summary>
        public virtual int? ConferiuSerial { get; set; }

        #endregion
    }
}
