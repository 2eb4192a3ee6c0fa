namespace GalraRo.Comum.Contratos
{
    public enum OrdenacaoAtendimento
    {
    }
}
