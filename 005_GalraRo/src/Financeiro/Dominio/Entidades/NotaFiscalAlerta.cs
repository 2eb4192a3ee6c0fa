/*
 * Invoice alert entity built on DomainBase with the accounts-payable authorization repository and
 * rules. Its fields serialize under lowercase JSON keys, with the payable id written as "oid".
 * AdicionarAcompanhamentoServico hands the payable id and an email to the rules object, so
 * OidContaPagar must be set before it is called.
 */
using GalraRo.Core;
using GalraRo.Financeiro.Dominio.MotorRegras;
using GalraRo.Financeiro.Dominio.Repositorios;
using GalraRo.Spring.Data;
using Newtonsoft.Json;

namespace GalraRo.Financeiro.Dominio.Entidades
{
    public class NotaFiscalAlerta : DomainBase<NotaFiscalAlerta, IAutorizacaoContasPagarRepository, IAutorizacaoContasPagarRules>
    {
        [JsonProperty("oid")]
        public int OidContaPagar { get; set; }

        [JsonProperty("codigo")]
        public string Codigo { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("fornecedor")]
        public string Fornecedor { get; set; }

        [JsonProperty("valor")]
        public decimal Valor { get; set; }

        [JsonProperty("vencimento")]
        public string Vencimento { get; set; }

        /// <summary>
        /// Delegates to Rules.InserirAcompanhamentoServico with this alert's payable id and the
        /// given email. It changes no field of this entity.
        /// </summary>
        public void AdicionarAcompanhamentoServico(string email)
        {
            Rules.InserirAcompanhamentoServico(OidContaPagar.ToInt32(), email);
        }
    }
}
