/*
 * Sets fields on one item of a budget through the budget's dynamic object. Each method opens an
 * InvokeContext on the current Fenix session and the budget's DynamicInstance, finds the item in
 * oItens by its identifier, then acts on it before the context is disposed.
 */
using System;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Venda.Contratos.Orcamento.Transporte;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        #region Funções

        public void DefinirIdCentroCustoItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, int idCentroCusto)
        {
            using (var invokeContext = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                var item = new Object();
                item = invokeContext.Read(i => i.ObterPorId(itemOrcamento.Identificador), i => i.oItens);
                // The cost centre is set on the item found above, and only then is the budget
                // passed to AtualizarTotaisOrcamento, while the context is still open.
                invokeContext.CallWithouException(i => i.DefinirIdCentroCusto(idCentroCusto), i => item);

                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void DefinirTipoEntregaCargaItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, TipoEntregaOrcamentoContract itemOrcamento)
        {
            using (var invokeContext = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                dynamic item = new Object();
                item = invokeContext.Read(i => i.ObterPorID(itemOrcamento.CodigoObjetoItem), i => i.oItens);

                // A missing item can come back as null or as DBNull; either way nothing is set and
                // the contract keeps the caller's values.
                if (item == null || item is System.DBNull)
                {
                    return;
                }

                invokeContext.CallWithouException(i => i.cTipoEntregaExpedicao = itemOrcamento.OpcaoEntrega, i => item);
                invokeContext.CallWithouException(i => i.cCarga = itemOrcamento.Carga, i => item);
                // Both values are read back after assignment, so the contract returns what the
                // item holds rather than what was sent.
                itemOrcamento.OpcaoEntrega = invokeContext.Read(i => i.cTipoEntregaExpedicao, i => item);
                itemOrcamento.Carga = invokeContext.Read(i => i.cCarga, i => item);
            }
        }
        #endregion
    }
}
