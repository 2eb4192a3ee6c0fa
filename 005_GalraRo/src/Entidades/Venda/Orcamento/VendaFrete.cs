using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Venda.Orcamento
{
    /// <summary>
    /// Dados referentes ao Frete
    /// </summary>
    public class VendaFrete : DomainBaseRepository<VendaFrete, IVendaFreteRepository>
    {
        /// <summary>
        /// Construtor padrão
        /// </summary>
        public VendaFrete() { }

        /// <summary>
        /// Construtor alternativo para preservar a compatibilidade
        /// </summary>
        /// <param name="filial">A filial da venda</param>
        /// <param name="areaVenda">A área onde o produto/peso será destinado</param>
        /// <param name="tipoTransportadora">O tipo de transportadora relacionado a venda</param>
        /// <param name="valorVendaInicial">Valor inicial do peso</param>
        /// <param name="valorVendaFinal">Valor final do peso</param>
        /// <param name="frete">O valor do frote</param>
        public VendaFrete(string filial, int areaVenda, string tipoTransportadora, double valorVendaInicial, double valorVendaFinal, double frete)
        {
            // This constructor leaves Classe, MarkupInicial, MarkupFinal and PercentualFrete at
            // their defaults (null and 0).
            Filial = filial;
            AreaVenda = areaVenda;
            TipoTransportadora = tipoTransportadora;
            ValorVendaInicial = valorVendaInicial;
            ValorVendaFinal = valorVendaFinal;
            Frete = frete;
        }

        /// <summary>
        /// Filial a qual o frete será aplicado
        /// </summary>
        public virtual string Filial { get; set; }

        /// <summary>
        /// Área da venda a qual o frete será aplicado
        /// </summary>
        public virtual int AreaVenda { get; set; }

        /// <summary>
        /// Tipo de transportadora a qual o frete será aplicado
        /// </summary>
        public virtual string TipoTransportadora { get; set; }

        /// <summary>
        /// Valor inicial do frete a qual o frete será aplicado
        /// </summary>
        public virtual double ValorVendaInicial { get; set; }

        /// <summary>
        /// Valor final do frete a qual o frete será aplicado
        /// </summary>
        public virtual double ValorVendaFinal { get; set; }

        /// <summary>
        /// Classe do produto a qual o frete será aplicado
        /// </summary>
        public virtual string Classe { get; set; }

        /// <summary>
        /// Valor do frete
        /// </summary>
        public virtual double Frete { get; set; }

        /// <summary>
        /// Markup Final considerado na venda
        /// </summary>
        public virtual double MarkupFinal { get; set; }

        /// <summary>
        /// Markup Inicial considerado na venda
        /// </summary>
        public virtual double MarkupInicial { get; set; }

        /// <summary>
        /// Percentual do frete
        /// </summary>
        public virtual double PercentualFrete { get; set; }

        /// <summary>
        /// Método que implementa equals.
        /// Código escrito através do Jetbrains Resharper Code Analisys.
        /// </summary>
        /// <param name="obj">Objeto</param>
        /// <returns>Flag que indica se o objeto é igual ao atual</returns>
        public override bool Equals(object obj)
        {
            // Equality uses only the band key (Filial, AreaVenda, TipoTransportadora and both
            // value limits); Frete, Classe, the markups and the percentage are ignored, so two
            // bands with different freight values compare equal.
            var frete = obj as VendaFrete;

            // obj is null.
            if (ReferenceEquals(frete, null)) return false;

            // Reference equals.
            if (ReferenceEquals(this, frete)) return true;

            // Returns the equals value.
            return Filial == frete.Filial && AreaVenda == frete.AreaVenda &&
                      TipoTransportadora == frete.TipoTransportadora && ValorVendaInicial == frete.ValorVendaInicial &&
                      ValorVendaFinal == frete.ValorVendaFinal;
        }

        /// <summary>
        /// Hash code do objeto.
        /// Código escrito através do Jetbrains Resharper Code Analisys.
        /// </summary>
        /// <returns>Um hascode do frete.</returns>
        public override int GetHashCode()
        {
            // Theoretically unsafe due to potential overflow, but in
            // practice this is not problematic
            int hashCode = base.GetType().GetHashCode();
            // Must use exactly the fields compared in Equals. Filial and TipoTransportadora may
            // be null here; a null value contributes 0.
            hashCode = hashCode * 31 ^ (Filial == null ? 0 : Filial.GetHashCode());
            hashCode = hashCode * 31 ^ AreaVenda.GetHashCode();
            hashCode = hashCode * 31 ^ (TipoTransportadora == null ? 0 : TipoTransportadora.GetHashCode());
            // Doubles are compared exactly in Equals, so a limit of 100.0 and one of 100.0000001
            // form different keys.
            hashCode = hashCode * 31 ^ ValorVendaInicial.GetHashCode();
            hashCode = hashCode * 31 ^ ValorVendaFinal.GetHashCode();

            return hashCode;
        }
    }
}
