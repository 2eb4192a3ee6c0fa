/*
 * Maps Deposito and Filial with read-write second-level caching, and with dynamic updates that
 * write only changed columns.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Comum;

namespace GalraRo.Empresa.Repositorios.Mapeamentos
{
	public class DepositoMap : ClassMap<Deposito>
	{
		public DepositoMap()
		{
			Table("DEPFECHCAD");
			DynamicUpdate();
			Cache.ReadWrite();
			// The Codigo key is set by the caller, not generated.
			Id(m => m.Codigo, "DEPOSITO").GeneratedBy.Assigned();
			Map(m => m.Nome, "NOME");
		}
	}

	public class FilialMap : ClassMap<Filial>
	{
		public FilialMap()
		{
			Table("FILIALCAD");
			DynamicUpdate();
			LazyLoad();
			Cache.ReadWrite();

			Id(m => m.Oid, "OID");
			Map(m => m.Codigo, "FILIAL");
			Map(m => m.Nome, "NOME");
			Map(m => m.Identificador, "CGC");
			Map(m => m.OidEmpresa, "OIDEMPRESA");

			// Pessoa shares the Filial's OID column, so this side never writes it, and it loads
			// lazily by a separate select.
			References<Pessoa>(m => m.Pessoa, "OID")
				.Not.Insert()
				.Not.Update()
				.LazyLoad()
				.Fetch.Select();
			// Computed in SQL: 1 if any ADITIVO of this row has a DADOADICIONAL of RTIPO 38588,
			// otherwise 0.
			Map(m => m.IntegradaComWMS).Formula(@"(ISNULL((SELECT max(1) FROM ADITIVO A JOIN DADOADICIONAL D on A.RDEFINICAO = D.OID AND D.RTIPO = 38588 WHERE A.RITEM = OID),0))");

		}
	}
}
