/*
 * Lists product lots for a filter and pairs the page of lots with overall totals from a separate
 * repository query, plus sums taken over only the returned page. Both methods run in a read-only,
 * read-uncommitted transaction. Both throw RegisterNotFoundException when the page is null or
 * empty, so callers never receive an empty result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Entidades.Produto.Preco;
using GalraRo.Produto.Contratos.Lote;
using GalraRo.Repositorios.Produto.Lote;
using GalraRo.Spring.Data;
using Spring.Transaction.Interceptor;
using GalraRo.Core;

namespace GalraRo.Produto.Servicos
{
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class LoteService : ILoteService
    {
        /// <summary>
        /// ReadUncommitted lets these queries see rows that other transactions have not yet
        /// committed, so totals may include changes still in progress.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public ListarLotesProdutoContract ListarLotesProduto(FiltrosListarLotesProdutoConsultaContract filtros)
        {
            var retorno =  DomainBaseNoRules<LoteProduto, ILoteProdutoRepository>.Repository.Listar(filtros);
            // A null or empty page ends the call before the totals query runs.
            if(retorno == null || !retorno.HasEntities)
                throw new RegisterNotFoundException();


            // Totais come from ObterTotais over the whole filter, while the fields ending in
            // Pagina sum only this page's rows, so the two differ whenever the results span more
            // than one page.
            return new ListarLotesProdutoContract
            {
                Lotes = retorno.Transform<PageMessage<LoteProdutoConsultaContract>>(),
                Totais = DomainBaseNoRules<LoteProduto, ILoteProdutoRepository>.Repository.ObterTotais(filtros),
                QuantidadeSaidaLotePagina = retorno.Entities.Sum(i => i.QuantidadeSaidaLote),
                QuantidadeReservaLotePagina = retorno.Entities.Sum(i => i.QuantidadeReservaLote),
                QuantidadeDisponivelVendaPagina = retorno.Entities.Sum(i => i.QuantidadeDisponivelVenda),
                QuantidadeBloqueadoVendaPagina = retorno.Entities.Sum(i => i.QuantidadeBloqueadoVenda)
            };
        }



        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public ListarLotesReservadosProdutoContract ListarLotesReservados(FiltrosListarLotesProdutoConsultaContract filtros)
        {
            var retorno =  DomainBaseNoRules<LoteProduto, ILoteProdutoRepository>.Repository.ListarLotesReservados(filtros);
            if(retorno == null || !retorno.HasEntities)
                throw new RegisterNotFoundException();
            var listaLotes = new List<string>();
            string varGlobal;
            // Counts distinct lot codes on the page: for lots A, B, A the list ends as [A, B] and
            // QuantidadeLotesPagina is 2. A null or empty code is added on each occurrence,
            // because even when found it still passes the IsNullOrEmpty test.
            foreach (var lote in retorno.Entities)
            {
                varGlobal = listaLotes.FirstOrDefault(i => i == lote.Lote);
                if (string.IsNullOrEmpty(varGlobal))
                    listaLotes.Add(lote.Lote);
            }

            var resultado = new ListarLotesReservadosProdutoContract
            {
                Lotes = retorno.Transform<PageMessage<LoteReservadoProdutoConsultaContract>>(),
                Totais = DomainBaseNoRules<LoteProduto, ILoteProdutoRepository>.Repository.ObterTotaisReservaConsulta(filtros),
                QuantidadeLotesPagina = listaLotes.Count,
                QuantidadeSaidaLotePagina = retorno.Entities.Sum(i => i.Quantidade.ToDouble()),
                QuantidadeCaixasSaidaLotePagina = retorno.Entities.Sum(i => i.Caixas),
                QuantidadeReservaLotePagina = retorno.Entities.Sum(i => i.Reservado),
                QuantidadeCaixasReservaLotePagina = retorno.Entities.Sum(i => i.CaixasReservado)
            };

            return resultado;
        }
    }
}
