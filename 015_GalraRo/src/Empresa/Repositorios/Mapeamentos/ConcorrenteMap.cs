/*
 * Maps Concorrente from CONCORRENTE_V, with the OID column as the Codigo key plus NOME and
 * UTILIZAR_CONCORRENTE_POR_CLASSIFICACAO.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Empresa;

namespace GalraRo.Empresa.Repositorios.Mapeamentos
{
	public class ConcorrenteMap : ClassMap<Concorrente>
	{
		public ConcorrenteMap()
		{
			Table("CONCORRENTE_V");
			Id(m => m.Codigo, "OID");
			Map(m => m.Nome, "NOME");
			Map(m => m.UtilizarConcorrentePorClassificacao, "UTILIZAR_CONCORRENTE_POR_CLASSIFICACAO");
		}
	}
}
