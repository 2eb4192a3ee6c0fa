/*
 * Writes delivery dates and an out-of-stock product description onto one item of a budget held as
 * a dynamic object. Each method opens an InvokeContext over the current Fenix session and the
 * budget's dynamic instance. It finds the item in the budget's oItens collection by the entity's
 * Identificador, then acts on that dynamic item.
 */
using System;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Entidades.Venda.Orcamento;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        public void DefinirDataMarcadaEntregaItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, DateTime? dataMarcadaEntrega)
        {
            using (InvokeContext i = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                dynamic item = new object();
                // The lookup runs ObterPorId against the oItens collection, and later calls target
                // this returned item through the x => item selector.
                item = i.Read(o => o.ObterPorId(itemOrcamento.Identificador), o => o.oItens);

                // A null date clears the field through LimparData with the field's name rather
                // than assigning a value.
                if (dataMarcadaEntrega.HasValue)
                    i.CallWithouException(o => o.dEntregaMarcada = dataMarcadaEntrega.Value, x => item);
                else
                    i.CallWithouException(o => o.LimparData("dEntregaMarcada"), x => item);

                // Both dates are read back from the dynamic item instead of copied from the
                // argument, so the entity ends up holding what the item stored after the write.
                itemOrcamento.DataMarcadaEntrega = i.Read(o => o.dEntregaMarcada, x => item);
                itemOrcamento.DataPrevisaoEntrega = i.Read(o => o.dPrevisaoEntrega, x => item);
            }
        }

        public void DefinirDataPrevisaoEntregaItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, DateTime? dataPrevisaoEntrega)
        {
            using (InvokeContext i = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                dynamic item = new object();
                item = i.Read(o => o.ObterPorId(itemOrcamento.Identificador), o => o.oItens);

                if (dataPrevisaoEntrega.HasValue)
                    i.CallWithouException(o => o.dPrevisaoEntrega = dataPrevisaoEntrega.Value, x => item);
                else
                    i.CallWithouException(o => o.LimparData("dPrevisaoEntrega"), x => item);

                // Only the forecast date is refreshed here, and the agreed date on the entity is
                // left as it was.
                itemOrcamento.DataPrevisaoEntrega = i.Read(o => o.dPrevisaoEntrega, x => item);
            }
        }

        public void DefinirDescricaoProdutoForaEstoqueItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, string descricao)
        {
            using (InvokeContext i = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                dynamic item = new object();
                item = i.Read(o => o.ObterPorId(itemOrcamento.Identificador), o => o.oItens);

                // The description goes to the item's oProduto, and nothing is copied back into
                // itemOrcamento.
                i.CallWithouException(o => o.DefinirNovaDescricao(descricao), x => item.oProduto);
            }
        }
    }
}
