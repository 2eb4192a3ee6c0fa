/*
 * Applies an incoming quote contract to the ERP object behind a quote entity, then syncs the
 * entity back from that object. AtualizarDadosOrcamento opens one InvokeContext over the entity's
 * DynamicInstance with the current Fenix session and writes contract values onto the object. It
 * then reads the resulting state into the entity, loads the operation type and recomputes totals.
 * Optional contract fields are written only when supplied, while the observation fields are always
 * overwritten. AtualizarEnderecos uses a separate context to invoke Atualizar on the object's
 * oEndereco.
 */
using GalraRo.Comum;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Regras.Venda.Orcamento;
using Microsoft.CSharp.RuntimeBinder;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Integracao.Fenix;

using SituacaoVenda = GalraRo.Comum.SituacaoVenda;
namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        public void AtualizarDadosOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, OrcamentoContract orcamentoContract)
        {
            using (var svOrcamento = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // A null Situacao leaves the ERP object's current situation untouched, and the
                // entity still receives it from the read-back below.
                if (orcamentoContract.Situacao.HasValue)
                    svOrcamento.Call(i => i.cSituacaoOrcamento = GalraRo.Core.Enums.EnumHelper.GetItemValue(orcamentoContract.Situacao.Value));

                // A null or empty value is skipped, so a blank finality never clears an existing
                // one.
                if (!string.IsNullOrEmpty(orcamentoContract.FinalidadeVenda))
                    svOrcamento.Call(i => i.DefinirFinalidade(orcamentoContract.FinalidadeVenda));

                if (orcamentoContract.DataValidade.HasValue)
                    svOrcamento.Call(i => i.dValidade = orcamentoContract.DataValidade.Value);

                // Transfer quotes never send the customer purchase order to the ERP object.
                if (orcamentoContract.TipoOrcamento != TiposOrcamento.Transferencias)
                {
                    svOrcamento.CallWithouException(i => i.cNumeroPedidoCompraDoCliente = orcamentoContract.PedidoCompraCliente);
                }

                if (orcamentoContract.TipoOperacao.HasValue)
                    svOrcamento.Call(i => i.DefinirValor(orcamentoContract.TipoOperacao.Value), i => i.oTpo);

                // Unlike the fields above, these three are written unconditionally, so a null
                // observation in the contract replaces the stored one.
                svOrcamento.Call(i => i.cObservacaoOrcamento = orcamentoContract.ObservacaoOrcamento);

                svOrcamento.Call(i => i.cObservacaoNF = orcamentoContract.ObservacaoNF);

                svOrcamento.Call(i => i.lUsaObservacaoTextoLivreNF = orcamentoContract.UsarObservacaoTextoLivreNF);

                // This is read back rather than copied from the contract, so the entity matches
                // what the ERP object holds after all writes. GetItemByValue maps the stored value
                // back to SituacaoVenda, reversing the conversion used when writing.
                orcamento.Situacao = svOrcamento.Read(i => GalraRo.Core.Enums.EnumHelper.GetItemByValue(typeof(SituacaoVenda), i.cSituacaoOrcamento));

                orcamento.FinalidadeVenda = svOrcamento.Read(i => i.ObterFinalidade());

                orcamento.CodigoDepositoOrigem = svOrcamento.Read(i => i.ObterDepositoOrigem());

                orcamento.DataValidade = svOrcamento.Read(i => i.dValidade);

                // Only sales quotes refresh VendaComAutorizado. Other types keep their previous
                // value.
                if (orcamento.TipoOrcamento == TiposOrcamento.Venda)
                    orcamento.VendaComAutorizado = svOrcamento.Read(i => i.VerificarVendaComAutorizado());

                // These are copied straight from the contract. For a transfer quote the
                // purchase order is still stored here, even though it was never sent to the ERP.
                orcamento.PedidoCompraCliente = orcamentoContract.PedidoCompraCliente;

                orcamento.ObservacaoNF = orcamentoContract.ObservacaoNF;

                orcamento.ObservacaoOrcamento = orcamentoContract.ObservacaoOrcamento;

                orcamento.UsarObservacaoTextoLivreNF = orcamentoContract.UsarObservacaoTextoLivreNF;

                // Both calls run inside the using block, while the context over the dynamic
                // instance is still open.
                _CarregarTPOOrcamento(orcamento, svOrcamento);

                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void AtualizarEnderecos(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (var svOrcamento = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                svOrcamento.Call(i => i.Atualizar(), i => i.oEndereco);
            }
        }
    }
}
