namespace GalraRo.Venda.Contratos.Orcamento.Cliente
{
    /// <summary>
    /// The quote after its customer was set or removed: the customer, items, totals and instalments.
    /// </summary>
    public class AtualizaClienteOrcamentoContract : ParcelasItensTotaisOrcamentoContract
    {
        [Core.Reflection.Map("Cliente.Codigo")]
        public int CodigoCliente { get; set; }
        public bool ClienteNaoCadastrado { get; set; }
    }
}
