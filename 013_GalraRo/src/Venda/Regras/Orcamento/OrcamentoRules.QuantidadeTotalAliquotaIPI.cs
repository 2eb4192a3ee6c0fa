using System.Collections.Generic;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Entidades.Comum;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Integracao.Fenix;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        #region Genericos

        #region "[Itens]"

        #region "DefinirAdquirirQuantidadeTotalItemOrcamento(Orcamento, ItemOrcamento, bool)"

        /// <summary>
        /// Define se a quantidade total do item do orçamento será adquirida
        /// </summary>
        /// <param name="orcamento">Orcamento</param>
        /// <param name="itemOrcamento">Item do Orcamento</param>
        /// <param name="adquirirQuantidadeTotal">Indica se a quantidade total será adquirida</param>
        public void DefinirAdquirirQuantidadeTotalItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, bool adquirirQuantidadeTotal)
        {
            //Usando o Fenix para ler e Navegar no objeto
            using (InvokeContext fenix = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                var oItemOrcamento = new object();

                // The item is looked up in the engine's item list by the entity's identifier.
                oItemOrcamento = fenix.Read(i => i.ObterPorId(itemOrcamento.Identificador), i => i.oItens);

                // The engine takes the flag as 1 for buying the full quantity and 0 otherwise.
                fenix.CallWithouException(i => i.nComprarTotal = adquirirQuantidadeTotal ? 1 : 0, i => oItemOrcamento);
                       
                //Define a Encomenda do item
                if (!fenix.Call(i => i.ObterEncomenda() == 1, i => oItemOrcamento, true, false, null, true) && GalraRo.Spring.Data.DomainBase<GalraRo.Entidades.Comum.Parametro, GalraRo.Repositorios.Comum.IParametroRepository, GalraRo.Regras.Comum.IParametroRules>.Repository.ObterParametro("TRATAR_VENDAS_SOB_ENCOMENDA") != "1")
                    fenix.CallWithouException(i => i.DefinirEncomenda(2), i => oItemOrcamento);

                // Totals are recalculated after the flag and any special-order change reach the
                // engine, so they reflect both.
                AtualizarTotaisOrcamento(orcamento);
                // The entity flag is set only after the engine calls complete.
                itemOrcamento.AdquirirQuantidadeTotal = adquirirQuantidadeTotal; 
            }           
        }

        #endregion "DefinirAdquirirQuantidadeTotalItemOrcamento(Orcamento, ItemOrcamento, bool)"

        #region "DefinirAliquotaIPIItemOrcamento(Orcamento, ItemOrcamento, double?)"

        /// <summary>
        /// Define aliquota do IPI
        /// </summary>
        /// <param name="orcamento">Orcamento</param>
        /// <param name="itemOrcamento">Item do Orcamento</param>
        /// <param name="aliquota">Aliquota do IPI do Item</param>
        public void DefinirAliquotaIPIItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, double? aliquota)
        {
            //Usando o Fenix para ler e Navegar no objeto
            using (InvokeContext fenix = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                var oItemOrcamento = new object();
                oItemOrcamento = fenix.Read(i => i.ObterPorId(itemOrcamento.Identificador), i => i.oItens);

                // A null rate is sent as zero, so clearing the rate sets the item's IPI rate to 0
                // rather than leaving it unchanged.
                fenix.CallWithouException(i => i.nAliquotaIPI = aliquota.GetValueOrDefault() , i => oItemOrcamento);
                
                // The rate is read back from the engine instead of copied from the argument, so
                // the entity keeps the value the engine stored.
                itemOrcamento.AliquotaIPI = fenix.Read(i => i.nAliquotaIPI, i => oItemOrcamento);
                // The IPI value is read from the engine after the new rate is set there.
                itemOrcamento.ValorIPI = fenix.Read(i => i.nValorIPI, i => oItemOrcamento);

                AtualizarTotaisOrcamento(orcamento);
            }
        }

        #endregion "DefinirAliquotaIPIItemOrcamento(Orcamento, ItemOrcamento, double?)"
        #endregion "[Itens]"

        #endregion
    }
}
