/*
 * Reads sellers (Vendedor) in two ways: through NHibernate queries on the inherited Session, and
 * through InvokeContext calls against the Fenix integration under the "Vendedor" or
 * "VendedorRelacionado" class names. Session methods filter, join and project with QueryOver and
 * return entities, strings, booleans or contracts. Fenix methods clear the filter state, add
 * filters keyed by enum values and then call BuscarLista, which the context turns into entity
 * lists or pages. The related-sellers list is also kept in the application cache, so later calls
 * reuse the first result.
 */
namespace GalraRo.Vendedor.Repositorios {
	#region Using

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Linq.Expressions;
	using GalraRo.Comum.Contratos;
	using GalraRo.Data.Pagging;
	using GalraRo.Integracao.Fenix;
	using GalraRo.Spring.Data;
	using GalraRo.Spring.Data.NHibernate;
	using GalraRo.Web.Cache;
	using Newtonsoft.Json;
	using NHibernate;
	using NHibernate.Criterion;
	using NHibernate.SqlCommand;
	using NHibernate.Transform;
	using Entidades = GalraRo.Entidades.Vendedor;
	using Repositorios = GalraRo.Repositorios.Vendedor;
	using System.Data;
	using System.Data.SqlClient;
	using GalraRo.Vendedor.Contratos;
	using GalraRo.Core;
	using GalraRo.Entidades.Comum;

	#endregion Using

	public class VendedorRepository : RepositoryBase<Entidades.Vendedor>, Repositorios.IVendedorRepository {
		#region Members

		/// <summary>
		/// Class names passed to InvokeContext to pick which Fenix object the calls go to.
		/// </summary>
		private const string VendedorClasse = "Vendedor";
		private const string VendedorRelacionadoClasse = "VendedorRelacionado";

		#endregion

		#region Public Methods
		/// <summary>
		/// True only when a seller with codigoVendedor exists whose manager has codigoGerente; the
		/// row count is compared with zero, so an unmatched pair gives false.
		/// </summary>
		public bool GerenteVendedor(string codigoGerente, string codigoVendedor) {
			return Session.QueryOver<Entidades.Vendedor>()
				.Where(q => q.Codigo == codigoVendedor)
				.Where(q => q.Gerente.Codigo == codigoGerente)
				.Select(Projections.RowCount())
				.Cacheable()
				.SingleOrDefault<int>() > 0;
		}

		/// <summary>
		/// True when at least one seller has codigoVendedor as its manager, meaning that seller
		/// manages someone.
		/// </summary>
		public bool Gerente(string codigoVendedor) {
			return Session.QueryOver<Entidades.Vendedor>()
				.Where(q => q.Gerente.Codigo == codigoVendedor)
				.Select(Projections.RowCount())
				.Cacheable()
				.SingleOrDefault<int>() > 0;
		}

		/// <summary>
		/// Each filter is added only when its argument asks for it: a null or blank branch, or a
		/// null relaciona, leaves that column unfiltered. trazerInativos defaults to false, which
		/// keeps only rows whose Inativo is false or null; passing true or null returns inactive
		/// sellers too.
		/// </summary>
		public IList<VendedorContract> Obter(string codigoFilial = null, bool? relaciona = null, bool? trazerInativos = false) {
			var consulta = Session.QueryOver<Entidades.Vendedor>()
				.OrderBy(x => x.Nome).Asc;
			if (codigoFilial != null && !string.IsNullOrWhiteSpace(codigoFilial)) consulta.Where(x => x.Filial.Codigo == codigoFilial);
			if (relaciona.HasValue) {
				// Relaciona is stored as the text flag "S" or "N", so true and false map to those
				// two values.
				if (relaciona.Value) consulta.Where(x => x.Relaciona == "S");
				if (!relaciona.Value) consulta.Where(x => x.Relaciona == "N");
			}
			if (trazerInativos.HasValue && !trazerInativos.Value) {
				consulta.Where(x => x.Inativo == false || x.Inativo == null);
			}

			var vendedor = consulta.List();
			return vendedor?.TransformList<VendedorContract>();
		}

		/// <summary>
		/// Filters are cleared first so that only this call's code and name reach BuscarLista;
		/// empty or null fields add no filter, and the result is paged by the page size and number
		/// in filtros.
		/// </summary>
		public PageMessage<Entidades.Vendedor> Listar(FiltrosListarVendedoresContract filtros) {
			using (var contexto = new InvokeContext(FenixSession.GetCurrent(), VendedorClasse)) {
				contexto.Call(i => i.LimparFiltro());

				if (!String.IsNullOrEmpty(filtros.Codigo)) {
					contexto.Call(i => i.AdicionarFiltro(i.oEnum.Enum_CodigoVendedor(), filtros.Codigo));
				}
				if (!String.IsNullOrEmpty(filtros.Nome)) {
					contexto.Call(i => i.AdicionarFiltro(i.oEnum.Enum_NomeVendedor(), filtros.Nome));
				}
				return contexto.List<Entidades.Vendedor>((o, c) => o.BuscarLista(), filtros.TamanhoPagina, filtros.NumeroPagina);
			}
		}

		/// <summary>
		/// Returns null rather than an empty list when the context yields no result.
		/// </summary>
		public IList<Entidades.Vendedor> ListarPorFilial(String codigoFilial) {
			using (var contexto = new InvokeContext(FenixSession.GetCurrent(), VendedorClasse)) {
				var resultado = contexto.List<Entidades.Vendedor>((o, c) => {
					o.LimparFiltro();
					o.AdicionarFiltro(o.oEnum.Enum_CodigoFilial(), codigoFilial);
					return o.BuscarLista();
				});
				return resultado?.Entities.ToList();
			}
		}

		/// <summary>
		/// Case-insensitive prefix match on the seller's own Nome: "ana" finds "Ana Paula" but not
		/// "Mariana".
		/// </summary>
		public IList<Entidades.Vendedor> ListarPorNome(String nome) {
			GalraRo.Entidades.Vendedor.Vendedor vendedorAlias = null;
			return Session.QueryOver(() => vendedorAlias)
				.WhereRestrictionOn(() => vendedorAlias.Nome)
				.IsInsensitiveLike(nome, MatchMode.Start).List();

		}

		/// <summary>
		/// Same prefix match, but on the name of the Item reached through the seller's Pessoa, so
		/// two inner joins are needed.
		/// </summary>
		public IList<Entidades.Vendedor> ListarPorNomePessoa(string nome) {
			Pessoa pessoaAlias = null;
			Entidades.Vendedor vendedorAlias = null;
			GalraRo.Entidades.Comum.Item itemAlias = null;
			return Session.QueryOver(() => vendedorAlias)
				.JoinAlias(() => vendedorAlias.Pessoa, () => pessoaAlias)
				.JoinAlias(() => pessoaAlias.Item, () => itemAlias)
				.WhereRestrictionOn(() => itemAlias.Nome)
				.IsInsensitiveLike(nome, MatchMode.Start).List();
		}

		/// <summary>
		/// A null or empty code adds no manager filter, so the call then lists every seller the
		/// Fenix object returns.
		/// </summary>
		public IList<Entidades.Vendedor> ListarSubordinadosVendedor(String codigoVendedor) {
			using (var contexto = new InvokeContext(FenixSession.GetCurrent(), VendedorClasse)) {
				var resultado = contexto.List<Entidades.Vendedor>((o, c) => {
					o.LimparFiltro();
					if (!String.IsNullOrEmpty(codigoVendedor)) {
						o.AdicionarFiltro(o.oEnum.Enum_CodigoVendedorGerente(), codigoVendedor);
					}
					return o.BuscarLista();
				});
				return resultado?.Entities.ToList();
			}
		}

		/// <summary>
		/// The branch filter is always added, even when codigoFilial is null; only the manager
		/// filter is optional.
		/// </summary>
		public IList<Entidades.Vendedor> ListarSubordinadosVendedorPorFilial(String codigoVendedor, object codigoFilial) {
			using (var contexto = new InvokeContext(FenixSession.GetCurrent(), VendedorClasse)) {
				var resultado = contexto.List<Entidades.Vendedor>((o, c) => {
					o.LimparFiltro();
					o.AdicionarFiltro(o.oEnum.Enum_CodigoFilial(), codigoFilial);

					if (!String.IsNullOrEmpty(codigoVendedor)) {
						o.AdicionarFiltro(o.oEnum.Enum_CodigoVendedorGerente(), codigoVendedor);
					}
					return o.BuscarLista();
				});
				return resultado?.Entities.ToList();
			}
		}

		/// <summary>
		/// The Fenix call runs only when the cache has no entry; later calls get the stored list.
		/// </summary>
		public IList<Entidades.Vendedor> ListarVendedoresRelacionados() {
			return ApplicationCache.Cachear(() => {
				using (var contexto = new InvokeContext(FenixSession.GetCurrent(), VendedorRelacionadoClasse)) {
					var resultado = contexto.List<Entidades.Vendedor>((o, c) => o.BuscarLista());
					return resultado?.Entities.ToList();
				}
			});
		}
		public Entidades.Vendedor Obter(string codigo) {
			return Session.QueryOver<Entidades.Vendedor>()
				.Where(q => q.Codigo == codigo)
				.Cacheable()
				.SingleOrDefault();
		}

		/// <summary>
		/// The query runs only for codigoPessoa greater than 7; for 7 or less the method returns
		/// null without touching the database.
		/// </summary>
		public Entidades.Vendedor Obter(double codigoPessoa) {
			Entidades.Vendedor pessoa = null;
			if (codigoPessoa > 7) {
				pessoa = Session.QueryOver<Entidades.Vendedor>()
				.Where(q => q.Pessoa.Codigo == codigoPessoa)
				.Cacheable()
				.SingleOrDefault();
			}
			return pessoa;
		}

		/// <summary>
		/// Takes email communications of the seller that belong to the seller's own Pessoa, sorted
		/// by Tipo and then Codigo, and returns the first Valor, or null when none match.
		/// </summary>
		public string ObterEmailPrincipal(string codigoVendedor) {
			GalraRo.Entidades.Vendedor.Vendedor vendedorAlias = null;
			GalraRo.Entidades.Comum.Comunicacao comunicacaoAlias = null;

			return Session.QueryOver(() => vendedorAlias)
				.JoinAlias(() => vendedorAlias.Comunicacoes, () => comunicacaoAlias)
				.Where(() => vendedorAlias.Codigo == codigoVendedor)
				.Where(() => comunicacaoAlias.Item.Codigo == vendedorAlias.Pessoa.Codigo)
				.WhereRestrictionOn(() => comunicacaoAlias.Tipo).IsIn(new List<Comum.TipoComunicacao>() { Comum.TipoComunicacao.EmailComunicacao, Comum.TipoComunicacao.EmailIntranet })
				.Select(Projections.Property(() => comunicacaoAlias.Valor))
				.OrderBy(() => comunicacaoAlias.Tipo).Asc
				.OrderBy(() => comunicacaoAlias.Codigo).Asc
				.Take(1).SingleOrDefault<string>();
		}
		/// <summary>
		/// Take(1) makes sure only one row comes back even if several sellers share the same value.
		/// </summary>
		public Entidades.Vendedor ObterPorSenha(string senha) {
			return Session.QueryOver<Entidades.Vendedor>()
				.Where(q => q.SenhaVendedor == senha)
				.Cacheable()
				.Take(1)
				.SingleOrDefault();
		}
		#endregion Public Methods
	}
}
