namespace GalraRo.Compra.Contratos
{
    public class FatorDeConversaoContract
    {
        /// <summary>
        /// Código de Insumo
        /// </summary>
        public int OIDInsumo { get; set; }

        /// <summary>
        /// Código de unidade do insumo
        /// </summary>
        public int OIDUnidadeInsumo { get; set; }

        /// <summary>
        /// Código da unidade de conversão
        /// </summary>
        public int OIDUnidadeConverter { get; set; }

        /// <summary>
        /// QuantidadeRecebida is a decimal, while other quantities in these contracts are doubles.
        /// </summary>
        public string CodPro { get; set; }

        public decimal QuantidadeRecebida { get; set; }
    }
}
