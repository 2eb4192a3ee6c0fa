using GalraRo.Fiscal.Repositorios;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Fiscal.NotaFiscal.Saida
{
    /// <summary>
    /// Electronic data of an outgoing invoice, keyed by the invoice's NUMORD.
    /// </summary>
    public class NotaFiscalEletronica : DomainBaseRepository<NotaFiscalEletronica, INotaFiscalEletronicaRepository>
    {
        public virtual int Codigo { get; set; }
        public virtual string Modelo { get; set; }
        public virtual int EmitirGnre { get; set; }
        public virtual string ReciboGnre { get; set; }
        public virtual NotaFiscalSaida NotaFiscalSaida { get; set; }
    }
}
