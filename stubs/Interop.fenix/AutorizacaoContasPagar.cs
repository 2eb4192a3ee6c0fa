// Stand-in for the Fenix system's payables authorisation classes (ctrclassconsultarnotanaoautorizada, ctrclassconsultaduplicatadanota, ctrclassconsultaacompanhamentodanota, ctrclassconsultanotaparaenviaralertaemail, ConfiguracaoSMTP, DocDeOrigem): purchase notes (DOCDEORIGEM_R) and their payables (CONTAAPAGAR_R), follow-ups (ACOMPANHAMENTO), the responsible's e-mail (COMUNICACAO) and the SMTP settings (ADITIVO).
using System;

namespace fenix
{
    public class ctrclassconsultarnotanaoautorizada : ClasseNegocio
    {
        public int nOIDFornecedor { get; set; }
        public DateTime? dChegadaInicial { get; set; }
        public DateTime? dChegadaFinal { get; set; }

        /// <summary>The purchase notes that have payables and none of them authorised (CONTAAPAGAR.AUTORIZADO 1), with supplier and kind of operation.</summary>
        private const string Notas =
            "select d.oid, d.codigo, d.serie, d.emissao, d.chegada, d.remitente as oidfornecedor, f.nome as fornecedor, t.nome as tpo, d.valornamoeda1 as valor " +
            "from docdeorigem_r d left join pessoa_r f on f.oid = d.remitente left join tpo_r t on t.oid = d.rtpo " +
            "where d.oid > 7 and exists (select 1 from contaapagar c where c.oid > 7 and c.rdocdeorigem = d.oid) " +
            "and not exists (select 1 from contaapagar c where c.rdocdeorigem = d.oid and c.autorizado = 1)";

        /// <summary>One page of the notes awaiting authorisation of the supplier and arrived between the dates given, by arrival and number.</summary>
        public string Consultar() =>
            Listar(Notas, "(@p0 <= 0 or q.oidfornecedor = @p0) and (@p1::timestamp is null or q.chegada >= @p1) and (@p2::timestamp is null or q.chegada < @p2)",
                "q.chegada, q.codigo", nOIDFornecedor, dChegadaInicial?.Date, dChegadaFinal?.Date.AddDays(1));

        /// <summary>The suppliers of the notes awaiting authorisation, by name; page 0 gives them all.</summary>
        public string ObterFornecedoresDasNotasNaoAutorizadas()
        {
            if (nNumeroDaPagina <= 0)
                nTamanhoDaPagina = 0;
            return Listar($"select distinct n.oidfornecedor as oid, n.fornecedor from ({Notas}) n", null, "q.fornecedor, q.oid");
        }
    }

    public class ctrclassconsultaduplicatadanota : ClasseNegocio
    {
        public int nOIDNotaFiscal { get; set; }

        /// <summary>One page of the note's payables (its duplicates), by due date and number.</summary>
        public string Consultar() =>
            Listar("select c.codigo as \"Numero\", coalesce(c.valornamoeda1, 0) as \"Valor\", c.vencimento as \"DataVencimento\" from contaapagar_r c where c.oid > 7 and c.rdocdeorigem = @p0",
                null, "q.\"DataVencimento\", q.\"Numero\"", nOIDNotaFiscal);
    }

    public class ctrclassconsultaacompanhamentodanota : ClasseNegocio
    {
        public int nOIDNotaFiscal { get; set; }

        /// <summary>One page of the note's follow-ups with the user who made each, the newest first.</summary>
        public string Consultar() =>
            Listar("select a.oid, a.data, u.nome, a.observacao from acompanhamento a left join item u on u.oid = a.rusuario where a.oid > 7 and a.ritem = @p0",
                null, "q.data desc, q.oid desc", nOIDNotaFiscal);
    }

    public class ctrclassconsultanotaparaenviaralertaemail : ClasseNegocio
    {
        /// <summary>
        /// The payables due by today of the notes awaiting authorisation, each with the e-mail (COMUNICACAO kind 1073) of the
        /// employee responsible for the note's cost centre (ADITIVO 37537 of its accounting account), by number; page 0
        /// gives them all.
        /// </summary>
        public string Consultar()
        {
            if (nNumeroDaPagina <= 0)
                nTamanhoDaPagina = 0;
            return Listar("select distinct cp.oid, cp.codigo, e.valor as email, f.nome as fornecedor, coalesce(cp.valornamoeda1, 0) as valor, to_char(cp.vencimento, 'DD/MM/YYYY') as vencimento " +
                          "from contaapagar_r cp join docdeorigem_r d on d.oid = cp.rdocdeorigem left join pessoa_r f on f.oid = d.remitente " +
                          "join movimentogerencial_r mg on mg.rorigem = d.oid join fatogerencial fg on fg.rmovimentogerencial = mg.oid " +
                          "join filtroderateio fr on fr.rfatogerencial = fg.oid join aditivo a on a.ritem = fr.rcontacontabil and a.rdefinicao = 37537 " +
                          "join comunicacao e on e.ritem = a.nvalor and e.rtipo = 1073 " +
                          "where cp.oid > 7 and cp.vencimento < current_date + 1 and not exists (select 1 from contaapagar c where c.rdocdeorigem = d.oid and c.autorizado = 1)",
                null, "q.codigo, q.email");
        }
    }

    public class ConfiguracaoSMTP : ClasseNegocio
    {
        // The e-mail settings as the program's AditivoRepository.ObterDadosConfiguracaoEmailFinanceiro reads them: the
        // value (ADITIVO.SVALOR) of each datum, empty when none is set.
        public string sServidor => Valor(37541);
        public string sPorta => Valor(37544);
        public string sUsuario => Valor(37547);
        public string sSenha => Valor(37550);
        public string sAssunto => Valor(37553);
        public string sEmailAdministrador => Valor(37556);

        private string Valor(int definicao) =>
            ((string)BancoFenix.Valor(StringConexao, "select svalor from aditivo where rdefinicao = @p0 and coalesce(svalor, '') <> '' order by ritem desc limit 1", definicao))?.TrimEnd() ?? "";
    }

    public class DocDeOrigem : ClasseNegocio
    {
        private int _oid;

        public object DefinirOID(int oid) => _oid = oid;

        /// <summary>
        /// Adds a follow-up to the document (ACOMPANHAMENTO, a new OID from CONTROLAOID, now, by user 1 as the program's
        /// AcompanhamentoRepository.Gravar): kind 37560 (alert by e-mail) for "EMAIL", 37559 (made by the web payment
        /// authorisation) otherwise; an empty observation is refused in LogUsuario.
        /// </summary>
        public bool InserirAcompanhamento(string observacao, string origem)
        {
            if (string.IsNullOrWhiteSpace(observacao))
            {
                LogUsuario = "Informe a observação do acompanhamento.";
                return false;
            }
            var oid = Convert.ToInt32(BancoFenix.Valor(StringConexao, "update controlaoid set ultimooid = ultimooid + 1 returning ultimooid"));
            BancoFenix.Valor(StringConexao, "insert into acompanhamento (oid, data, observacao, rtipo, rusuario, ritem) values (@p0, now(), @p1, @p2, 1, @p3)",
                oid, observacao, origem == "EMAIL" ? 37560 : 37559, _oid);
            return true;
        }

        /// <summary>Authorises the payment of the document's payables (CONTAAPAGAR.AUTORIZADO 1); a document without payables is refused in LogUsuario.</summary>
        public bool AutorizarPagamento()
        {
            var contas = Convert.ToInt32(BancoFenix.Valor(StringConexao,
                "with c as (update contaapagar set autorizado = 1 where oid > 7 and rdocdeorigem = @p0 returning 1) select count(*) from c", _oid));
            if (contas == 0)
                LogUsuario = $"O documento {_oid} não tem duplicatas a pagar.";
            return contas > 0;
        }
    }
}
