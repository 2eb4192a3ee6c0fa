/*
 * Maps Pessoa onto PESSOA with lazy loading, read-write caching and a filter that hides OIDs up to
 * 7. The one-to-one Item is loaded at once, and the child collections load lazily. These
 * collections hold addenda, communications, addresses, credit limit history, receivables,
 * classifications and sales orders. Owned collections cascade every change and delete orphans,
 * while receivables and sales orders are read-only.
 */
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Venda;
using FluentNHibernate.Mapping;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
	public class PessoaMap : ClassMap<Pessoa>
	{
		public PessoaMap()
		{
			this.Table("PESSOA");

			this.DynamicUpdate();
			this.LazyLoad();
			this.Where("oid > 7");

			this.Cache.ReadWrite();

			this.Id(m => m.Codigo).Column("OID").GeneratedBy.Assigned();

			this.Map(m => m.CpfCnpj).Column("IDENTIFICADOR");

			this.Map(m => m.RazaoSocial).Column("RAZAOSOCIAL");

			// HasOne without a property reference joins on the primary key, so Item shares
			// Pessoa's OID, and Not.LazyLoad fetches it with a separate select on each Pessoa
			// load.
			this.HasOne(m => m.Item).Not.LazyLoad().Fetch.Select();

			

			// Unlike the collections after it, this one is not Inverse, so NHibernate sets RITEM
			// on the children from this side when saving.
			this.HasMany(m => m.Aditivos).KeyColumn("RITEM").LazyLoad().NotFound.Ignore().Fetch.Select().Cascade.AllDeleteOrphan();
			this.HasMany(m => m.Comunicacoes).KeyColumn("RITEM").Inverse().LazyLoad().NotFound.Ignore().Fetch.Select().Cascade.AllDeleteOrphan();
			this.HasMany(m => m.Enderecos).KeyColumn("RITEM").Inverse().LazyLoad().NotFound.Ignore().Fetch.Select().Cascade.AllDeleteOrphan();

			// Credit limit history always loads ordered by OID.
			this.HasMany(m => m.HistoricoLimiteCredito).KeyColumns.Add("RPESSOA").Inverse().LazyLoad().NotFound.Ignore().Fetch.Select().Cascade.AllDeleteOrphan().OrderBy("OID");
			this.HasMany(m => m.ContasReceber).KeyColumn("RDESTINATARIO").Inverse().LazyLoad().NotFound.Ignore().ReadOnly().Fetch.Select();
			this.HasMany(m => m.Classificacoes).KeyColumn("RITEM").Inverse().LazyLoad().NotFound.Ignore().Fetch.Select().Cascade.AllDeleteOrphan();
			this.HasMany(m => m.PedidosVenda).KeyColumn("CODCLIE").Inverse().LazyLoad().NotFound.Ignore().ReadOnly().Fetch.Select().Cascade.None();


		}
	}
}
