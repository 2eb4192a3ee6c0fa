/*
 * Maps TipoDeposito onto TIPODEPCAD with caching and a CODTIPO key set by the caller;
 * AtualizaReserva converts through SimNaoType.
 */
using FluentNHibernate.Mapping;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using GalraRo.Entidades.Empresa;

namespace GalraRo.Empresa.Repositorios.Mapeamentos
{
	public class TipoDepositoMap : ClassMap<TipoDeposito>
	{
		public TipoDepositoMap()
		{
			Table("TIPODEPCAD");
			DynamicUpdate();
			Cache.ReadWrite();
			Id(m => m.Codigo, "CODTIPO").GeneratedBy.Assigned();
			Map(m => m.Descricao, "DESCRICAO");
			Map(m => m.AtualizaReserva, "ATUALRES").CustomType<SimNaoType>();
		}
	}
}
