// Stand-in for fenix.TipoDeDocumento, the Fenix system's document type class: the document types (TIPODEDOCUMENTO, named in CATEGORIA_R), all or those of a payment form's plans or of one kind of installment.
namespace fenix
{
    public class TipoDeDocumento : ClasseNegocio
    {
        /// <summary>
        /// The document types, each with its parent category (tipo), the kind of installment it is for (VISTA or PRAZO)
        /// and, when it takes Cielo LIO transactions, the transaction kind (the NVALOR of its additional datum 39490,
        /// TipoDadoAdicional.CodigoTransacoesCieloEcommerceLio).
        /// </summary>
        protected override string ConsultaLista =>
            "select t.oid, c.cid, c.nome as documen, c.rsuper as tipo, t.vistaprazo, (select max(a.nvalor)::int from aditivo a where a.ritem = t.oid and a.rdefinicao = 39490) as \"OidTransacaoCieloLio\" " +
            "from tipodedocumento t join categoria_r c on c.oid = t.oid where t.oid > 7";

        protected override string OrdemLista => "q.documen, q.oid";

        protected override string CondicaoFiltro(string filtro) => filtro == nameof(EnumFenix.Enum_VistaPrazo) ? "q.vistaprazo = {0}" : null;

        public EnumFenix oENum => oEnum;

        /// <summary>The document types the filters leave (the flag, which the component takes for its own paging, changes nothing here).</summary>
        public string BuscarLista(bool todos) => BuscarLista();

        /// <summary>
        /// The document types that the payment form's plans (PLANODEPAGAMENTO) are paid with; only those that take Cielo
        /// LIO transactions when asked.
        /// </summary>
        public string BuscarListaPorFormaPagamento(int oidFormaDePagamento, bool somenteTransacaoCieloLio) =>
            Listar(ConsultaLista, "q.oid in (select p.rtipodedocumento from planodepagamento p where p.rformadepagar = @p0) and (not @p1 or q.\"OidTransacaoCieloLio\" is not null)",
                OrdemLista, oidFormaDePagamento, somenteTransacaoCieloLio);
    }

    public partial class EnumFenix
    {
        public string Enum_VistaPrazo() => nameof(Enum_VistaPrazo);
    }
}
