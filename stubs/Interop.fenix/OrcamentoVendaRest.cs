// Stand-in for fenix.OrcamentoVendaRest, the Fenix COM library's sales quotation taken in through its REST intake (orders of e-commerce and other systems).
namespace fenix
{
    /// <summary>A sales quotation made from an order another system sends; it is kept and stored as the sales quotation is.</summary>
    public partial class OrcamentoVendaRest : OrcamentoVenda
    {
    }
}
