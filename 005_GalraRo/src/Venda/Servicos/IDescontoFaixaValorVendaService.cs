namespace GalraRo.Venda.Servicos
{
    /// <summary>
    /// Service of the sales discounts by value range (DescontoFaixaValorVendaService); it has no operations yet.
    /// </summary>
    public interface IDescontoFaixaValorVendaService
    {
    }
}
