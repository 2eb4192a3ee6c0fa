using GalraRo.Core.Enums;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Repositorios.Transporte;
using GalraRo.Spring.Data;
using GalraRo.Transporte;
using System;

namespace GalraRo.Entidades.Transporte
{
    /// <summary>
    /// Entidade HistoricoExpedicao.
    /// </summary>
    public class HistoricoExpedicao : DomainBaseRepository<HistoricoExpedicao, IHistoricoExpedicaoRepository>
    {
        #region Propriedades

        /// <summary>
        /// Código.
        /// </summary>
        public virtual int Codigo { get; set; }

        /// <summary>
        /// Data.
        /// </summary>
        public virtual DateTime Data { get; set; }

        /// <summary>
        /// Data da previsão de entrega.
        /// </summary>
        public virtual DateTime? DataPrevisaoEntrega { get; set; }

        /// <summary>
        /// Descrição da situação.
        /// </summary>
        public virtual string DescricaoSituacao
        {
            // Computed on every read by looking up the Situacao enum member's description by name.
            // Situacao is nullable, so the text depends on a status being set.
            get => EnumHelper.GetItemDescription(typeof(SituacaoHistoricoExpedicao), Situacao.ToString());
        }

        /// <summary>
        /// Nota Fiscal Saída.
        /// </summary>
        public virtual NotaFiscalSaida NotaFiscal { get; set; }

        /// <summary>
        /// Texto.
        /// </summary>
        public virtual string Texto { get; set; }

        /// <summary>
        /// Observação do histórico.
        /// </summary>
        public virtual string Observacao { get; set; }

        /// <summary>
        /// Responsavel.
        /// </summary>
        public virtual string Responsavel { get; set; }

        /// <summary>
        /// Número serial do carro.
        /// </summary>
        public virtual string CodSen { get; set; }

        /// <summary>
        /// Código do produto.
        /// </summary>
        public virtual string CodigoProduto { get; set; }

        /// <summary>
        /// Item da nota fiscal.
        /// </summary>
        public virtual string ItemNotaFiscal { get; set; }

        /// <summary>
        /// Item cliente.
        /// </summary>
        public virtual int? ItemCliente { get; set; }

        /// <summary>
        /// Situação.
        /// </summary>
        public virtual SituacaoHistoricoExpedicao? Situacao { get; set; }

        /// <summary>
        /// Transportadora.
        /// </summary>
        public virtual Transportadora Transportadora { get; set; }

        /// <summary>
        /// Usuário.
        /// </summary>
        public virtual string Usuario { get; set; }

        /// <summary>
        /// Número da nota fiscal.
        /// </summary>
        public virtual string NumeroNotaFiscal { get; set; }

        /// <summary>
        /// Série da nota fiscal.
        /// </summary>
        public virtual string SerieNotaFiscal { get; set; }
        /// <summary>
        /// Código da filial.
        /// </summary>
        public virtual string CodigoFilial { get; set; }

        /// <summary>
        /// Número ordem montagem.
        /// </summary>
        public virtual int NumeroOrdemMontagem { get; set; }

        /// <summary>
        /// Número ordem nota fiscal.
        /// </summary>
        public virtual int NumeroOrdemNotaFiscal { get; set; }

        /// <summary>
        /// Carrier code kept as text next to the Transportadora reference. Nothing shown keeps the
        /// two in sync.
        /// </summary>
        public virtual string CodigoTransportadora { get; set; }

        #endregion
    }
}
