using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Venda.Orcamento
{
    /// <summary>
    /// Encapsula os dados referentes a venda Prazo Médio
    /// </summary>
    public class VendaPrazoMedio : DomainBaseRepository<VendaPrazoMedio, IVendaPrazoMedioRepository>
    {
        /// <summary>
        /// Construtor Padrão
        /// </summary>
        public VendaPrazoMedio() { }

        /// <summary>
        /// Construtor Alternativo, para manter a compatibilidade
        /// </summary>
        /// <param name="valorVendaInicial">Valor inicial da venda</param>
        /// <param name="valorVendaFinal">Valor final da venda</param>
        /// <param name="prazoMedio">Prazo médio da venda</param>
        public VendaPrazoMedio(double valorVendaInicial, double valorVendaFinal, double prazoMedio)
        {
            // Construction sets the band limits and the term; only the limits take part in
            // equality.
            ValorVendaInicial = valorVendaInicial;
            ValorVendaFinal = valorVendaFinal;
            PrazoMedio = prazoMedio;
        }

        /// <summary>
        /// Valor inicial da venda
        /// </summary>
        public virtual double ValorVendaInicial { get; set; }

        /// <summary>
        /// Valor final da venda
        /// </summary>
        public virtual double ValorVendaFinal { get; set; }

        /// <summary>
        /// Relacionado ao prazo médio da venda
        /// </summary>
        public virtual double PrazoMedio { get; set; }

        /// <summary>
        /// Método que implementa equals.
        /// Código escrito através do Jetbrains Resharper Code Analisys.
        /// </summary>
        /// <param name="obj">Objeto</param>
        /// <returns>Flag que indica se o objeto é igual ao atual</returns>
        public override bool Equals(object obj)
        {
            // Two bands with the same limits are equal even if PrazoMedio differs, so a set or
            // dictionary keeps only one term per value range.
            var prazoMedio = obj as VendaPrazoMedio;

            // obj is null.
            if (ReferenceEquals(prazoMedio, null)) return false;

            // Reference equals.
            if (ReferenceEquals(this, prazoMedio)) return true;

            // Returns the equals value.
            return ValorVendaInicial == prazoMedio.ValorVendaInicial &&
                    ValorVendaFinal == prazoMedio.ValorVendaFinal;
        }

        /// <summary>
        /// Hash code do objeto.
        /// Código escrito através do Jetbrains Resharper Code Analisys.
        /// </summary>
        /// <returns>Um hascode do prazo médio.</returns>
        public override int GetHashCode()
        {
            // Theoretically unsafe due to potential overflow, but in
            // practice this is not problematic
            int hashCode = base.GetType().GetHashCode();
            // Hash fields mirror Equals: type, then ValorVendaInicial, then ValorVendaFinal, each
            // step multiplying by 31 and XOR-ing. Overflow wraps, since the project runs unchecked
            // by default.
            hashCode = hashCode * 31 ^ ValorVendaInicial.GetHashCode();
            hashCode = hashCode * 31 ^ ValorVendaFinal.GetHashCode();

            return hashCode;
        }
    }
}
