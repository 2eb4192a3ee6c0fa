/*
 * Resolves a quote's sales area by trying several sources in the order set by a company-level
 * parameter, and returns the first non-zero area found. The branch is loaded first: its OidEmpresa
 * selects the parameter, and its Oid feeds the branch lookup. The parameter is split on commas
 * into codes: V is the seller, U the user, C the customer and F the branch. The recursive
 * calcularAreaVenda walks these codes by index. Zero means "not found" throughout, so a source
 * returning 0 hands over to the next code, and running out of codes gives 0.
 */
using GalraRo.Domain.Orcamento.Contracts.Venda.AreaVenda;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Vendedor;
using GalraRo.Repositorios.Cliente;
using GalraRo.Regras.Cliente;
using GalraRo.Regras.Comum;
using GalraRo.Regras.Vendedor;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Empresa;
using GalraRo.Repositorios.Vendedor;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Venda.Servicos
{
    public class AreaVendaService : IAreaVendaService
    {
        public int ObterAreaVenda(FiltroAreaVendaContract filtro)
        {
            Func<string, Filial> obterFilial = codigoFilial => DomainBaseNoRules<Filial, IFilialRepository>.Repository.Obter(codigoFilial);
            Func<Filial, int> obterOidDaFilial = _filial => _filial.OidEmpresa;
            Func<string, string[]> obterVetorDePrioridades = stringAreaVenda => stringAreaVenda.Split(',');

            // A missing seller gives a null area, and a lifted comparison with null is false, so
            // this returns 0. An area of 7 or less, or quote type "TRA_OUT", also returns 0 so the
            // next priority is tried.
            Func<string, int?> obterAreaVendaPorVendedor = codigoVendedor =>
            {
                var areaVenda = DomainBase<Entidades.Vendedor.Vendedor, IVendedorRepository, IVendedorRules>.Repository.Obter(codigoVendedor)?.OidAreaVenda;
                var areaVendaDePadraoDoVendedor = 07;
                var retorno = (areaVenda > areaVendaDePadraoDoVendedor && filtro.TipoOrcamento != "TRA_OUT") ? areaVenda : 0;
                return retorno;
            };
            Func<int, int?> obterAreaVendaPorUsuario = codigoUsuario => (int)DomainBaseRepository<Aditivo, IAditivoRepository>.Repository.ObterValorNumerico(codigoUsuario, 20001);
            Func<int, int?> obterAreaVendaPorCliente = codigoCliente => (int)DomainBaseRepository<Aditivo, IAditivoRepository>.Repository.ObterValorNumerico(codigoCliente, 17832);
            // The branch prefers its value under 29661 and falls back to the one under 17832 only
            // when the first is 0.
            Func<int, int?> obterAreaVendaPorFilial = oidFilial =>
            {
                var areaVendaDaFilial = (int)DomainBaseRepository<Aditivo, IAditivoRepository>.Repository.ObterValorNumerico(oidFilial, 29661);
                var areaVendaPadrao = (int)DomainBaseRepository<Aditivo, IAditivoRepository>.Repository.ObterValorNumerico(oidFilial, 17832);
                return areaVendaDaFilial != 0 ? areaVendaDaFilial : areaVendaPadrao;
            };
            
            // Any other code yields 0 and is skipped. Split does not trim, so in "V, C" the second
            // code is " C", which matches nothing.
            Func<string, int, int, int, string, int?> calcularAreaVendaPorTipoDeAtor = (codigoVendedor, codigoUsuario, codigoCliente, oidFilial, tipo)
                => tipo == "V" ? obterAreaVendaPorVendedor(filtro.CodigoVendedor) :
                   tipo == "U" ? obterAreaVendaPorUsuario(filtro.CodigoUsuario) :
                   tipo == "C" ? obterAreaVendaPorCliente(filtro.CodigoCliente) :
                   tipo == "F" ? obterAreaVendaPorFilial(oidFilial) : (int?)0;

            // Declared as null first so that the lambda assigned below can call itself through
            // this variable.
            Func<string, int, int, int, string[], int, int?> calcularAreaVenda = null;

            calcularAreaVenda = (codigoVendedor, codigoUsuario, codigoCliente, oidFilial, vetorDePrioridades, indicePrioridade) =>
            {
                // The end of the vector stops the recursion with 0. Example: with "U,F", a user
                // lookup of 0 moves to index 1, and a branch area of 12 is returned.
                if (indicePrioridade == vetorDePrioridades.Length)
                {
                    return (int?)0;
                }
                var areaVenda = calcularAreaVendaPorTipoDeAtor(codigoVendedor, codigoUsuario, codigoCliente, oidFilial, vetorDePrioridades[indicePrioridade]);
                return (areaVenda == (int?)0) ? calcularAreaVenda(codigoVendedor, codigoUsuario, codigoCliente, oidFilial, vetorDePrioridades, indicePrioridade + 1) : areaVenda;
            };

            var filial = obterFilial(filtro.CodigoFilial);
            var stringAreaVenda = DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("OBTER_AREAVEN_UTILIZADOPOR", obterOidDaFilial(filial));

            Console.WriteLine(stringAreaVenda);

            var vetorDePrioridades = obterVetorDePrioridades(stringAreaVenda);

            var areaVendaCalculada = calcularAreaVenda(filtro.CodigoVendedor, filtro.CodigoUsuario, filtro.CodigoCliente, filial.Oid, vetorDePrioridades, 0);


            // The branch and parameter repositories are both read before any area lookup runs.
            return areaVendaCalculada ?? 0;
        }
    }
}
