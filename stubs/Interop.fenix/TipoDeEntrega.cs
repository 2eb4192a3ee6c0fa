// Stand-in for fenix.TIPODEENTREGA, the Fenix system's delivery types: the categories under CATEGORIA_R 19100 (a chosen code: no stored one names them).
namespace fenix
{
    /// <summary>The delivery types, each its code (the category's internal name, as items keep it) and description.</summary>
    public class TipoDeEntrega : ClasseNegocio
    {
        protected override string ConsultaLista => "select nomeinterno as codigo, nome as descricao from categoria_r where rsuper = 19100 and oid > 7";

        protected override string OrdemLista => "q.codigo";
    }
}
