namespace GalraRo.Comum.Contratos
{
    /// <summary>
    /// Order of the customer service list: by date or by date of the next contact.
    /// </summary>
    public enum OrdenacaoAtendimento
    {
        PorData,
        PorDataProximoContato
    }
}
