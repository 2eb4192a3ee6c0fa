namespace GalraRo.Financeiro
{
    /// <summary>
    /// Oids the system reserves: records at or below RegistroPadrao (7, the default record) stand
    /// for "none".
    /// </summary>
    public static class OidsSistema
    {
        public const int RegistroPadrao = 7;
    }
}
