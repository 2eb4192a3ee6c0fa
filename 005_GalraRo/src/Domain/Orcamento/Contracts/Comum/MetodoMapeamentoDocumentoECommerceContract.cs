namespace GalraRo.Domain.Orcamento.Contracts.Comum
{
    /// <summary>
    /// Contrato da entidade <see cref="MetodoMapeamentoDocumentoECommerceContract"/>.
    /// </summary>
    public class MetodoMapeamentoDocumentoECommerceContract
    {
        /// <summary>
        /// Identifica se utiliza o plano de pagamento para converter documentos da integração.
        /// </summary>
        public bool UtilizarPlanoPagamento { get; set; }

        /// <summary>
        /// Identifica se utiliza a forma de pagamento para converter documentos da integração.
        /// </summary>
        public bool UtilizarFormaPagamento { get; set; }
    }
}
