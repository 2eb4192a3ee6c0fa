/*
 * Marks budget lines whose product still has a pending delivery for the budget's client with a
 * critical "Entrega pendente" alert. The step does nothing unless a source system is set and
 * EXIBIR_MSG_ALERTA_ENTREGA_PENDENTE_ORCAMENTO equals S. When it runs, it looks up pending items
 * for all line codes in one call and changes the matching lines in place.
 */
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ListarPendentesEntregaPorClienteProdutosUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Parametro.ObterParametroUseCase;
using System;
using System.Linq;
using GalraRo.Entidades.Venda;
using GalraRo.Core;
using GalraRo.Infrastructure.CC.Core;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Venda;
using GalraRo.Comum;
using static GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ListarPendentesEntregaPorClienteProdutosUseCase.ListarPendentesEntregaPorClienteProdutos;
using NHibernate;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarAlertasEntregaPendenteUseCase
{
    public class AtualizarAlertasEntregaPendente : IAtualizarAlertasEntregaPendente
    {
        #region Métodos

        public ResultadoOperacao<AtualizarAlertasEntregaPendenteOutput> Executar(AtualizarAlertasEntregaPendenteInput input, 
            IObterParametro obterParametro, IListarPendentesEntregaPorClienteProdutos listarPendentesEntregaPorClienteProdutos, ISession session)
        {
            try
            {
                // Every early return yields a successful output whose Orcamento is null, so
                // callers must check for null before reading Orcamento.
                if (input.Sistema == SistemaMU.NENHUM || !obterParametro.Igual("EXIBIR_MSG_ALERTA_ENTREGA_PENDENTE_ORCAMENTO", "S", session))
                {
                    return ResultadoOperacao<AtualizarAlertasEntregaPendenteOutput>.Sucesso(new AtualizarAlertasEntregaPendenteOutput() { });
                }

                var orcamento = input.Orcamento;

                var itens = orcamento._itensOrcamento;
                // Codes of every line, duplicates included, go into a single query.
                var codigosProdutos = itens?.Select(i => i.Codigo).ToList();
        
                // Without a client or without any lines there is nothing to look up, so no query
                // is made.
                if (!orcamento.PossuiCliente || !(codigosProdutos?.Any() ?? false))
                {
                    return ResultadoOperacao<AtualizarAlertasEntregaPendenteOutput>.Sucesso(new AtualizarAlertasEntregaPendenteOutput() { });
                }
        
                var input2 = new ListarPendentesEntregaPorClienteProdutosInput();
                input2.CodigoCliente = orcamento.Cliente.Codigo;
                input2.CodigosProdutos = codigosProdutos;
        
                var itensPedido = listarPendentesEntregaPorClienteProdutos.Executar(input2, session).ResultadoSeguro().ItensPedido;
        
                if (!(itensPedido?.Any() ?? false))
                {
                    return ResultadoOperacao<AtualizarAlertasEntregaPendenteOutput>.Sucesso(new AtualizarAlertasEntregaPendenteOutput() { });
                }
        
                foreach (var itemPedido in itensPedido)
                {
                    // Only the first line with the product's code gets the alert; later lines with
                    // the same code stay unmarked. A product with several pending items gets
                    // AdicionarAlerta called on that line once per item.
                    var itemOrcamento = itens.FirstOrDefault(i => i.Codigo == itemPedido.Produto.Codigo);
                    itemOrcamento?.AdicionarAlerta(TipoAlertaItemOrcamento.Critico, "Entrega pendente");
                }
        
                // The lines were changed on the same orcamento object the caller passed in, so the
                // input budget already carries the alerts.
                return ResultadoOperacao<AtualizarAlertasEntregaPendenteOutput>
                    .Sucesso(new AtualizarAlertasEntregaPendenteOutput() { 
                        Orcamento = orcamento
                    });
            }
            catch (Exception ex)
            {
                return ResultadoOperacao<AtualizarAlertasEntregaPendenteOutput>.ErroDesconhecido(ex);
            }
        }
        #endregion
    }

    public class AtualizarAlertasEntregaPendenteInput
    {
        public SistemaMU Sistema { get; set; }
        
        public Entidades.Venda.Orcamento.Orcamento Orcamento { get; set; }
    }

    public class AtualizarAlertasEntregaPendenteOutput
    {
        public Entidades.Venda.Orcamento.Orcamento Orcamento { get; set; }
    }
}
