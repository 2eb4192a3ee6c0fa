/*
 * Lists the origin documents (purchase notes) still waiting for a visto or an approval from the
 * logged-in user, lists their suppliers and payables, and records a new visto or approval act. The
 * list and supplier methods both go through ObterQueryListaNotaCompra, which builds the SQL with
 * ObterSqlNotaCompraNaoAprovadaBase and then binds only the named parameters that this SQL
 * received. The approval role, read from a system parameter by ObterTipoAprovacao, decides both
 * which act type the listing filters on and which act type RegistarVistoAutorizacao records.
 * GerarAtoFinanceiro links the new act to every payable of the document. Once the required count
 * is reached it sets AUTORIZADO = 1 on those payables, and the listing query then excludes the
 * document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Seguranca;
using GalraRo.Financeiro.Comum.Contratos.AutorizacaoContasPagar;
using GalraRo.Financeiro.Contratos;
using GalraRo.Regras.Seguranca;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Repositorios.Seguranca;
using GalraRo.Security;
using GalraRo.Spring.Data;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using Spring.Transaction.Interceptor;

namespace GalraRo.Financeiro.Repositorios
{
    /// <summary>
    /// Repository for purchase-note authorization. Every query here uses the NHibernate Session
    /// inherited from RepositoryBase, and most of them are native SQL.
    /// </summary>
    public class AutorizacaoNotaDeCompraRepository : RepositoryBase<AutorizacaoNotaDeCompra>, IAutorizacaoNotaDeCompraRepository
    {
        /// <summary>
        /// Role value compared with the approval role parameter in
        /// ObterSqlNotaCompraNaoAprovadaBase. When they match, only documents whose vistos are done
        /// (or not needed) and whose approvals are still missing are listed.
        /// </summary>
        private const int PapelAprovarDocumentoOrigem = 38399;

        /// <summary>
        /// Returns true when at least one ALCADA row of the origin-document approval type has an
        /// OID above 7 and a positive visto plus approval count.
        /// </summary>
        public bool ValidarTabelaAlcada()
        {
            var query = Session.CreateSQLQuery("SELECT COUNT(1) TOTAL FROM ALCADA A WHERE A.OID > 7 AND (A.VISTO+A.APROVACAO) > 0 AND A.RTIPO = " + Convert.ToString((int)TipoDeAlcada.Aprovacao_DocumentoDeOrigemPagar));
            var retorno = query.UniqueResult<int>();
            return retorno > 0;
        }

        /// <summary>
        /// Returns true only when the first ORDEMDECOMPRA row found with an OID above 7 yields a
        /// value above 7. This gates ObterOrdemDeCompra in the listing.
        /// </summary>
        public bool ValidarTrabalhaComOrdemDeCompra()
        {
            var retorno = Session.CreateSQLQuery("SELECT TOP 1 O.OID FROM ORDEMDECOMPRA O WHERE O.OID > 7").UniqueResult<int>();
            return retorno > 7;
        }

        /// <summary>
        /// The act type comes from the system parameter, not from the caller. The caller supplies
        /// only the document and the counts needed. Returns whether this act completed the
        /// authorization.
        /// </summary>
        public bool RegistarVistoAutorizacao(int oidDocOrigemPagar, int quantVistosNecessarios, int quantAprovacaoNecessarios)
        {
            int oidTipoAprovacao = 0;
            TipoDeAtoFinanceiro tipoAto;
            int oidTipoAtoIgnorar = 0;
            ObterTipoAprovacao(out oidTipoAprovacao, out tipoAto, out oidTipoAtoIgnorar);
            var retorno = GerarAtoFinanceiro(tipoAto, oidDocOrigemPagar, quantVistosNecessarios, quantAprovacaoNecessarios);
            return retorno;
        }


        /// <summary>
        /// Returns one page of pending notes. The config page size overrides the filter, and page 0
        /// is treated as page 1.
        /// </summary>
        public PageMessage<AutorizacaoNotaDeCompraContract> ObterListaNotaCompraNaoAprovada(AutorizacaoNotaCompraFiltroContract filtro)
        {
            if (FenixConfig.TamanhoPagina.HasValue)
                filtro.TamanhoPagina = FenixConfig.TamanhoPagina.Value;

            if (filtro.NumeroPagina == 0)
                filtro.NumeroPagina = 1;

            // Position of the first row on the page. With a page size of 20 and page 3 this gives
            // 20 * 2 + 1 = 41.
            int total = filtro.TamanhoPagina * (filtro.NumeroPagina - 1) + 1;

            var retorno = ObterListaNotaCompra(filtro);
            int quantidadeRegistros = 0;
            // The paging SQL repeats the full filtered count in each row's RowsCount column, so
            // reading it from the first row gives the total. An empty page leaves it at 0.
            if (retorno.HasItems())
            {
                quantidadeRegistros = retorno.ElementAt(0).RowsCount;

                // Purchase-order details are looked up one row at a time and only for the rows on
                // this page.
                if (this.ValidarTrabalhaComOrdemDeCompra())
                    ObterOrdemDeCompra(retorno);
            }


            var pagging = new PageMessage<AutorizacaoNotaDeCompraContract>(total
                , filtro.TamanhoPagina
                , quantidadeRegistros
                , retorno
                , filtro.NumeroPagina);
            return pagging;
        }



        /// <summary>
        /// Builds the supplier drop-down from the same pending-note filter, with no supplier,
        /// filial or due-date restriction. The supplier SQL is not paged, so the page values here
        /// are not used as SQL parameters.
        /// </summary>
        public PageMessage<FornecedorContract> ObterListaFornecedoresNotaCompraNaoAprovada()
        {
            var filtro = new AutorizacaoNotaCompraFiltroContract
            {
                OidFornecedor = 0,
                VencimentoInicial = null,
                VencimentoFinal = null,
                NumeroPagina = 0,
                TamanhoPagina = 1
            };

            var retorno = ObterListaFornecedoresNotaCompra(filtro);
            //Adiciona item selecione
            var fornecedor = new FornecedorContract { Codigo = 0, Nome = "Selecione" };
            // The placeholder with Codigo 0 always takes the first position, ahead of the
            // suppliers, which the SQL sorts by name.
            retorno.Insert(0, fornecedor);


            var pagging = new PageMessage<FornecedorContract>(0
                , 1
                , 0
                , retorno
                , 0);
            return pagging;
        }


        /// <summary>
        /// Returns all payables of one origin document, with OID above the default record, sorted
        /// by due date and then by item code. They are wrapped in a PageMessage with fixed
        /// arguments rather than being paged.
        /// </summary>
        public PageMessage<ContaPagar> ListarDuplicatas(int oidDocOrigemPagar)
        {
            ContaPagar CpAlias = null;

            var retorno =
                 Session.QueryOver(() => CpAlias)
                    .Where(() => CpAlias.Oid > OidsSistema.RegistroPadrao)
                    .Where(() => CpAlias.OidDocumentoOrigem == oidDocOrigemPagar)
                    .OrderByAlias(() => CpAlias.DataVencimento).Asc
                    .ThenByAlias(() => CpAlias.CodigoItem).Asc
                    .List();

            var pagging = new PageMessage<ContaPagar>(0, 1, 0, retorno, 0);
            return pagging;
        }


        #region Métodos
        /// <summary>
        /// Maps each SQL column to the same-named property of the contract through AliasToBean.
        /// Column aliases such as RowsCount, Vencimento and Visto_necessarios must therefore keep
        /// matching the property names.
        /// </summary>
        protected IList<AutorizacaoNotaDeCompraContract> ObterListaNotaCompra(AutorizacaoNotaCompraFiltroContract filtro)
        {
            var query = ObterQueryListaNotaCompra(filtro, false);
            query.SetResultTransformer(Transformers.AliasToBean(typeof(AutorizacaoNotaDeCompraContract)));

            var retorno = query.List<AutorizacaoNotaDeCompraContract>();
            return retorno;
        }

        /// <summary>
        /// The grouped supplier SQL returns the columns Codigo and Nome, which AliasToBean maps
        /// onto FornecedorContract.
        /// </summary>
        protected IList<FornecedorContract> ObterListaFornecedoresNotaCompra(AutorizacaoNotaCompraFiltroContract filtro)
        {
            var query = ObterQueryListaNotaCompra(filtro, true);
            query.SetResultTransformer(Transformers.AliasToBean(typeof(FornecedorContract)));

            var retorno = query.List<FornecedorContract>();
            return retorno;
        }

        /// <summary>
        /// Reads the role parameter. A missing or non-numeric value leaves oidTipoAprovacao at 0
        /// and falls to the payment-authorization branch.
        /// </summary>
        protected void ObterTipoAprovacao(out int oidTipoAprovacao, out TipoDeAtoFinanceiro TipoAto, out int oidTipoAtoIgnorar)
        {
            oidTipoAprovacao = 0;
            oidTipoAtoIgnorar = 0;
            int.TryParse(Parametro.Obter("PAPEL_NA_APROVACAO_DO_DOCUMENTO_DE_ORIGEM_A_PAGAR"),
                out oidTipoAprovacao);

            // Only the visto role also sets an act type to ignore. Every other value leaves it at
            // 0.
            if (oidTipoAprovacao == (int)PapelDoResponsavelNaAprovacao.Visto)
            {
                TipoAto = TipoDeAtoFinanceiro.PAGAR_Visto;
                oidTipoAtoIgnorar = (int)TipoDeAtoFinanceiro.PAGAR_Autorizacao_de_Pagamento;
            }
            else
            {
                TipoAto = TipoDeAtoFinanceiro.PAGAR_Autorizacao_de_Pagamento;
            }
        }

        /// <summary>
        /// The builder and this binder must agree. Each SetInt64, SetDouble or SetDateTime here is
        /// done under the same condition that added the matching :name to the SQL, and both users
        /// and the act type are bound unconditionally in practice.
        /// </summary>
        protected ISQLQuery ObterQueryListaNotaCompra(AutorizacaoNotaCompraFiltroContract filtro, bool retornarListarFornecedores)
        {
            var numeroPagina = filtro.NumeroPagina;
            var tamanhoPagina = filtro.TamanhoPagina;
            // The same override as in ObterListaNotaCompraNaoAprovada, so the bound page size
            // matches the one reported in PageMessage.
            if (FenixConfig.TamanhoPagina.HasValue)
                tamanhoPagina = FenixConfig.TamanhoPagina.Value;

            // A supplier below the default record and a filial at or below it are both turned into
            // 0, which leaves out their conditions.
            int oidFornecedor = ((filtro.OidFornecedor.HasValue && filtro.OidFornecedor.Value >= OidsSistema.RegistroPadrao) ? filtro.OidFornecedor.Value : 0);
            int oidFilial = ((filtro.OidFilial.HasValue && filtro.OidFilial.Value > OidsSistema.RegistroPadrao) ? filtro.OidFilial.Value : 0);
            int oidUsuario = UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario");
            var oidFuncionario = Spring.Data.DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.ObterFuncionarioAssociado(oidUsuario);
            // The employee is kept only when the cost-centre parameter is "S". Otherwise
            // RegistroPadrao switches off both cost-centre conditions, since they require a value
            // above it.
            oidFuncionario = Parametro.Obter("EXIGIR_AUTORIZACAO_DE_PAGAMENTO_POR_CENTRO_DE_CUSTO") == "S" ? oidFuncionario : OidsSistema.RegistroPadrao;
            var valorMaximo = Parametro.Obter<Double>("VALOR_MAXIMO_PERMITIDO_PARA_AUTORIZAR_CONTA_A_PAGAR");
            var valorMinimo = Parametro.Obter<Double>("VALOR_MINIMO_PERMITIDO_PARA_AUTORIZAR_CONTA_A_PAGAR");

            TipoDeAtoFinanceiro tipoAto;
            int oidTipoAprovacao = 0;
            int oidTipoAto = 0;
            int oidTipoAtoIgnorar = 0;
            ObterTipoAprovacao(out oidTipoAprovacao, out tipoAto, out oidTipoAtoIgnorar);
            oidTipoAto = (int)tipoAto;

            string sql = "";
            if (retornarListarFornecedores)
            {
                sql = ObterSqlFornecedoresNotaCompraNaoAprovada(filtro, oidTipoAprovacao, oidTipoAto, oidTipoAtoIgnorar, oidFuncionario);
            }
            else
            {
                sql = ObterSqlNotaCompraNaoAprovada(filtro, oidTipoAprovacao, oidTipoAto, oidTipoAtoIgnorar, oidFuncionario);
            }

            var query = Session.CreateSQLQuery(sql);
            // The current user restricts documents to the user's filiais through UTILIZACAO. It
            // also removes documents on which this user already created an act of the current
            // type.
            query.SetInt64("oidUsuario", oidUsuario);

            if (oidTipoAto > OidsSistema.RegistroPadrao)
                query.SetInt64("oidTipoAto", oidTipoAto);

            if (oidFuncionario > OidsSistema.RegistroPadrao && Parametro.Obter("EXIGIR_AUTORIZACAO_DE_PAGAMENTO_POR_CENTRO_DE_CUSTO") == "S")
                query.SetInt64("oidFuncionario", oidFuncionario);

            if (oidFornecedor > 0)
                query.SetInt64("oidFornecedor", oidFornecedor);

            if (oidFilial > OidsSistema.RegistroPadrao)
                query.SetInt64("oidFilial", oidFilial);

            query.SetDouble("valorMaximo", valorMaximo);
            query.SetDouble("valorMinimo", valorMinimo);

            if (filtro.VencimentoInicial.HasValue)
                query.SetDateTime("VencimentoInicial", filtro.VencimentoInicial.Value.Date);

            if (filtro.VencimentoFinal.HasValue)
                query.SetDateTime("VencimentoFinal", filtro.VencimentoFinal.Value.Date.AddDays(1));

            // Only the paged note SQL contains :numeroPagina and :tamanhoPagina. The supplier SQL
            // has no paging.
            if (!retornarListarFornecedores)
            {
                query.SetInt64("numeroPagina", numeroPagina);
                query.SetInt64("tamanhoPagina", tamanhoPagina);
            }

            return query;
        }


        /// <summary>
        /// Wraps the base query in a CTE numbered by due date and then code. Each row also carries
        /// the total count, and only the requested window is kept.
        /// </summary>
        protected string ObterSqlNotaCompraNaoAprovada(AutorizacaoNotaCompraFiltroContract filtro, int oidTipoAprovacao, int oidTipoAto, int oidTipoAtoIgnorar, int oidFuncionario)
        {
            var sql = "WITH paginacao AS(SELECT ROW_NUMBER() OVER(ORDER BY temp.Vencimento, temp.Codigo) as 'RowNumber', \n\n\n";

            sql += ObterSqlNotaCompraNaoAprovadaBase(filtro, oidTipoAprovacao, oidTipoAto, oidTipoAtoIgnorar, oidFuncionario, false);

            // The window runs from size*page-size+1 to size*page. With a size of 20 and page 3
            // that is rows 41 to 60.
            sql += "\n\n\n)SELECT(SELECT COUNT(1) FROM Paginacao) RowsCount,* FROM Paginacao " +
                  "\n WHERE RowNumber BETWEEN ((:tamanhoPagina * :numeroPagina)-:tamanhoPagina+1) AND (:tamanhoPagina * :numeroPagina) " +
                "\n ORDER BY RowNumber";

            return sql;
        }
        /// <summary>
        /// Groups the filtered notes by supplier id and name, so each supplier appears once,
        /// ordered by name.
        /// </summary>
        protected string ObterSqlFornecedoresNotaCompraNaoAprovada(AutorizacaoNotaCompraFiltroContract filtro, int oidTipoAprovacao, int oidTipoAto, int oidTipoAtoIgnorar, int oidFuncionario)
        {
            // The base text starts with " * FROM(", so prefixing "SELECT " gives a full select
            // over the filtered notes.
            var sql = "SELECT f.OidFornecedor Codigo, f.Fornecedor Nome FROM ( \n" +
                            "SELECT " + ObterSqlNotaCompraNaoAprovadaBase(filtro, oidTipoAprovacao, oidTipoAto, oidTipoAtoIgnorar, oidFuncionario, true) + " ) F \n";

            sql += "\nGROUP BY f.oidFornecedor, f.fornecedor \n" +
                "ORDER BY F.fornecedor";

            return sql;
        }

        /// <summary>
        /// Returns text that begins with " * FROM(" and is prefixed by either the ROW_NUMBER column
        /// list or "SELECT". The fields include the vistos and approvals needed for the document
        /// value, computed by the ALCADA functions, and the counts already recorded for each act
        /// type.
        /// </summary>
        protected string ObterSqlNotaCompraNaoAprovadaBase(AutorizacaoNotaCompraFiltroContract filtro, int oidTipoAprovacao, int oidTipoAto, int oidTipoAtoIgnorar, int oidFuncionario, bool buscandoFornecedor)
        {
            string sqlCamposBase =
                    @"doc.Oid, doc.Filial, e.nome Empresa, doc.Codigo, doc.Serie, fornec.Oid OidFornecedor, fornec.nome Fornecedor,  doc.ValorNaMoeda1, tpo.Nome as Tpo, doc.Emissao, doc.Chegada
                        , dbo.ObterVencimentoPrimeiraContaPagar( doc.oid) Vencimento 
                        , dbo.ObterVistoAlcada( doc.rempresa," + Convert.ToString((int)TipoDeAlcada.Aprovacao_DocumentoDeOrigemPagar) + @",  doc.VALORNAMOEDA1 ) Visto_necessarios
                        , dbo.ObterAprovacaoAlcada( doc.rempresa, " + Convert.ToString((int)TipoDeAlcada.Aprovacao_DocumentoDeOrigemPagar) + @",  doc.VALORNAMOEDA1 ) Aprovacao_necessarios 
	                    , dbo.ObterQuantidadeAprovacaoAlcada(doc.oid, " + Convert.ToString((int)TipoDeAtoFinanceiro.PAGAR_Visto) + @") Quant_vistos
	                    , dbo.ObterQuantidadeAprovacaoAlcada(doc.oid, " + Convert.ToString((int)TipoDeAtoFinanceiro.PAGAR_Autorizacao_de_Pagamento) + @") Quant_aprov ";

            // The ContaContabil column is added only to the note list. The supplier query groups
            // by supplier and does not need it.
            if (!buscandoFornecedor)
            {
                if (oidFuncionario > OidsSistema.RegistroPadrao && Parametro.Obter("EXIGIR_AUTORIZACAO_DE_PAGAMENTO_POR_CENTRO_DE_CUSTO") == "S")
                {
                    sqlCamposBase +=
                        "\n" +
                        @",  (SELECT top 1 CONT.NOME FROM MOVIMENTOGERENCIAL_R MG 
            JOIN FATOGERENCIAL FG  ON MG.OID = FG.RMOVIMENTOGERENCIAL 
            JOIN FILTRODERATEIO FR ON FG.OID = FR.RFATOGERENCIAL 
            JOIN ADITIVO A1 ON FR.RCONTACONTABIL = A1.RITEM AND A1.NVALOR = :oidFuncionario AND A1.RDEFINICAO = " + Convert.ToString((int)GalraRo.Comum.CodigosAditivo.CodigoParaFuncionarioResponsavelParaAutorizacaoDoContasPagarPorCentroDeCusto) + @"
            JOIN CONTACONTABIL_R CONT ON CONT.OID = FR.RCONTACONTABIL 
            WHERE MG.RORIGEM = doc.OID   ) ContaContabil ";
                }
            }

            // Inner document set, limited to the user's filiais, the value range taken from
            // parameters, and documents with no payable already flagged AUTORIZADO. ALCADA must
            // also have a row for the company whose value covers the document.
            var sqlSubBase = "(SELECT do.oid, do.codigo, do.serie, do.valornamoeda1, do.emissao, do.CHEGADA, do.RDESTINATARIO, do.REMITENTE, do.rtpo, f.Filial filial, f.OidEmpresa rempresa\r\n" +
                            "FROM docdeorigem_r do\r\n" +
                            "\tJOIN FilialCad f on f.oid = do.rdestinatario\r\n" +
                            "WHERE do.oid > 7 \r\n" +
                            "    AND do.RDESTINATARIO IN (SELECT UTILIZACAO.RUTILIZADO from UTILIZACAO where UTILIZACAO.ritem = :oidUsuario) \r\n" +
                            "    AND DO.VALORNAMOEDA1 >= :valorMinimo\r\n" +
                            "    AND DO.VALORNAMOEDA1 <= :valorMaximo\r\n" +
                            "    AND DO.OID NOT IN ( SELECT CP.RDOCDEORIGEM FROM CONTAAPAGAR CP WHERE CP.AUTORIZADO = 1 )\r\n" +
                            "    AND DO.OID IN (SELECT RDOCDEORIGEM FROM CONTAAPAGAR_R CP2 WHERE CP2.RSITUACAO = 2347 AND CP2.RTIPO NOT IN (14670, 15013))\r\n" +
                            "    AND DO.RTPO IN (SELECT RTPO FROM TPOINTERFERENCIA I WHERE RTPOINTEGRACAO = 37536 AND VALOR = 'S' ) \r\n" +
                            "    AND DO.OID NOT IN (SELECT CP3.RDOCDEORIGEM FROM CONTAAPAGAR_R CP3 WHERE CP3.SITUACAOPREVISAO = 2 AND CP3.RTIPO NOT IN (14670, 15013))\r\n" +
                            "\tAND EXISTS (SELECT 1 FROM ALCADA WHERE ALCADA.RITEM = f.OIDEMPRESA AND do.VALORNAMOEDA1 <= ALCADA.VALOR AND ALCADA.RTIPO = " + Convert.ToString((int)TipoDeAlcada.Aprovacao_DocumentoDeOrigemPagar) + ")";

            // A null OidFilial or OidFornecedor makes the lifted comparison false, so no condition
            // is added.
            if (filtro.OidFilial > OidsSistema.RegistroPadrao)
                sqlSubBase += "\n AND do.RDESTINATARIO = :oidFilial ";

            if (filtro.OidFornecedor > 0)
                sqlSubBase += "\n AND do.REMITENTE = :oidFornecedor ";
                // The closing of the derived table is appended whether or not the supplier
                // condition was added.
                sqlSubBase += "\n ) doc";

            var sqlBase = "\n " + sqlSubBase + "\n" +
                " JOIN PESSOA_R FORNEC ON FORNEC.OID = DOC.REMITENTE\r\n" +
                "    JOIN TPO_R TPO ON TPO.OID = DOC.RTPO\r\n" +
                "    JOIN EMPRESA_R E ON DOC.REMPRESA = E.OID ";

            // Leaves out documents where the current user already has an act of the current type
            // that is linked to one of the document's payables and has its return and reversal
            // references at or below 7. This stops the same user from giving a second visto or
            // approval.
            var condicaoBase = " DOC.OID > 7\r\n" +
            "            AND NOT EXISTS(SELECT 1 FROM ATOFINANCEIRO_R ato JOIN ACAOFINANCEIRA acao ON acao.RATOFINANCEIRO = ato.oid JOIN CONTAAPAGAR C ON acao.RCONTA = C.OID \r\n" +
                                "                    WHERE ato.oid > 7 and ato.RDOCDEVOLUCAO <= 7 and ato.RESTORNO <= 7\r\n" +
                                "                            AND ato.RTIPO = :oidTipoAto\r\n" +
                                "                            AND C.RDOCDEORIGEM = DOC.OID \r\n" +
                                "                            AND ato.criadopor = :oidUsuario) ";


            if (filtro.OidFornecedor > 0)
                condicaoBase += "\n AND doc.REMITENTE = :oidFornecedor ";

            // When cost-centre authorization is on, the document must have a management
            // apportionment to an account whose aditivo names this employee.
            if (oidFuncionario > OidsSistema.RegistroPadrao && Parametro.Obter("EXIGIR_AUTORIZACAO_DE_PAGAMENTO_POR_CENTRO_DE_CUSTO") == "S")
            {
                condicaoBase += "\n" +
                                           @" AND EXISTS(select 1 from MOVIMENTOGERENCIAL_R MG
                                                  join FATOGERENCIAL FG ON MG.OID = FG.RMOVIMENTOGERENCIAL
                                                  join FILTRODERATEIO FR ON FG.OID = FR.RFATOGERENCIAL
                                                  join aditivo adt on adt.RITEM = FR.RCONTACONTABIL
                                         where mg.oid > 7 AND MG.RORIGEM = doc.oid AND adt.NVALOR = :oidFuncionario and adt.RDEFINICAO = " + Convert.ToString((int)GalraRo.Comum.CodigosAditivo.CodigoParaFuncionarioResponsavelParaAutorizacaoDoContasPagarPorCentroDeCusto) + ")";
            }

            var sql = " * FROM( \nSELECT " + sqlCamposBase + " \nFROM " + sqlBase + " \nWHERE " + condicaoBase + " ) temp \n WHERE temp.oid > 7 \n";

            // Visto role: no approval recorded yet and fewer vistos than needed. For example, 2
            // needed and 1 given keeps the note listed.
            if (oidTipoAprovacao == (int)PapelDoResponsavelNaAprovacao.Visto)
               sql += " AND temp.quant_aprov <= 0 AND temp.visto_necessarios > temp.quant_vistos ";

            if (filtro.VencimentoInicial.HasValue)
                sql += "\n AND temp.vencimento >= :VencimentoInicial ";

            if (filtro.VencimentoFinal.HasValue)
                sql += "\n AND temp.vencimento < :VencimentoFinal ";

            // Approval role: vistos are complete or not required, and approvals are still below
            // the required number.
            if (oidTipoAprovacao == PapelAprovarDocumentoOrigem)
                sql += " AND ( ( temp.visto_necessarios <= 0 OR temp.quant_vistos >= temp.visto_necessarios ) AND temp.aprovacao_necessarios > temp.quant_aprov ) ";

            return sql;

        }


        /// <summary>
        /// Runs in a Spring-declared transaction, so the act, its actions and the AUTORIZADO
        /// updates are committed together.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        protected bool GerarAtoFinanceiro(TipoDeAtoFinanceiro tipoAto, int oidDocOrigem, int quantVistosNecessarios, int quantAprovacaoNecessarios)
        {
            var gerarAprovacao = false;
            // Counts the existing acts of this type, not returned or reversed, that are linked
            // through an action to any payable of the document.
            var totalAtosAprovado = Session.CreateSQLQuery("SELECT COUNT(1) TOTAL FROM ATOFINANCEIRO ATO WHERE ATO.OID > 7 AND ato.RDOCDEVOLUCAO <= 7 AND ato.RESTORNO <= 7 AND ATO.RTIPO = :oidAto AND EXISTS(SELECT 1 FROM CONTAAPAGAR CP JOIN ACAOFINANCEIRA ACAO ON ACAO.RCONTA = CP.OID WHERE CP.OID > 7" +
            "AND ACAO.RATOFINANCEIRO = ATO.OID AND CP.RDOCDEORIGEM = :oidDocOrigemPagar )")
                        .SetInt64("oidAto", (int)tipoAto)
                        .SetInt64("oidDocOrigemPagar", oidDocOrigem)
                        .UniqueResult<int>();

            // For a visto, the call fails once enough vistos exist. The document is authorized
            // only when this visto completes the count and no approval is required. For example,
            // with 2 needed, 1 existing and 0 approvals needed, 1 + 1 >= 2 gives true.
            if (tipoAto == TipoDeAtoFinanceiro.PAGAR_Visto)
            {
                if (totalAtosAprovado >= quantVistosNecessarios)
                    throw new DomainLayerException("Nota de Compra já atingiu limite necessário de visto");

                gerarAprovacao = (totalAtosAprovado + 1) >= quantVistosNecessarios && quantAprovacaoNecessarios <= 0;
            }

            // For an approval, the call fails once the limit is reached. This act authorizes when
            // it reaches the needed count. For example, with 1 needed and 0 existing it gives
            // true.
            if (tipoAto == TipoDeAtoFinanceiro.PAGAR_Autorizacao_de_Pagamento)
            {
                if (totalAtosAprovado >= quantAprovacaoNecessarios)
                    throw new DomainLayerException("Nota de Compra já atingiu limite necessário de aprovação");

                gerarAprovacao = (totalAtosAprovado + 1) >= quantAprovacaoNecessarios;
            }

            // Any other act type leaves gerarAprovacao false, but the act is still saved and
            // linked.
            var atoFinanceiro = new AtoFinanceiro();
            atoFinanceiro.Tipo = tipoAto;
            atoFinanceiro.Salvar();

            // The rows returned are the document's payable OIDs, and each one gets an action that
            // links it to the new act.
            var listaAtosGerados = Session.CreateSQLQuery("SELECT OID FROM CONTAAPAGAR_R WHERE OID > 7 AND RDOCDEORIGEM = :oidDocOrigem")
                               .SetInt64("oidDocOrigem", oidDocOrigem)
                               .List();

            foreach (var conta in listaAtosGerados)
            {
                var acaoFinanceira = new AcaoFinanceira();
                acaoFinanceira.OidAtoFinanceiro = atoFinanceiro.Codigo;
                acaoFinanceira.OidConta = (int)conta;
                acaoFinanceira.SaveOrUpdate();

                // Setting AUTORIZADO = 1 puts the document into the NOT IN (AUTORIZADO = 1)
                // exclusion, so it drops out of the pending listing.
                if (gerarAprovacao)
                {
                    var retorno = Session.CreateSQLQuery(@"Update CONTAAPAGAR set AUTORIZADO = 1 where OID > 7 and OID = :oidContaPagar ")
                                      .SetInt64("oidContaPagar", acaoFinanceira.OidConta)
                                      .ExecuteUpdate();
                }
            }


            return gerarAprovacao;
        }

        /// <summary>
        /// Fills in purchase-order data for each listed note. The note's entry record gives the
        /// order name, and the order's follow-up records give the approver names and date.
        /// </summary>
        protected void ObterOrdemDeCompra(IList<AutorizacaoNotaDeCompraContract> lista)
        {
            foreach (var item in lista)
            {
                var retorno = Session.CreateSQLQuery(@"SELECT ORDEMDECOMPRA, OC.OID, OC.RSITUACAO from NFENTRACAD NFE left join ordemdecompra_r oc on oc.nome = NFE.ordemdecompra where NFE.oiddocdeorigem > 7 and NFE.OrdemDeCompra <> '' and NFE.oiddocdeorigem = :oidDocOrigemPagar")
                                   .SetInt64("oidDocOrigemPagar", item.Oid)
                                  .List();

                if (retorno.Count > 0)
                {
                    // Only the first row is used. A null OID or situation from the left join
                    // becomes 0 and skips the approver lookup.
                    var OidOrdemDeCompra = ((object[])retorno[0])[1] as int? ?? 0;
                    var OidSituacaoOrdemDeCompra = ((object[])retorno[0])[2] as int? ?? 0;

                    item.OrdemDeCompra = ((object[])retorno[0])[0].ToString();
                    // The approver is cleared for every matched note, even when its order is
                    // cancelled or only generated.
                    item.AprovadorOC = string.Empty;

                    if (OidOrdemDeCompra > OidsSistema.RegistroPadrao &&
                        OidSituacaoOrdemDeCompra != (int)SituacaoOrdemDeCompra.PedidoCancelado
                        && OidSituacaoOrdemDeCompra != (int)SituacaoOrdemDeCompra.PedidoGerado)
                    {
                        DateTime? datahoraUltimaAprovacaoOC = null;
                        bool flagAprovadoENaoReprovado = false;
                        DateTime? datahoraAprovacaoOC = null;
                        var retornoAprovacao =
                         Session.CreateSQLQuery(@"SELECT U.NOME, A.RTIPO, A.DATA FROM ACOMPANHAMENTO A JOIN USUARIO_R U ON U.OID = A.RUSUARIO 
                                    AND A.RTIPO IN (2158, " + (int)GalraRo.Comum.TipoAcompanhamento.Aprovar + ", " +
         (int)GalraRo.Comum.TipoAcompanhamento.OrdemNaoAprovada + @") AND A.RITEM = :oidOC 
                                    ORDER BY A.RTIPO DESC, U.NOME")
                             .SetInt64("oidOC", OidOrdemDeCompra)
                             .List();

                        // Rows arrive by type descending and then by user name. After the first
                        // not-approved row, any later Aprovar rows are skipped, while the other
                        // rows are still listed.
                        foreach (object[] registro in retornoAprovacao)
                        {
                            if (!flagAprovadoENaoReprovado && (int)registro[1] == (int)GalraRo.Comum.TipoAcompanhamento.OrdemNaoAprovada)
                                flagAprovadoENaoReprovado = true;

                            if ((int)registro[1] != (int)GalraRo.Comum.TipoAcompanhamento.Aprovar || !flagAprovadoENaoReprovado)
                            {
                                // Names are joined with ", ". Only entries after the first get a
                                // separator.
                                if (item.AprovadorOC != string.Empty)
                                    item.AprovadorOC += ", ";

                                item.AprovadorOC += registro[0].ToString();
                                datahoraAprovacaoOC = registro[2].ToDateTime();

                                // Keeps the latest date among the included rows. If none are
                                // included, the value stays null.
                                if (datahoraUltimaAprovacaoOC == null || datahoraUltimaAprovacaoOC < datahoraAprovacaoOC)
                                    datahoraUltimaAprovacaoOC = datahoraAprovacaoOC;
                            }
                        }

                        item.DataAprovacaoOC = datahoraUltimaAprovacaoOC;
                    }
                }
            }
        }
        #endregion

    }
}
