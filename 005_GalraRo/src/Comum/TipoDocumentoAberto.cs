/*
 * Open-document filter: open only, under protest, or overdue title, numbered 1 to 3.
 */
namespace GalraRo.Comum
{
    public enum TipoDocumentoAberto
    {
        ApenasAberto = 1,
        EmProtesto = 2,
        TituloVencido = 3
    }
}
