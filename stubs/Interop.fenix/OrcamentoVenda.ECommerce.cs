// Stand-in for the Fenix COM library's data of a sales quotation that came from e-commerce or another system (its origin, the buyer's presence), its loyalty refresh and an item's price simulation given back.
using System;
using Newtonsoft.Json.Linq;

namespace fenix
{
    public partial class OrcamentoVenda
    {
        /// <summary>The e-commerce order the quotation came from: its number, origin (DOCDEORIGEM OID), e-mail and marketplace; none until given.</summary>
        public string NumeroPedidoECommerce { get; private set; }
        public int OidOrigemPedidoECommerce { get; private set; }
        public string EmailPedidoECommerce { get; private set; }
        public int? OidMarketPlace { get; private set; }

        /// <summary>How the buyer took part in the sale (the invoice's presence indicator code); none until given.</summary>
        public string IndicadorPresenca { get; private set; }

        public bool DefinirOrigemPedidoECommerce(string numero, int oidOrigem, string email, int? oidMarketPlace)
        {
            NumeroPedidoECommerce = numero;
            OidOrigemPedidoECommerce = oidOrigem;
            EmailPedidoECommerce = email;
            OidMarketPlace = oidMarketPlace;
            return true;
        }

        public object DefinirIndicadorPresenca(string indicador) => IndicadorPresenca = indicador;

        /// <summary>
        /// What the REST intake does once the items are in (true): each item keeps the price the order gave it, so the
        /// stand-in has nothing to redo.
        /// </summary>
        public bool TratamentosEspecificosRestAposAdicionarItens() => true;
    }

    public partial class ItensOrcamentoVenda
    {
        /// <summary>Takes the customer's loyalty prices anew (true): the stand-in keeps no loyalty prices, the items keep theirs.</summary>
        public bool AtualizarClienteMais() => true;
    }

    public partial class ItemOrcamentoVenda
    {
        /// <summary>
        /// The price simulation handed back (as ObterSimulacaoPreco gives it): "Calcular" answers it with its markup (the price
        /// informed over the cost), "Aplicar" gives the item the price informed too. Another kind is refused in Log.
        /// </summary>
        public string DefinirDadosSimulacaoPreco(string dadosSimulacao, string tipo)
        {
            if (tipo != "Calcular" && tipo != "Aplicar")
            {
                Log = "Tipo de simulação não suportado: " + tipo;
                return "";
            }
            var simulacao = JObject.Parse(dadosSimulacao);
            var informado = (double?)simulacao["PrecoVendaInformado"] ?? 0;
            var custo = (double?)simulacao["PrecoCusto"] ?? 0;
            simulacao["Markup"] = custo == 0 ? 0 : Math.Round(informado / custo, 4);
            if (tipo == "Aplicar") nPreco = informado;
            return simulacao.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
