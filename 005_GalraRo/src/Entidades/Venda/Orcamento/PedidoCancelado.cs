using System;
using System.Collections.Generic;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Venda.Orcamento
{
    /// <summary>
    /// Representa um pedido que foi cancelado.
    /// Possui como origem uma venda.
    /// </summary>
    public class PedidoCancelado : DomainBaseRepository<PedidoCancelado, IPedidoCanceladoRepository>
    {
        /// <summary>
        /// Código sequencial do pedido cancelado.
        /// Auto gerado pelo banco de dados.
        /// </summary>
        public virtual int Id { get; set; }

        /// <summary>
        /// Código do usuário que finalizou o pedido.
        /// </summary>
        public virtual int CodigoUsuario { get; set; }

        /// <summary>
        /// Data em que o pedido foi lançado.
        /// </summary>
        public virtual DateTime Data { get; set; }

        /// <summary>
        /// Data em que a Situação Comissão do pedido foi alterada.
        /// </summary>
        public virtual DateTime DataSituacaoComissao { get; set; }

        /// <summary>
        /// Data em que a Situação Financeira do pedido foi alterada.
        /// </summary>
        public virtual DateTime DataSituacaoFinanceira { get; set; }

        /// <summary>
        /// Data em que a Situação Fiscal do pedido foi alterada.
        /// </summary>
        public virtual DateTime DataSituacaoFiscal { get; set; }

        /// <summary>
        /// Contém as informações sobre o motivo do cancelamento.
        /// </summary>
        public virtual Comum.Motivo Motivo { get; set; }

        /// <summary>
        /// Observação do motivo do cancelamento.
        /// Contém informações da situação financeira.
        /// </summary>
        public virtual string ObservacaoFinanceira { get; set; }

        /// <summary>
        /// Observação referente à situação fiscal.
        /// </summary>
        public virtual string ObservacaoFiscal { get; set; }

        /// <summary>
        /// Representa o número do pedido cancelado.
        /// </summary>
        public virtual Pedido Pedido { get; set; }

        /// <summary>
        /// Contém a situação de comissão do pedido pós cancelamento.
        /// </summary>
        public virtual short SituacaoComissao { get; set; }

        /// <summary>
        /// Contém a situação financeira pós cancelamento.
        /// </summary>
        public virtual string SituacaoFinanceira { get; set; }

        /// <summary>
        /// Contém a situação fiscal pós cancelamento.
        /// </summary>
        public virtual string SituacaoFiscal { get; set; }

        /// <summary>
        /// Objeto contento os dados do vendedor.
        /// </summary>
        public virtual Vendedor.Vendedor Vendedor { get; set; }

        /// <summary>
        /// Itens cancelados naquele pedido.
        /// </summary>
        public virtual IList<ItemCancelado> ItensCancelados { get; set; }

        /// <summary>
        /// Método que realiza o salvar do objeto.
        /// </summary>
        public virtual void Salvar()
        {
            // Salva o objeto.
            SaveOrUpdate();

            // Flush do objeto.
            Flush();
        }
    }
}
