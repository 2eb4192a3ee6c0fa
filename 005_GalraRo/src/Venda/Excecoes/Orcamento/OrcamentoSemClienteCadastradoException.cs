/*
 * Domain error: the order has no client or no CPF/CNPJ, which a credit note needs.
 */
namespace GalraRo.Venda.Excecoes.Orcamento
{
    using Core.Exceptions;

    public class OrcamentoSemClienteCadastradoException : DomainLayerException
    {
        #region Constructor

        public OrcamentoSemClienteCadastradoException()
            : base("Orçamento sem cliente informado ou sem CPF/CNPJ informado. Informe um Cliente para a Nota de Crédito.")
        {
        }

        #endregion
    }
}
