/*
 * Both methods open an InvokeContext over the current FenixSession and the Orcamento's
 * DynamicInstance, and send each call through o.Call to the sub-object picked by its second
 * lambda. Authorised-person settings go to oClienteAutorizado, and the grace setting goes to
 * oCarenciaParcela under oParcelamento, after which the Parcelamento is read again from the
 * repository.
 */
using Spring.Collections.Generic;
using Spring.Context;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using GalraRo.Core.Exceptions;
using GalraRo.Web;
using GalraRo.Integracao.Fenix;
using GalraRo.Core;
using GalraRo.Spring.Data;

namespace GalraRo.Venda.Regras.Orcamento
{
    /// <summary>
    ///  Nome: OrcamentoRules
    ///  Descrição: Classe para armazenar as regras de negócio
    /// </summary>
    public partial class OrcamentoRules : GalraRo.Regras.Venda.Orcamento.IOrcamentoRules
    {
        public void DefinirAutorizado(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento,
            GalraRo.Venda.Contratos.Orcamento.Autorizado.DefinirAutorizadoEntradaContract definirAutorizado)
        {
            using (InvokeContext o = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // Client codes of 7 or less are rejected before any call reaches the dynamic
                // instance.
                if (orcamento.Cliente.Codigo <= 7)
                {
                    throw new DomainLayerException("Selecione o cliente antes de definir o Autorizado");
                }
                // The client is set on oClienteAutorizado first, then the password or code step,
                // then the observation, in that order.
                o.Call((dynamic i) => i.DefinirCliente(orcamento.Cliente.Codigo), (dynamic i) => i.oClienteAutorizado, true, false, null, true);
                // A non-empty Senha takes precedence, and CodigoAutorizado is then ignored.
                if (!string.IsNullOrEmpty(definirAutorizado.Senha))
                    o.Call((dynamic i) => i.Autorizar(definirAutorizado.Senha), (dynamic i) => i.oClienteAutorizado, true, false, null, true);
                else
                    o.Call((dynamic i) => i.DefinirAutorizado(definirAutorizado.CodigoAutorizado), (dynamic i) => i.oClienteAutorizado, true, false, null, true);
                o.Call((dynamic i) => i.DefinirObservacao(definirAutorizado.Observacao), (dynamic i) => i.oClienteAutorizado, true, false, null, true);
            }
        }
        public void DefinirCarenciaPlanoPagamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, int? codigoCarencia)
        {
            using (InvokeContext o = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // Only a value above 7 is set: null or 5 clears the carência properties, while 12
                // is passed to DefinirValor.
                if (codigoCarencia.HasValue && codigoCarencia.Value > 7)
                    o.Call((dynamic i) => i.DefinirValor(codigoCarencia), (dynamic i) => i.oParcelamento.oControlePlanodePagamento.oCarenciaParcela, true, false, null, true);
                else
                    o.Call((dynamic i) => i.LimparPropriedades(), (dynamic i) => i.oParcelamento.oControlePlanodePagamento.oCarenciaParcela, true, false, null, true);

                // Parcelamento is read again after the change, still inside the context, so the
                // entity holds the plan as it stands after the new grace setting.
                orcamento.Parcelamento = DomainBase<GalraRo.Entidades.Venda.Orcamento.Orcamento, GalraRo.Repositorios.Venda.Orcamento.IOrcamentoRepository, GalraRo.Regras.Venda.Orcamento.IOrcamentoRules>.Repository.ObterParcelamento(orcamento);
            }
        }
    }
}
