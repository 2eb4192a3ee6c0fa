using System.Linq;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Data.Pagging;
using GalraRo.Integracao.Fenix;
using GalraRo.Venda.Contratos.Orcamento.Cliente;

namespace GalraRo.Venda.Repositorios.Orcamento
{
    public class IndicadorRepositoryFenixWrapper : RepositoryBase, IIndicadorRepository
    {
        /// <summary>
        /// Class name used only by Obter to create its session instance; Listar works on the
        /// budget's own class.
        /// </summary>
        private const string IndicadorClasse = "OrcamentoVenda";

        public PageMessage<Indicador> Listar(Entidades.Venda.Orcamento.Orcamento orcamento, FiltrosIndicadorContract filtros)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
                return
                    context.CallInstanceMethodGetPageMessage<Indicador>(orcamento.DynamicInstanceClass, "ObterLista",
                        new object[] {filtros.Todos, filtros.Nome, filtros.CpfCnpj}, "oIndicador",
                        filtros.TamanhoPagina, filtros.NumeroPagina, true, true, false, false, true)._();
        }

        public Indicador Obter(int codigoIndicador)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                var sessionInstanceId = context.CreateSessionInstance(IndicadorClasse, true, true, true)._();
                // Passes only two arguments and no page size or number, unlike Listar, so the list
                // is not shaped by any filter contract.
                var indicadores =
                    context.CallInstanceMethodGetPageMessage<Indicador>(sessionInstanceId, "ObterLista",
                        new object[] { true, null }, "oIndicador")._();

                // Gives null when the result or its Entities is null, the list is empty, or no
                // entity matches; for example codes {3, 7} with codigoIndicador 7 return the
                // second entity, and 5 returns null.
                return indicadores != null && indicadores.Entities != null && indicadores.Entities.Any() ?
                    indicadores.Entities.FirstOrDefault(e => e.Codigo == codigoIndicador) : null;
            }
        }
    }
}
