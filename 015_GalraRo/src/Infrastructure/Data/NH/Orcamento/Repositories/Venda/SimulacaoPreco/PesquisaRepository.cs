/*
 * Looks up Pesquisa records: the latest for a product code by creation date or by Oid, and the
 * latest expired negotiation per code and supplier through raw SQL. It also deactivates a record
 * by oid. Single-result queries use Take(1) with SingleOrDefault and return null when nothing
 * matches.
 */
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.SimulacaoPreco;
using GalraRo.Entidades.Venda.SimulacaoPreco;
using GalraRo.Spring.Data;
using GalraRo.Spring.Data.NHibernate;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Transform;
using NHibernate.Criterion;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Venda.SimulacaoPreco
{
    public class PesquisaRepository : RepositoryBase<Pesquisa>, IPesquisaRepository
    {
        /// <summary>
        /// Ignores Negociacao and Desativada, unlike ObterUltimaPesquisaPreco, and picks the most
        /// recent CriadoEm.
        /// </summary>
        public Pesquisa ObterUltimaPesquisaPrecoProduto(string codigoProduto)
        {
            var pesquisa = this.Session.QueryOver<Pesquisa>()
                       .Where(x => x.CodigoExterno == codigoProduto)
                       .OrderBy(x => x.CriadoEm).Desc
                       .Take(1)
                       .SingleOrDefault();

            return pesquisa;
        }

        public IList<Pesquisa> obterListaUltimasPesquisaNegociacaoValidas()
        {
            // Keeps negotiation rows that are not deactivated and whose validade is already before
            // GETDATE(). A row is kept only when it has the highest oid among rows sharing its
            // CodigoExterno and rFornecedor.
            var sql = this.Session.CreateSQLQuery(@"SELECT CodigoExterno, Oid
                FROM Pesquisa p1 (NOLOCK)
                WHERE p1.Negociacao = 1
                    AND p1.Desativada = 0
                    AND p1.validade < GETDATE()
                    AND p1.oid = (select max(oid) from Pesquisa p2 (NOLOCK) where p2.CodigoExterno = p1.CodigoExterno and p2.rFornecedor = p1.rFornecedor)");

            // AliasToBean fills only the two selected columns, CodigoExterno and Oid; every other
            // Pesquisa property keeps its default.
            sql.SetResultTransformer(Transformers.AliasToBean(typeof(Pesquisa)));

            var listaNegociacoes = sql.List<Pesquisa>();

            return listaNegociacoes;
        }

        /// <summary>
        /// Takes non-negotiation, non-deactivated rows for the code and picks the highest Oid
        /// rather than the latest CriadoEm.
        /// </summary>
        public Pesquisa ObterUltimaPesquisaPreco(string CodigoExterno)
        {
            Pesquisa pesquisaAlias = null;
            var pesquisa = this.Session.QueryOver<Pesquisa>(() => pesquisaAlias)
                .Where(() => pesquisaAlias.Negociacao == 0)
                .Where(() => pesquisaAlias.Desativada == 0)
                .Where(() => pesquisaAlias.CodigoExterno == CodigoExterno)
                .OrderBy(() => pesquisaAlias.Oid).Desc
                .Take(1).SingleOrDefault();

            return pesquisa;
        }

        /// <summary>
        /// Loads the row through the static repository accessor, sets Desativada to 1, then saves
        /// it and calls Flush on it within this call.
        /// </summary>
        public void DesativarPesquisaOriginal(int oidPesquisa)
        {
            Pesquisa pesquisa = DomainBaseRepository<Pesquisa, IPesquisaRepository>.Repository.Get(oidPesquisa);
            pesquisa.Desativada = 1;
            pesquisa.SaveOrUpdate();
            pesquisa.Flush();
        }
    }
}
