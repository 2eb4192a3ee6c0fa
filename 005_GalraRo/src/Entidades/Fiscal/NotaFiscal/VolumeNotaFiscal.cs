namespace GalraRo.Entidades.Fiscal.NotaFiscal
{
    /// <summary>
    /// Classe para armazenar o volume de uma nota fiscal.
    /// </summary>
    public abstract class VolumeNotaFiscal
    {
        /// <summary>
        /// Gross and net weights add up into the note totals, and Quantidade adds up into its
        /// volume count.
        /// </summary>
        public virtual int Codigo { get; set; }
        public virtual double PesoBruto { get; set; }
        public virtual double PesoLiquido { get; set; }
        public virtual int Quantidade { get; set; }
    }
}
