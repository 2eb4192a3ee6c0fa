/*
 * Applies a carrier choice from a contract to a quote through an InvokeContext bound to the
 * current Fenix session and the quote's dynamic instance, then reloads the quote's carrier data
 * from the repository. The calls run in a fixed order: carrier, redispatch carrier, freight type,
 * optional delivery route, then optional freight-cost apportioning.
 */
using System;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Spring.Data;
using ObjectBase = GalraRo.Core.ObjectBase;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using Spring.Data.NHibernate;
using Spring.Aop.Framework;
using Spring.Context;
using Spring.Context.Support;
using GalraRo.Integracao.Fenix;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;

using Newtonsoft.Json.Linq;


namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        public void DefinirTransportadora(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, TransportadoraOrcamentoContract transportadora, bool importacaoMarketPlace = false)
        {
            using (var i = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                i.Call(o => o.DefinirValor(transportadora.CodigoTransportadora), o => o.oTransportadora, true, false, null, true);
                i.Call(o => o.DefinirValor(transportadora.CodigoTransportadoraRedespacho), o => o.oTransportadoraRedespacho, true, false, null, true);
                // A null or empty TipoFrete falls back to "0".
                i.Call(o => o.DefinirTipo(!String.IsNullOrEmpty(transportadora.TipoFrete) ? transportadora.TipoFrete : "0"), o => o.oFrete, true, false, null, true);
                // When no route code is given, this call is skipped and the method sets no route.
                if (!String.IsNullOrEmpty(transportadora.CodigoRoteiroEntrega)) i.Call(o => o.DefinirRoteiroEntrega(transportadora.CodigoRoteiroEntrega, importacaoMarketPlace), o => o.oEndereco, true, false, null, true);

                // Cost apportioning runs only when editing is enabled and the carrier code in
                // orcamento.Transportadora matches the requested carrier; that value is read
                // before the reload below.
                if (transportadora.HabilitaEdicaoCustoFrete && orcamento.Transportadora.Transportadora.Codigo == transportadora.CodigoTransportadora)
                    i.Call(o => o.DefinirRatearCustoFrete(transportadora.ValorCustoFrete), true, false, null, true);

                // Replaces the entity's carrier data with what the repository returns, so callers
                // see the state after the calls above.
                orcamento.Transportadora = GalraRo.Spring.Data.DomainBase<GalraRo.Entidades.Venda.Orcamento.Orcamento, GalraRo.Repositorios.Venda.Orcamento.IOrcamentoRepository, IOrcamentoRules>.Repository.ObterTransportadora(orcamento);
            }
        }
    }
}
