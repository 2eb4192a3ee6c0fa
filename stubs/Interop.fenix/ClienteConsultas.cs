// Stand-in for the Fenix system's customer enquiry classes (ctrClassConsultarAcompanhamento, ctrClassConsultarCreditosCliente, ctrClassConsultarFichaFinanceira, ctrClassConsultarContaAReceber, Segmento): read from ACOMPANHAMENTO, CONTAARECEBER/DOCDEORIGEM, FICHADECREDITO and CATEGORIA_R.
using System;

namespace fenix
{
    public class ctrClassConsultarAcompanhamento : ClasseNegocio
    {
        public int nIdConsultar { get; set; }

        /// <summary>One page of the follow-ups of the item, newest first.</summary>
        public string Consultar() =>
            Listar("select a.oid as \"Oid\", a.data as \"Data\", a.observacao as \"Observacao\", t.nome as \"NomeTipo\", u.nome as usuario, " +
                   "a.situacao as \"Situacao\", a.proximocontato as \"ProximoContato\", a.rusuario as \"OidUsuario\", a.rtipo as tipo, a.ritem as \"OidItem\" " +
                   "from acompanhamento a left join categoria_r t on t.oid = a.rtipo left join item u on u.oid = a.rusuario where a.ritem = @p0",
                null, "q.\"Data\" desc, q.\"Oid\" desc", nIdConsultar);
    }

    /// <summary>Receivables of a customer: CONTAARECEBER with its DOCDEORIGEM and ITEM_R rows (the program's ContaReceberMap).</summary>
    internal static class ContasAReceber
    {
        public const string De = "from contaareceber ca join docdeorigem d on d.oid = ca.oid left join item_r i on i.oid = ca.oid ";

        /// <summary>The credit notes as ClienteRepository.ObterCreditosRelatorio takes them.</summary>
        public const string Creditos = "ca.situacaoprevisao > 0 and ca.situacaoprevisao <> 2 and d.valornamoeda1 < 0 and d.rtipo = 15932 " +
                                       "and d.valornamoeda1 - coalesce(ca.creditoacumulado, 0) < 0 and d.rsituacao = 2347";

        /// <summary>Documents with a positive value of which something is still to be paid.</summary>
        public const string EmAberto = "d.valornamoeda1 > 0 and d.valornamoeda1 - coalesce(ca.creditoacumulado, 0) > 0";
    }

    public class ctrClassConsultarCreditosCliente : ClasseNegocio
    {
        public int nOidCliente { get; set; }

        /// <summary>One page of the customer's credit notes: total, used and available, by due date.</summary>
        public string Consultar() =>
            Listar("select ca.oid as oid, -d.valornamoeda1 as \"CreditoTotal\", -coalesce(ca.creditoacumulado, 0) as \"CreditoUtilizado\", " +
                   "-(d.valornamoeda1 - coalesce(ca.creditoacumulado, 0)) as \"CreditoDisponivel\", ca.vencimento as \"DataVencimento\", " +
                   "i.codigo as \"Numero\", d.serie as \"Serie\", d.formula as \"Formula\", (select f.nome from item f where f.oid = d.rformadepagar) as \"FormaDePagar\" " +
                   ContasAReceber.De + "where d.rdestinatario = @p0 and " + ContasAReceber.Creditos,
                null, "q.\"DataVencimento\", q.oid", nOidCliente);
    }

    public class ctrClassConsultarFichaFinanceira : ClasseNegocio
    {
        public int nIDCliente { get; set; }
        public DateTime dDataReferencia { get; set; }

        /// <summary>
        /// The customer's summary: the credit limit last granted (FICHADECREDITO), what is open to be paid, due and
        /// overdue, and the credit available.
        /// </summary>
        public string ConsultarFichaResumida() =>
            Listar("select f.limitedecredito as limitecred, f.limitedata as dtlimicred, f.observacao as observacao, " +
                   "(select coalesce(sum(d.valornamoeda1 - coalesce(ca.creditoacumulado, 0)), 0) " + ContasAReceber.De +
                   "where d.rdestinatario = @p0 and " + ContasAReceber.EmAberto + " and ca.vencimento >= current_date) as valoravencer, " +
                   "(select coalesce(sum(d.valornamoeda1 - coalesce(ca.creditoacumulado, 0)), 0) " + ContasAReceber.De +
                   "where d.rdestinatario = @p0 and " + ContasAReceber.EmAberto + " and ca.vencimento < current_date) as valorvencido, " +
                   "(select coalesce(-sum(d.valornamoeda1 - coalesce(ca.creditoacumulado, 0)), 0) " + ContasAReceber.De +
                   "where d.rdestinatario = @p0 and " + ContasAReceber.Creditos + ") as valcreditocalc " +
                   "from (select @p0 as cliente) c left join fichadecredito f on f.oid = " +
                   "(select x.oid from fichadecredito x where x.rpessoa = c.cliente order by x.limitedata desc, x.oid desc limit 1)",
                null, "1", nIDCliente);

        /// <summary>The credit limit in force at the reference date: the last one granted on or before it.</summary>
        public string ObterLimiteCredito() =>
            Listar("select f.limitedecredito as limitedecredito, f.limitemensal as limitemensal, " +
                   "case f.tipodecredito when '1' then 'Normal' when '2' then 'Bloqueado' when '3' then 'Liberado' when '4' then 'Não definido' end as \"Descr_TipoCredito\" " +
                   "from fichadecredito f where f.rpessoa = @p0 and f.limitedata < @p1::date + 1 order by f.limitedata desc, f.oid desc limit 1",
                null, "1", nIDCliente, dDataReferencia);
    }

    public class ctrClassConsultarContaAReceber : ClasseNegocio
    {
        public int nIDCliente { get; set; }

        /// <summary>Kept as handed in: the kinds of enquiry it names are not known here, so all open documents are listed.</summary>
        public string cTipoConsulta { get; set; }

        /// <summary>One page of the customer's open documents by due date: value, credits taken, days overdue.</summary>
        public string ConsultarContaReceberEmAberto() =>
            Listar("select ca.oid as \"Oid\", i.codigo as numdup, i.nome as historico, t.nome as descr, d.rdestinatario as codcli, d.emissao as dtemis, " +
                   "ca.vencimento as dtvenc, d.valornamoeda1 as valordup, coalesce(ca.creditoacumulado, 0) as credexist, " +
                   "d.valornamoeda1 - coalesce(ca.creditoacumulado, 0) as vlrtot, greatest(current_date - ca.vencimento::date, 0) as atraso " +
                   ContasAReceber.De + "left join categoria_r t on t.oid = d.rtipo where d.rdestinatario = @p0 and " + ContasAReceber.EmAberto,
                null, "q.dtvenc, q.\"Oid\"", nIDCliente);
    }

    /// <summary>The customers' segments: the categories under CATEGORIA_R 40310 (a chosen code: no stored one names them).</summary>
    public class Segmento : ClasseNegocio
    {
        protected override string ConsultaLista => "select oid, nome from categoria_r where rsuper = 40310 and oid > 7";

        protected override string OrdemLista => "q.nome";
    }
}
