/*
 * Declares the repository contract for e-commerce parameterization, adding one list query driven
 * entirely by a FiltroParametrizacaoEcommerceContract filter object.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using GalraRo.Domain.Orcamento.Entities.Comum;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Comum
{
    [ObjectMap("ParametrizacaoEcommerceRepository")]
    public interface IParametrizacaoEcommerceRepository : IRepositoryBase<ParametrizacaoEcommerce>
    {
        IList<ParametrizacaoEcommerce> ObterParametrizacoesECommerce(FiltroParametrizacaoEcommerceContract filtro);
    }
}
