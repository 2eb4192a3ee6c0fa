/*
 * Lists document types whose OidSuper is the given type, ordered by name and mapped to contracts.
 * It first checks that the type is a defined TiposDeTipoDeDocumento value.
 */
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Comum;
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Financeiro;
using GalraRo.Financeiro.Contratos;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Linq;
using System.Collections.Generic;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Financeiro
{
    public class TipoDeDocumentoRepository : RepositoryBase<TipoDeDocumento>, ITipoDeDocumentoRepository
    {
		    public IList<TipoDocumentoContract> Obter(int oidTipo, bool? somenteUtilizadoNaVenda = true)
        {
			// Any oidTipo outside the enum's defined values throws before a query runs.
			if (!(System.Enum.IsDefined(typeof(TiposDeTipoDeDocumento), oidTipo)))
			    throw new DomainLayerException("Parâmero de tipo de documento inválido [" + oidTipo + "]");
		
			TipoDeDocumento tipoDocAlias = null;

			var obj = Session.QueryOver<TipoDeDocumento>(() => tipoDocAlias)
				.Where(()=>tipoDocAlias.OidSuper==oidTipo).OrderBy(()=>tipoDocAlias.Nome).Asc;

            // On by default. The LIKE pattern keeps rows whose CampoObrigatorio has '1' as its
            // third character, e.g. "ab1x" but not "a1bx".
            if (somenteUtilizadoNaVenda.HasValue && somenteUtilizadoNaVenda.Value)
				obj.WhereRestrictionOn(() => tipoDocAlias.CampoObrigatorio).IsLike("__1%");

            var ret = obj.List<TipoDeDocumento>()?.TransformList<TipoDocumentoContract>();
			return ret;
		}
    }
}
