/*
 * Maps FilialOrcamento onto the same FILIALCAD table as Filial, restricted by the Where clause to
 * rows with a non-empty FILIAL code.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;

namespace GalraRo.Empresa.Repositorios.Mapeamentos
{
	public class FilialOrcamentoMap : ClassMap<FilialOrcamento>
	{
		public FilialOrcamentoMap()
		{
			Table("FILIALCAD");
			DynamicUpdate();
			Where("FILIAL <> ''");
			Cache.ReadWrite();

			Id(m => m.Oid, "OID");
			Map(m => m.Codigo, "FILIAL");
			Map(m => m.Nome, "NOME");
			Map(m => m.Identificador, "CGC");
			Map(m => m.OidEmpresa, "OIDEMPRESA");

			// Pessoa is fetched in the same query by a join, unlike FilialMap's lazy select.
			References<Pessoa>(m => m.Pessoa, "OID")
				.Not.Insert()
				.Not.Update()
				.Fetch.Join();
			Map(m => m.IntegradaComWMS).Formula(@"(ISNULL((SELECT max(1) FROM ADITIVO A JOIN DADOADICIONAL D on A.RDEFINICAO = D.OID AND D.RTIPO = 38588 WHERE A.RITEM = OID),0))")
				.Not.Insert()
				.LazyLoad();
			// Takes the first Pessoa_R row with the same Oid, or an empty string when none exists.
			Map(m => m.RazaoSocial).Formula(@"(ISNULL((SELECT top 1 P.RazaoSocial FROM Pessoa_R P WHERE P.Oid = OID),''))")
				.Not.Insert()
				.LazyLoad();
		}
	}
}
