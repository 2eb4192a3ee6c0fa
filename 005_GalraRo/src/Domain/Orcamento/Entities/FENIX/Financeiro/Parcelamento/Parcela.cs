/*
 * Installment value object that holds an amount, a due date, bank and document data, a card
 * installment split and a TipoParcela kind. It is the base class of ContratoPlanoPagamento and the
 * type of Parcelamento.Entrada. It also fills the list items inside ContratoPlanoPagamento.
 */
using GalraRo.Core.Enums;
using GalraRo.Financeiro;
using GalraRo.Spring;
using System;

namespace GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento
{
    public class Parcela : ObjectBase
    {
        public int Codigo { get; set; }

        public string CodigoCMC7 { get; set; }

        public int? ContaPortadora { get; set; }

        /// <summary>
        /// Recomputed on every read by passing the TipoParcela type and the name of Tipo to
        /// EnumHelper.GetItemDescription. It follows any change to Tipo with no separate update.
        /// </summary>
        public string DescricaoTipo => EnumHelper.GetItemDescription(typeof(TipoParcela), this.Tipo.ToString());

        public string Documento { get; set; }

        public bool RecebimentoNaEntrega { get; set; }

        public int IdTipoDocumento { get; set; }

        public int Index { get; set; }

        public string NumeroAgencia { get; set; }

        public string NumeroBanco { get; set; }

        public string NumeroConta { get; set; }

        public string NumeroDocumento { get; set; }

        public TipoParcela Tipo { get; set; }

        public double Valor { get; set; }

        public DateTime? Vencimento { get; set; }
        public int QuantidadeParcelasCartao { get; set; }
        public double ValorParcelasCartao { get; set; }
        public bool TipoDocumentoPadrao { get; set; }
    }
}
