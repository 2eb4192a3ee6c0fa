/*
 * Freight line that ties NumeroConhecimento and NumeroLista to a Pedido and an ItemFaturado, with
 * its freight value stored as a double; it has no base class.
 */
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Venda.Faturamento;

namespace GalraRo.Entidades.Transporte
{
    public class ItemConhecimentoTransporte
    {
        #region Propriedades
        public virtual int Codigo { get; set; }
        public virtual int NumeroConhecimento { get; set; }
        public virtual int NumeroLista { get; set; }
        public virtual Pedido Pedido { get; set; }
        public virtual ItemFaturado ItemFaturado { get; set; }
        public virtual double ValorFrete { get; set; }

        #endregion
    }
}
