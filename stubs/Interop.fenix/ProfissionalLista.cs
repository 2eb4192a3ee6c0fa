// Stand-in for fenix.ProfissionalLista, the Fenix COM library's list of the professionals that can be named on a quotation.
namespace fenix
{
    /// <summary>
    /// The professionals are the persons registered as indicators (Representante: a person of CLIENTE_R classified 2123,
    /// ClassificacaoPessoa.Representante), architects, fitters ... whom the store pays for bringing or helping a sale.
    /// </summary>
    public class ProfissionalLista : ClasseNegocio
    {
        /// <summary>The indicators: oid, nome and identificador of each; a condition on c goes after it with "and".</summary>
        internal const string Indicadores =
            "select c.oid, c.nome, c.identificador from cliente_r c " +
            "where exists (select 1 from classificacao k where k.ritem = c.oid and k.rcategoria = 2123)";

        /// <summary>One page of the professionals whose name holds nome (in any case; all when it is empty), by name.</summary>
        public string ObterListaDeProfissionais(string nome) =>
            Listar("select oid, nome as profissional from (" + Indicadores + ") i",
                string.IsNullOrEmpty(nome) ? null : "q.profissional ilike '%' || @p0 || '%'", "q.profissional, q.oid",
                string.IsNullOrEmpty(nome) ? new object[0] : new object[] { nome });
    }
}
