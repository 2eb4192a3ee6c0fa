/*
 * Maps Motivo onto MOTIVOSCAD, keyed by the MOTIVO column, with no id generator set explicitly.
 */
using GalraRo.Entidades.Comum;
using FluentNHibernate.Mapping;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
	public class MotivoMap : ClassMap<Motivo>
	{
		public MotivoMap()
		{
			this.Table("MOTIVOSCAD");

			this.Id(m => m.Codigo).Column("MOTIVO");
						
			this.Map(m => m.Nome).Column("NOME");
		}
	}
}
