namespace GalraRo.Venda.Contratos.Orcamento.Endereco
{
    /// <summary>
    /// The quote's totals after its addresses were saved (delivery values depend on them).
    /// </summary>
    public class SalvarEnderecoOrcamentoContract : TotaisOrcamentoContract
    {
    }
}
