/*
 * Lists the codes, in ascending order, of every branch that has the additional-data value 33258
 * set to "S" on its own record. The list goes back in a ResultadoOperacao, and any query exception
 * becomes ErroDesconhecido. The input type has no members, so the query takes no filters beyond
 * that flag.
 */
using GalraRo.Core;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using System;
using System.Collections.Generic;

namespace GalraRo.Application.Orcamento.CasosDeUso.Pedido.ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase
{
    public class ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento : IObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento
    {
        public ResultadoOperacao<ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoOutput> Executar(ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoInput input, ISession session)
        {
            try
            {
                // The alias stays null at run time; NHibernate uses the lambda only to refer to
                // the outer branch inside the subquery.
                FilialOrcamento filialAlias = null;

                // The EXISTS subquery is correlated on the branch's Oid, so a branch qualifies
                // only if its own Aditivo row for that definition holds exactly "S".
                var filiais = session.QueryOver(() => filialAlias)
                                        .WithSubquery
                                            .WhereExists(QueryOver.Of<Aditivo>()
                                                                .Where(a => a.DadoAdicional.Codigo == 33258) // Exibir Quantidade Estoque Grid Orcamento
                                                                .Where(a => a.OidItem == filialAlias.Oid)
                                                                .Where(a => a.ValorTexto == "S")
                                                                .Select(a => a.Codigo))
                                        .Select(f => f.Codigo)
                                        .OrderBy(f => f.Codigo).Asc
                                        .ReadOnly()
                                        .List<string>();

                return ResultadoOperacao<ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoOutput>.Sucesso(new ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoOutput
                {
                    Filiais = filiais
                });
            }
            catch (Exception ex)
            {
                return ResultadoOperacao<ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoOutput>.ErroDesconhecido(ex);
            }
        }
    }

    public class ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoInput
    {

    }

    public class ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoOutput
    {
        /// <summary>
        /// Branch codes sorted ascending; empty when no branch has the flag.
        /// </summary>
        public IList<string> Filiais { get; set; }
    }
}
