/*
 * Declares the repository contract for e-commerce payment types. Its one query returns mappings
 * between payment forms and document types, selected by a dedicated filter contract rather than
 * loose parameters.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro;
using GalraRo.Financeiro.Contratos;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Financeiro
{
    [ObjectMap("TipoPagamentoECommerceRepository")]
    public interface ITipoPagamentoECommerceRepository : IRepositoryBase<TipoPagamentoECommerce>
    {
        IList<MapeamentoFormaPagamentoTipoDocumentoECommerceContract> ObterMapeamentoFormaPagamentoTipoDocumentoECommerce(FiltroMapeamentoFormaPagamentoTipoDocumentoECommerceContract filtro);
    }
}
