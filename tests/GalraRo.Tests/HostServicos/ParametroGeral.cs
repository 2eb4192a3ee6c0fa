namespace GalraRo.Tests.HostServicos
{
    /// <summary>
    /// Puts in a general parameter (TipoParametro.Gerais, valued at item 1) as ParametroRepository._ObterParametro reads
    /// it: its category under the parameters' tree (DESCENDENCIA 2020 -> 2023), its additional datum and the value.
    /// </summary>
    internal static class ParametroGeral
    {
        public static void InserirParametro(this HostFixture banco, int oid, string nomeInterno, string valor)
        {
            banco.Executar("insert into descendencia (oid, rsuper, rsub) select @p0, 2020, 2023 where not exists (select 1 from descendencia where rsuper = 2020 and rsub = 2023)", oid);
            banco.Executar("insert into categoria_r (oid, nomeinterno, rsuper) values (@p0, @p1, 2023)", oid, nomeInterno);
            banco.Executar("insert into dadoadicional (oid, rtipo) values (@p0, @p0)", oid);
            banco.Executar("insert into aditivo (oid, rdefinicao, ritem, svalor, codigopessoa) values (@p0, @p0, 1, @p1, '0')", oid, valor);
        }
    }
}
