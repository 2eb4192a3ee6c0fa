// Stand-in for fenix.ctrClassConsultarOrcamentosEmAberto, the Fenix COM library's enquiry of a customer's open quotations.
using System;
using System.Collections.Generic;

namespace fenix
{
    public class ctrClassConsultarOrcamentosEmAberto : ClasseNegocio
    {
        public string cFiltroFilial { get; set; }
        public DateTime dFiltroDataInicial { get; set; }
        public DateTime dFiltroDataFinal { get; set; }
        public int nFIltroIdCliente { get; set; }
        public bool lRevenda { get; set; }

        /// <summary>
        /// One page of the stored quotations (PEDICLICAD) neither invoiced nor cancelled, made between the two dates, of the
        /// branch and the customer given (and of goods for resale when lRevenda), the newest first.
        /// </summary>
        public string Consultar()
        {
            var condicoes = new Condicoes()
                .E(true, "q.sitven not in ('2', '3') and q.cdtpedido >= {0}", dFiltroDataInicial.Date)
                .E(true, "q.cdtpedido < {0}", dFiltroDataFinal.Date.AddDays(1))
                .E(!string.IsNullOrEmpty(cFiltroFilial), "q.filial = {0}", cFiltroFilial)
                .E(nFIltroIdCliente > 0, "q.codclie = {0}", nFIltroIdCliente)
                .E(lRevenda, "q.mercadoriarevenda = {0}", 1);
            return Listar("select p.numped as cnumped, p.dtpedido as cdtpedido, p.filial, p.codvend as ccodvend, v.nome as cnome, p.valped as cvalped, " +
                          "p.sitven, p.codclie, c.mercadoriarevenda " +
                          "from pediclicad p join pediclicomplemento c on c.numped = p.numped left join vendedocad v on v.codvend = p.codvend",
                condicoes.Texto, "q.cdtpedido desc, q.cnumped desc", condicoes.Valores);
        }
    }
}
