/*
 * Records a batch exit, meaning a quantity of a product leaving a branch deposit for an order
 * item. It holds references to both an outgoing and an incoming invoice. Codes and linked entity
 * objects are stored side by side.
 */
using GalraRo.Repositorios;
using GalraRo.Repositorios.Produto.Lote;
using GalraRo.Regras;
using GalraRo.Spring.Data;


namespace GalraRo.Entidades.Produto.Lote
{
    public class SaidaLoteProduto : DomainBaseRepository<SaidaLoteProduto, ISaidaLoteProdutoRepository>
    {
        #region - Propriedades -

        public virtual int Atualizado { get; set; }

        public virtual int Codigo { get; set; }

        public virtual string CodigoProduto { get; set; }

        public virtual string CodigoFilial { get; set; }

        public virtual int NumeroOrdem { get; set; }

        public virtual string CodigoItem { get; set; }

        public virtual int CodigoItemPedido { get; set; }

        public virtual string CodigoDeposito { get; set; }

        public virtual Empresa.FilialOrcamento Filial { get; set; }

        public virtual Venda.ItemPedido ItemPedido { get; set; }

        public virtual Fiscal.NotaFiscal.Saida.NotaFiscalSaida NotaFiscalSaida { get; set; }
        
        public virtual Fiscal.NotaFiscal.Entrada.NotaFiscalEntrada NotaFiscalEntrada { get; set; }

        public virtual string LoteInterno { get; set; }

        public virtual LoteProduto LoteProduto { get; set; }

        public virtual Produto Produto { get; set; }

        /// <summary>
        /// This quantity is a decimal, while the reservation and check entities keep their
        /// quantities as double.
        /// </summary>
        public virtual decimal Quantidade {
            get; set;
        }

        #endregion
    }
}
