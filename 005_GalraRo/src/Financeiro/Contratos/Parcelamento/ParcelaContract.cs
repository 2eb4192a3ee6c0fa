/*
 * Transfer contract for one installment of a payment: its type, value, due date, document and bank
 * data, and card installment split. Tipo and Vencimento are nullable, so they can stay unset.
 * Descricao is computed from the other fields and has no setter.
 */
using System;
using GalraRo.Core;
using GalraRo.Core.Reflection;
using GalraRo.Core.Serialization;

namespace GalraRo.Financeiro.Contratos.Parcelamento
{
    public class ParcelaContract : ContractBase
    {
        public int Codigo { get; set; }
        [SwaggerExclude]
        public string CodigoCMC7 { get; set; }
        public int? ContaPortadora { get; set; }
        [SwaggerExclude]
        public string DescricaoTipo { get; set; }
        public string Documento { get; set; }
        public bool? RecebimentoNaEntrega { get; set; }
        [SwaggerExclude]
        public int IdTipoDocumento { get; set; }
        [SwaggerExclude]
        public int Index { get; set; }
        [SwaggerExclude]
        public string NumeroAgencia { get; set; }
        [SwaggerExclude]
        public string NumeroBanco { get; set; }
        [SwaggerExclude]
        public string NumeroConta { get; set; }
        [SwaggerExclude]
        public string NumeroDocumento { get; set; }
        public TipoParcela? Tipo { get; set; }
        public double Valor { get; set; }
        public DateTime? Vencimento { get; set; }
        public int QuantidadeParcelasCartao { get; set; }
        public double ValorParcelasCartao { get; set; }
        [SwaggerExclude]
        public string Descricao { get => DescricaoTipo + " - " + Documento + " - " + $"{Valor:C2}" + " "; }
        [SwaggerExclude]
        public bool TipoDocumentoPadrao { get; set; }
    }
}
