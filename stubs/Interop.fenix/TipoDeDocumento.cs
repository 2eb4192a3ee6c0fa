// Stand-in for fenix.TipoDeDocumento, the Fenix system's document type class: the document types (TIPODEDOCUMENTO, named in CATEGORIA_R), all or those of a payment form's plans.
namespace fenix
{
    public class TipoDeDocumento : ClasseNegocio
    {
        /// <summary>
        /// The document types, each with its parent category (tipo) and, when it takes Cielo LIO transactions, the
        /// transaction kind (the NVALOR of its additional datum 39490, TipoDadoAdicional.CodigoTransacoesCieloEcommerceLio).
        /// </summary>
        protected override string ConsultaLista =>
            "select t.oid, c.cid, c.nome as documen, c.rsuper as tipo, (select max(a.nvalor)::int from aditivo a where a.ritem = t.oid and a.rdefinicao = 39490) as \"OidTransacaoCieloLio\" " +
            "from tipodedocumento t join categoria_r c on c.oid = t.oid where t.oid > 7";

        protected override string OrdemLista => "q.documen, q.oid";

        /// <summary>
        /// The document types that the payment form's plans (PLANODEPAGAMENTO) are paid with; only those that take Cielo
        /// LIO transactions when asked.
        /// </summary>
        public string BuscarListaPorFormaPagamento(int oidFormaDePagamento, bool somenteTransacaoCieloLio) =>
            Listar(ConsultaLista, "q.oid in (select p.rtipodedocumento from planodepagamento p where p.rformadepagar = @p0) and (not @p1 or q.\"OidTransacaoCieloLio\" is not null)",
                OrdemLista, oidFormaDePagamento, somenteTransacaoCieloLio);
    }
}
