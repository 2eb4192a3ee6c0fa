using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Transporte;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Entidades.Venda.Faturamento
{
    /// <summary>
    ///Entidade ItemFaturado.
    /// </summary>
    public class ItemFaturado : DomainBaseRepository<ItemFaturado, IItemFaturadoRepository>
    {
        /// <summary>
        /// Id
        /// </summary>
        public virtual int Id { get; set; }

        /// <summary>
        /// Numero da Lista
        /// </summary>
        public virtual int NumeroLista { get; set; }

        /// <summary>
        /// Numero do Item do Pedido
        /// </summary>
        public virtual int NumeroItemPedido { get; set; }
  
        /// <summary>
        /// Numero do Pedido
        /// </summary>
        public virtual int NumeroPedido { get; set; }

        /// <summary>
        /// Numero do pedido transferencia
        /// </summary>
        public virtual int NumeroPedidoTransferencia { get; set; }

        /// <summary>
        /// Codigo da Filial
        /// </summary>
        public virtual string CodigoFilial { get; set; }

        /// <summary>
        /// Nome do Usuario
        /// </summary>
        public virtual string NomeUsario { get; set; }

        /// <summary>
        /// Estacao
        /// </summary>
        public virtual string Estacao { get; set; }

        /// <summary>
        /// Data que o item foi reservado
        /// </summary>
        public virtual DateTime Reservado { get; set; }

        /// <summary>
        /// Ordem de Entrega
        /// </summary>
        public virtual int OrdemEntrega { get; set; }

        /// <summary>
        /// Via da Ordem de Separacao
        /// </summary>
        public virtual int ViaOrdemSeparacao { get; set; }

        /// <summary>
        /// Codigo do Produto
        /// </summary>
        public virtual string CodigoProduto { get; set; }

        /// <summary>
        /// Data de Cancelamento
        /// </summary>
        public virtual DateTime? DataCancelamento { get; set; }

        /// <summary>
        /// SituacaoManutencao
        /// </summary>
        public virtual string SituacaoManutencao { get; set; }

        /// <summary>
        /// Pedido
        /// </summary>
        public virtual Pedido Pedido { get; set; }

        /// <summary>
        /// ItemPedido
        /// </summary>
        public virtual ItemPedido ItemPedido { get; set; }

        /// <summary>
        /// Filial
        /// </summary>
        public virtual FilialOrcamento Filial { get; set; }

        /// <summary>
        /// CargaTransporte
        /// </summary>
        public virtual CargaTransporte Carga { get; set; }

        /// <summary>
        /// Quantidade do Item Faturado
        /// </summary>
        public virtual double Quantidade { get; set; }

        /// <summary>
        /// Numero do roteirizador que que seja null é necessario atualizar o Item Faturado.
        /// </summary>
        public virtual decimal Roteirizador { get; set; }

        /// <summary>
        /// Numero da carga que deve ser atualizado no roteirizador.
        /// </summary>
        public virtual int CargaRoteirizador { get; set; }

        /// <summary>
        /// DataFaturamento
        /// </summary>
        public virtual DateTime? DataFaturamento { get; set; }

        /// <summary>
        /// Destino do roteirizador para ser imprimido na etiqueta de volume.Essa informação so vai ser preenchida no caso de notinha retificada.
        /// </summary>
        public virtual string DestinoRoteirizador { get; set; }

    }
}
