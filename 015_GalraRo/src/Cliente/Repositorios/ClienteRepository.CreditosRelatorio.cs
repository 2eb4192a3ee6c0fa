/*
 * Loads the receivable records picked for a credits report and fills two display fields on them in
 * memory before returning them. The selected ids are first narrowed to negative, still-pending
 * entries with fixed document type and situation codes. The origin document ids of those results
 * then select entry invoices, whose number and series label the matching credit. Cancelled items
 * keyed by the credit id supply a cancelled order number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using Spring.Data.NHibernate.Support;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Data;
using GalraRo.Entidades.Financeiro;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Entidades.Fiscal.NotaFiscal;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Entidades;
using GalraRo.Repositorios.Cliente;
using GalraRo.Repositorios;
using GalraRo.Entidades.Comum;
using NHibernate.Transform;
using Spring.Transaction.Interceptor;
using Spring.Data.NHibernate;

namespace GalraRo.Cliente.Repositorios
{
    /// <summary>
    /// Implementacao das operacoes especificas sobre clientes do sistema.
    /// </summary>
    public partial class ClienteRepository : RepositoryBase<Entidades.Cliente.Cliente>, IClienteRepository
    {
        #region ObterCreditosRelatorio

        public IList<ContaReceber> ObterCreditosRelatorio(IList<int> oidCreditosSelecionados)
        {
            ContaReceber contaReceberAlias = null;
            NotaFiscalEntrada notaFiscalEntradaAlias = null;
            ItemCancelado itemCanceladoAlias = null;

            // Every condition must hold, so a selected id that fails any of them, or matches no
            // row, is left out of the result.
            IList<ContaReceber> listaContasReceber = Session.QueryOver(() => contaReceberAlias)
                .WhereRestrictionOn(() => contaReceberAlias.Oid).IsInG(oidCreditosSelecionados)
                .Where(() => contaReceberAlias.CodigoSituacaoPrevisao != 2)
                .Where(() => contaReceberAlias.CodigoSituacaoPrevisao > 0)
                .Where(() => contaReceberAlias.Valor < 0)
                .Where(() => contaReceberAlias.TipoDocumento.Codigo == 15932)
                .Where(() => contaReceberAlias.ValorPendente < 0)
                .Where(() => contaReceberAlias.CodigoSituacao == 2347)
                .List<ContaReceber>();

            List<int> listaIdDocumento = new List<int>();

            foreach (ContaReceber contaPagar in listaContasReceber)
            {
                listaIdDocumento.Add(contaPagar.OidDocumentoOrigem);
            }

            IList<NotaFiscalEntrada> listaDevolucao = Session.QueryOver(() => notaFiscalEntradaAlias)
                .WhereRestrictionOn(() => notaFiscalEntradaAlias.OidDocumentoOrigem).IsInG(listaIdDocumento)
                .List<NotaFiscalEntrada>();

            foreach (var item in listaDevolucao)
            {
                // Only the first credit with this origin document is labelled, and a later invoice
                // with the same origin overwrites the earlier label.
                ContaReceber credito = listaContasReceber.FirstOrDefault(i => i.OidDocumentoOrigem == item.OidDocumentoOrigem);
                if (credito != null)
                {
                    credito.NotaFiscalEntradaDevolucao = item.Numero.TrimEnd();
                    // Example: number "123  " with series "1 " becomes "123/1".
                    if (item.Serie != string.Empty)
                    {
                        credito.NotaFiscalEntradaDevolucao += "/" + item.Serie.TrimEnd();
                    }
                }
            }

            // This queries with the original selected ids rather than the filtered list. Items of
            // excluded credits find no match below and are ignored.
            IList<ItemCancelado> listaItensCancelados = Session.QueryOver(() => itemCanceladoAlias)
                .WhereRestrictionOn(() => itemCanceladoAlias.OidNotaCredito).IsInG(oidCreditosSelecionados)
                .List<ItemCancelado>();

            foreach (var item in listaItensCancelados)
            {
                ContaReceber credito = listaContasReceber.FirstOrDefault(i => i.Oid == item.OidNotaCredito);
                if (credito != null)
                {
                    // When several cancelled items point to one credit, the last one listed wins.
                    credito.NumeroPedidoCancelado = item.Pedido.Numero;
                }
            }

            return listaContasReceber;
        }

        #endregion
    }
}
