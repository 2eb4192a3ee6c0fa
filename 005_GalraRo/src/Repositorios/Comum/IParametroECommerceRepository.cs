/*
 * Defines e-commerce parameter access, listing the parameters that match a
 * FiltroParametroECommerce object.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("ParametroECommerceRepository")]
    public interface IParametroECommerceRepository : IRepositoryBase<ParametroECommerce>
    {
        IList<ParametroECommerce> ObterParametrosECommerce(FiltroParametroECommerce filtro);
    }
}
