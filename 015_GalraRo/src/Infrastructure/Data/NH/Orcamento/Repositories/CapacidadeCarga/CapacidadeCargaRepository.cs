/*
 * Answers delivery-capacity questions for a branch (Filial), route (Rota) and date through raw SQL
 * on the NHibernate session. A capacity row tied to the exact route is looked up first.
 * ObterCapacidadeCargaDaRota then falls back to the branch-wide row, which has a blank or missing
 * route. ObterProximasDatasCapacidadeCargaDaRota lists later usable dates, and
 * ObterCapacidadeComprometida counts orders already booked. Every table is read WITH NOLOCK, so
 * uncommitted rows can be seen.
 */
using GalraRo.Domain.Orcamento.Contracts.CapacidadeCarga;
using GalraRo.Domain.Orcamento.Entities.CapacidadeCarga;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.CapacidadeCarga;
using GalraRo.Integracao.Contratos;
using GalraRo.Spring.Data.NHibernate;
using System;
using System.Collections.Generic;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.CapacidadeCarga
{
    public class CapacidadeCargaRepository : RepositoryBase<Domain.Orcamento.Entities.CapacidadeCarga.CapacidadeCarga>, ICapacidadeCargaRepository
    {
        /// <summary>
        /// Fills the contract from the first query that finds a row, or returns zeros and an empty
        /// route if neither does.
        /// </summary>
        public CapacidadeCargaDaRotaContract ObterCapacidadeCargaDaRota(VerificarDisponibilidadeContract filtros)
        {
            // UniqueResult expects at most one row; with several columns it yields an object[]
            // that is read by index below.
            dynamic retornoCapCarga = Session.CreateSQLQuery(
                @"SELECT CC.ID, CC.CAPACIDADE, CCR.CODROTE, CC.ENCAIXE 
                FROM CAPACIDADECARGA CC (NOLOCK)
                    LEFT JOIN CAPACIDADECARGA_ROTA CCR (NOLOCK) ON CCR.RCAPACIDADECARGA = CC.ID 
                WHERE CC.FILIAL=:CodigoFilial 
                    AND CC.DATA=:DataPrevisao
                    AND CCR.CODROTE=:Roteiro")
                .SetString("CodigoFilial", filtros.Filial)
                .SetString("Roteiro", filtros.Rota)
                .SetDateTime("DataPrevisao", filtros.DataPrevisao)
                .UniqueResult();
            // This is the fallback to the branch-wide row, marked by a route of two spaces or by
            // no route row at all; Rota is not bound here.
            if (retornoCapCarga == null)
            {
                retornoCapCarga = Session.CreateSQLQuery(
                    @"SELECT CC.ID, CC.CAPACIDADE, CCR.CODROTE, CC.ENCAIXE 
                    FROM CAPACIDADECARGA CC (NOLOCK)
                        LEFT JOIN CAPACIDADECARGA_ROTA CCR (NOLOCK) ON CCR.RCAPACIDADECARGA = CC.ID 
                    WHERE CC.FILIAL=:CodigoFilial 
                        AND CC.DATA=:DataPrevisao
                        AND (CCR.CODROTE='  ' OR CODROTE IS NULL)")
                    .SetString("CodigoFilial", filtros.Filial)
                    .SetDateTime("DataPrevisao", filtros.DataPrevisao)
                    .UniqueResult();
            }

            // These defaults stay when nothing matched. For example, with no capacity registered
            // for the branch on that date, the result is ID 0, capacity 0 and EncaixePermitido 0.
            var retorno = new CapacidadeCargaDaRotaContract();
            retorno.IDCapacidadeCarga = 0;
            retorno.CapacidadeDaCarga = 0;
            retorno.Roteiro = "";
            retorno.EncaixePermitido = 0;
            // The (int) casts unbox the raw column values and throw if a column is not int.
            // Roteiro is null when the row came from the missing-route case.
            if ((retornoCapCarga != null)) {
                retorno.IDCapacidadeCarga = (int)retornoCapCarga[0]; ;
                retorno.CapacidadeDaCarga = (int)retornoCapCarga[1];
                retorno.Roteiro = retornoCapCarga[2];
                retorno.EncaixePermitido = (int)retornoCapCarga[3];
            }
            return retorno;         
        }
        /// <summary>
        /// Returns dates strictly after DataPrevisao on which the branch has capacity, either
        /// branch-wide or for the given route.
        /// </summary>
        public IList<DateTime> ObterProximasDatasCapacidadeCargaDaRota(VerificarDisponibilidadeContract filtros)
        {
            // There is no DISTINCT, so a date appears once per matching row and can repeat.
            var datasFuturas = Session.CreateSQLQuery(
                @"SELECT CC.DATA
                FROM CAPACIDADECARGA CC (NOLOCK)
                    LEFT JOIN CAPACIDADECARGA_ROTA CCR (NOLOCK) ON CCR.RCAPACIDADECARGA = CC.ID 
                WHERE CC.FILIAL=:CodigoFilial 
                    AND CC.DATA > :DataPrevisao
                    AND (CCR.CODROTE='  ' OR CODROTE IS NULL OR CCR.CODROTE=:Roteiro)
                ORDER BY CC.DATA, CCR.CODROTE DESC")
                .SetString("CodigoFilial", filtros.Filial)
                .SetString("Roteiro", filtros.Rota)
                .SetDateTime("DataPrevisao", filtros.DataPrevisao)
                .List<DateTime>();

            return datasFuturas;
        }

        /// <summary>
        /// Counts the orders committed for the branch and date. The route narrows the count only
        /// when a capacity row for that exact route exists.
        /// </summary>
        public int ObterCapacidadeComprometida(VerificarDisponibilidadeContract filtros)
        {
            string sqlExec = string.Empty;

            // This is the same exact-route lookup as in ObterCapacidadeCargaDaRota; here it only
            // decides which count runs.
            dynamic retornoCapCarga = Session.CreateSQLQuery(
                @"SELECT CC.ID, CC.CAPACIDADE, CCR.CODROTE, CC.ENCAIXE 
                FROM CAPACIDADECARGA CC (NOLOCK)
                    LEFT JOIN CAPACIDADECARGA_ROTA CCR (NOLOCK) ON CCR.RCAPACIDADECARGA = CC.ID 
                WHERE CC.FILIAL=:CodigoFilial 
                    AND CC.DATA=:DataPrevisao
                    AND CCR.CODROTE=:Roteiro")
                .SetString("CodigoFilial", filtros.Filial)
                .SetString("Roteiro", filtros.Rota)
                .SetDateTime("DataPrevisao", filtros.DataPrevisao)
                .UniqueResult();

            int capacidadeComprometida = 0;
            // With no route-specific row, every qualifying order at the branch counts, whatever
            // its PD.CODROTE.
            if (retornoCapCarga == null)
            {
                // An order counts once if its SITVEN is not '3' or 'A' and it has an item with
                // TIPOENTR 'F', SITFAT not '2', DTPREVENT or DATAMARCADA equal to the date, and an
                // effective branch equal to CodigoFilial. The CASE chooses that branch: a blank
                // FILIALRETIRADA gives FILIAL, and FATURAMENTODIRETO 0 gives FILIAL.
                // FATURAMENTODIRETO 1 gives FILIALTRANSFERENCIA if set, else FILIALRETIRADA. For
                // example, pickup '02' with no transfer and value 1 counts under '02'. Any other
                // value gives NULL and never matches.
                sqlExec = @"SELECT COUNT(PD.NUMPED) QUANTOSPEDIDOS
                FROM PEDICLICAD PD (NOLOCK)
                WHERE PD.SITVEN NOT IN('3', 'A')
                    AND PD.NUMPED IN(SELECT IT.NUMPED FROM ITEMCLICAD IT (NOLOCK)
                                    LEFT JOIN ITEMCLICOMPLEMENTO ITC (NOLOCK) ON ITC.RITEM= IT.ITEM
                                    WHERE IT.TIPOENTR= 'F'
                                    AND (CASE WHEN IT.FILIALRETIRADA='  ' THEN IT.FILIAL
                                        WHEN IT.FILIALRETIRADA<>'  ' AND IT.FILIALTRANSFERENCIA='  ' AND IT.FATURAMENTODIRETO=0 THEN IT.FILIAL
                                        WHEN IT.FILIALRETIRADA<>'  ' AND IT.FILIALTRANSFERENCIA='  ' AND IT.FATURAMENTODIRETO=1 THEN IT.FILIALRETIRADA
                                        WHEN IT.FILIALRETIRADA<>'  ' AND IT.FILIALTRANSFERENCIA<>'  ' AND IT.FATURAMENTODIRETO=0 THEN IT.FILIAL
                                        WHEN IT.FILIALRETIRADA<>'  ' AND IT.FILIALTRANSFERENCIA<>'  ' AND IT.FATURAMENTODIRETO=1 THEN IT.FILIALTRANSFERENCIA
                                        END) = :CodigoFilial 
                                    AND(IT.DTPREVENT = :DataPrevisao OR ITC.DATAMARCADA = :DataPrevisao)
                                    AND IT.SITFAT <> '2') ";

                // COUNT yields 0, not null, when no order matches, so the unboxing cast does not
                // fail on an empty result.
                capacidadeComprometida = (int)Session.CreateSQLQuery(sqlExec).SetString("CodigoFilial", filtros.Filial)
                   .SetDateTime("DataPrevisao", filtros.DataPrevisao)
                   .UniqueResult();
            }
            else {
                // The filters are the same as in the branch-wide count, plus PD.CODROTE equal to
                // the route, so only that route's orders count.
                sqlExec = @"SELECT COUNT(PD.NUMPED) QUANTOSPEDIDOS
                FROM PEDICLICAD PD (NOLOCK)
                WHERE PD.SITVEN NOT IN('3', 'A')
                    AND(PD.CODROTE = :Roteiro)
                    AND PD.NUMPED IN(SELECT IT.NUMPED FROM ITEMCLICAD IT (NOLOCK) LEFT JOIN ITEMCLICOMPLEMENTO ITC (NOLOCK) ON ITC.RITEM= IT.ITEM
                                    WHERE IT.TIPOENTR= 'F'
                                    AND (CASE WHEN IT.FILIALRETIRADA='  ' THEN IT.FILIAL
                                        WHEN IT.FILIALRETIRADA<>'  ' AND IT.FILIALTRANSFERENCIA='  ' AND IT.FATURAMENTODIRETO=0 THEN IT.FILIAL
                                        WHEN IT.FILIALRETIRADA<>'  ' AND IT.FILIALTRANSFERENCIA='  ' AND IT.FATURAMENTODIRETO=1 THEN IT.FILIALRETIRADA
                                        WHEN IT.FILIALRETIRADA<>'  ' AND IT.FILIALTRANSFERENCIA<>'  ' AND IT.FATURAMENTODIRETO=0 THEN IT.FILIAL
                                        WHEN IT.FILIALRETIRADA<>'  ' AND IT.FILIALTRANSFERENCIA<>'  ' AND IT.FATURAMENTODIRETO=1 THEN IT.FILIALTRANSFERENCIA
                                        END) = :CodigoFilial 
                                    AND(IT.DTPREVENT = :DataPrevisao OR ITC.DATAMARCADA = :DataPrevisao)
                                    AND IT.SITFAT <> '2') ";

                capacidadeComprometida = (int)Session.CreateSQLQuery(sqlExec).SetString("CodigoFilial", filtros.Filial)
                    .SetString("Roteiro", filtros.Rota)
                    .SetDateTime("DataPrevisao", filtros.DataPrevisao)
                    .UniqueResult();
            }
            return capacidadeComprometida;
        }
    }
}
