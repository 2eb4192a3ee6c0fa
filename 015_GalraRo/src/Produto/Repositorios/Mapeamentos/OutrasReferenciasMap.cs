/*
 * Maps each OutrasReferencias row of PRODREFCAD to its product, reference and CODIGOBARRAEAN value
 * for NHibernate.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Produto;

namespace GalraRo.Produto.Repositorios.Mapeamentos
{

    public class OutrasReferenciasMap : ClassMap<OutrasReferencias>
    {

        public OutrasReferenciasMap()
        {
            Table("PRODREFCAD");

			// The key is the pair of CODPRO and REFERENCIA, so one product can hold several
			// references.
			CompositeId()
				.KeyReference(m => m.Produto, "CODPRO")
				.KeyProperty(m => m.Referencia, "REFERENCIA");

            Map(m => m.CodigoBarraEAN, "CODIGOBARRAEAN");
        }

    }

}
