/*
 * Declares the repository contract for document types, returning TipoDocumentoContract projections
 * by type oid. The nullable somenteUtilizadoNaVenda flag defaults to true.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro;
using GalraRo.Data;
using GalraRo.Financeiro.Contratos;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Financeiro
{
    [ObjectMap("TipoDeDocumentoRepository")]
    public interface ITipoDeDocumentoRepository : IRepositoryBase<TipoDeDocumento>
    {
        IList<TipoDocumentoContract> Obter(int oidTipo, bool? somenteUtilizadoNaVenda = true);
    }
}
