/*
 * Looks up Pessoa records through NHibernate QueryOver queries on the inherited Session, by item
 * code, CPF/CNPJ, classification category, seller name prefix or commercial address. Two methods
 * read the numeric value of an add-on (Aditivo) attached to a franchise's CNPJ; one of them passes
 * that value to FilialOrcamento.Repository to get a branch code. The alias locals set to null are
 * only names used inside the lambdas for the joined entities and are never dereferenced.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Logging;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Dominio.Repositorios;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Repositorios.Empresa;
using GalraRo.Spring.Data;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using NHibernate.Transform;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GalraRo.Repositorios.Comum;

namespace GalraRo.Dominio.Repositorios
{
    public class PessoaRepository : RepositoryBase<Pessoa>, IPessoaRepository
    {
        public int? ObterCodigoAreaVendaFranquia(string cnpjFranquia) 
        {
            Pessoa pessoaAlias = null;
            Aditivo aditivoAlias = null;

            // SingleOrDefault returns null when no add-on matches and throws if several rows match
            // the same CNPJ and category.
            var codigoAditivo = ((this.Session.QueryOver(() => pessoaAlias)
                .JoinAlias(() => pessoaAlias.Aditivos, () => aditivoAlias)
                .Where(() => pessoaAlias.CpfCnpj == cnpjFranquia)
                .Where(() => aditivoAlias.DadoAdicional.Codigo == ((int)CodigosDadoAdicional.AreaVendaPrecoCompraFranquia))))
                .Select(Projections.Property(() => aditivoAlias.ValorNumerico))
                .SingleOrDefault<object>();

            // A missing add-on gives null instead of a code, so callers must handle the no-value
            // case.
            return codigoAditivo == null ? default(int?) : codigoAditivo.ToInt32();

        }

        public String ObterCodigoFilialPromocaoFranquia(string cnpjFranquia)
        {
            Pessoa pessoaAlias = null;
            Aditivo aditivoAlias = null;

            var codigoFilial = ((this.Session.QueryOver(() => pessoaAlias)
                .JoinAlias(() => pessoaAlias.Aditivos, () => aditivoAlias)
                .Where(() => pessoaAlias.CpfCnpj == cnpjFranquia)
                .Where(() => aditivoAlias.DadoAdicional.Codigo == ((int)CodigosDadoAdicional.CodigoFilialPromocaoFranquia))))
                .Select(Projections.Property(() => aditivoAlias.ValorNumerico))
                .SingleOrDefault<object>();

            // The add-on's numeric value is used as the branch code for ObterFilial, and that
            // branch's Codigo string is returned.
            var filial = FilialOrcamento.Repository.ObterFilial(codigoFilial.ToInt32());
            return filial.Codigo;

        }

        public Pessoa Obter(int codigo, bool somenteLeitura = false)
        {
            Pessoa pessoaAlias = null;

            // Matches on the linked Item's Codigo, not on Pessoa.Codigo as ObterPorClassificacao
            // does.
            var query = this.Session.QueryOver(() => pessoaAlias)
                .Where(() => pessoaAlias.Item.Codigo == codigo);

            // Read-only entities are not dirty-checked, so changes made to them are not flushed by
            // the session.
            if (somenteLeitura) query.ReadOnly();
            return query.SingleOrDefault();
        }

        public String ObterRazaoSocial(int oidItem)
        {
            var razaoSocial = this.Session.QueryOver<Pessoa>()
                .Where(x => ((x.Codigo > 0) && (x.Codigo != 7)) && x.Codigo == oidItem)
                .Select(x => x.RazaoSocial)
                    .ReadOnly()
                    .Cacheable()
                    .SingleOrDefault<String>();

            // Null passes through when nothing matched, and trailing spaces are removed.
            return razaoSocial?.TrimEnd();
        }

        public Pessoa ObterPorCpfCnpj(string numeroCpfCnpj)
        {
            // Eleven characters are taken as a bare CPF, so 01234567890 becomes 012.345.678-90
            // with its leading zero kept by the format. Non-digit input makes Convert.ToUInt64
            // throw.
            if (numeroCpfCnpj.Trim().Length == 11) numeroCpfCnpj = Convert.ToUInt64(numeroCpfCnpj).ToString(@"000\.000\.000\-00");

            // A masked CPF is also 14 characters long, so the dot check keeps 123.456.789-01 from
            // being reparsed. Only a bare CNPJ such as 12345678000195 is masked, here to
            // 12.345.678/0001-95.
            if (numeroCpfCnpj.Trim().Length == 14 && !numeroCpfCnpj.Contains("."))
            {
                numeroCpfCnpj = Convert.ToUInt64(numeroCpfCnpj).ToString(@"00\.000\.000\/0000\-00");
            }
           
            Pessoa pessoaAlias = null;

            // Take(1) keeps duplicate CPF/CNPJ rows from making SingleOrDefault throw. With no
            // ordering, which duplicate is returned is not fixed.
            return (this.Session.QueryOver(() => pessoaAlias)
                .Where(() => pessoaAlias.CpfCnpj == numeroCpfCnpj))
                .Take(1).SingleOrDefault();
        }

        public IList<Pessoa> ListarVendedoresPorNome(string nome)
        {
            Pessoa pessoaAlias = null;
            Item itemAlias = null;
            Classificacao classificacaoAlias = null;

            // This is a case-insensitive prefix match on the item name, limited to people who hold
            // the Vendedor category.
            return (this.Session.QueryOver(() => pessoaAlias)
                .JoinAlias(() => pessoaAlias.Item, () => itemAlias)
                .JoinAlias(() => pessoaAlias.Classificacoes, () => classificacaoAlias)
                .WhereRestrictionOn(() => itemAlias.Nome).IsInsensitiveLike(nome, MatchMode.Start)
                .Where(() => classificacaoAlias.Categoria.Codigo == (int)ClassificacaoPessoa.Vendedor)
                .OrderBy(() => itemAlias.Nome).Asc).List();
        }

        public EnderecoPessoa ObterEnderecoComercial(int codigo)
        {
            EnderecoPessoa enderecoAlias = null;
            Item itemAlias = null;
            Classificacao classificacaoAlias = null;
            EnderecoPessoa endereco = null;
            try
            {
                // The session is reconnected before querying when it is not open.
                if (!this.Session.IsOpen) this.Session.Reconnect();
                endereco = (this.Session.QueryOver(() => enderecoAlias)
                .JoinAlias(() => enderecoAlias.Item, () => itemAlias)
                .JoinAlias(() => enderecoAlias.Classificacoes, () => classificacaoAlias)
                .Where(() => classificacaoAlias.Categoria.Codigo == (int)TipoClassificacaoEndereco.Comercial)
                .Where(() => itemAlias.Codigo == codigo))
                .Take(1).SingleOrDefault();
            }
            catch (Exception ex)
            {
                // The failure is logged with the method name and then rethrown, so callers still
                // see it.
                LogHelper.Error<PessoaRepository>($"PessoaRepository.ObterEnderecoComercial(int codigo) - {ex.Message}", ex);
                throw ex;
            }


            return endereco;
        }

        public PageMessage<Pessoa> ListarPessoasPorClassificacao(int oidClassificacao, int numeroPagina = 1, int tamanhoPagina = 200)
        {
            Pessoa pessoaAlias = null;
            Item itemAlias = null;
            Classificacao classificacaoAlias = null;

            // Ordering by item name keeps the rows on each page consistent from one request to the
            // next.
            var query = this.Session.QueryOver(() => pessoaAlias)
                .JoinAlias(() => pessoaAlias.Item, () => itemAlias)
                .JoinAlias(() => pessoaAlias.Classificacoes, () => classificacaoAlias)
                .Where(() => classificacaoAlias.Categoria.Codigo == oidClassificacao)
                .OrderBy(() => itemAlias.Nome).Asc;

            // By default this returns the first page of 200 rows.
            var pessoas = query.Page<Pessoa>(new PageMessage() { ActualPage = numeroPagina, PageSize = tamanhoPagina });

            return pessoas;
        }

        public Pessoa ObterPorClassificacao(int codigo, int codigoCategoria, bool somenteLeitura = true)
        {
            Pessoa pessoaAlias = null;
            Classificacao classificacaoAlias = null;

            var query = this.Session.QueryOver(() => pessoaAlias)
                .JoinAlias(() => pessoaAlias.Classificacoes, () => classificacaoAlias)
                .Where(() => pessoaAlias.Codigo == codigo)
                .Where(() => classificacaoAlias.Categoria.Codigo == codigoCategoria);
            // Unlike Obter, this method defaults to read-only results.
            if (somenteLeitura) query.ReadOnly();
            return query.SingleOrDefault();
        }
    }
}
