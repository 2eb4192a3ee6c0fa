namespace GalraRo.Entidades.Financeiro
{
    /// <summary>
    /// Values shared by the financial entities: oids up to OID_MINIMO are reserved and mean "none".
    /// </summary>
    public static class EntidadeBase
    {
        public const int OID_MINIMO = 7;
    }
}
