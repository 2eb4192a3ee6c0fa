namespace GalraRo.Entidades.Fiscal.NotaFiscal.Saida
{
    /// <summary>
    /// Classe que armazena a associação dos volumes di pedido com as notas geradas.
    /// </summary>
    public class VolumeNotaFiscalSaida : VolumeNotaFiscal
    {
        /// <summary>
        /// Back-reference to the owning note, which sums these volumes for its weight and count.
        /// </summary>
        public virtual NotaFiscalSaida NotaFiscal { get; set; }

    }
}
