/*
 * Defines e-commerce market access: a bool check for a market id on a platform oid, and a list
 * filtered by a FiltroConfiguracaoPlataformaECommerceContract.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Domain.Orcamento.Contracts.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("MercadoECommerceRepository")]
    public interface IMercadoECommerceRepository : IRepositoryBase<MercadoECommerce>
    {
        bool ValidarMercadoExiste(int idMercado, int oidPlataforma);
        IList<MercadoECommerce> ObterListaMercadoECommerce(FiltroConfiguracaoPlataformaECommerceContract filtro);
    }
}
