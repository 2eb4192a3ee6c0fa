/*
 * Plain data holder for a chosen payment arrangement. It has nullable plan, grace and installment
 * codes, a down-payment flag with its value and Parcela, document data and an optional
 * ContratoPlanoPagamento. It has no base class and no JSON mapping, unlike the option types next
 * to it.
 */
namespace GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento
{
    public class Parcelamento
    {
        public int? CodigoCarencia { get; set; }

        public int CodigoDocumentoEntrada { get; set; }

        public int? CodigoParcela { get; set; }

        public int? CodigoPlanoPagamento { get; set; }

        public bool ComEntrada { get; set; }

        public ContratoPlanoPagamento Contrato { get; set; }

        public string DescricaoPlanoPagamento { get; set; }

        public int DiasCarencia { get; set; }

        public DocumentoPlanoPagamento DocumentoPlanoPagamento { get; set; }

        public Parcela Entrada { get; set; }

        public string NomeDocumentoEntrada { get; set; }

        public bool TipoDocumentoBloqueadoParaCliente { get; set; }

        public int QuantidadeParcelas { get; set; }

        public double ValorEntrada { get; set; }
    }
}
