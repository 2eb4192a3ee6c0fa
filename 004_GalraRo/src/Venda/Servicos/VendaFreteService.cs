/*
 * Checks how freight calculation is configured and looks up freight rules for a quote behind a
 * per-call WCF service. The configuration check combines two S flags with the numeric
 * freight-calculation type. Both freight lookups take the customer's area from an additive under
 * 17832, then query VendaFrete by branch, area, carrier type and quote value.
 * CalcularFreteAutomaticamente returns that rule. PendenciaVendaFrete compares the quoted freight
 * against the rule.
 */
using GalraRo.Spring.Data;
using System.ServiceModel;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Regras.Comum;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Repositorios.Cliente;
using GalraRo.Regras.Cliente;
using GalraRo.Entidades.Cliente;

namespace GalraRo.Venda.Servicos
{
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class VendaFreteService : IVendaFreteService
    {
        public bool VerificarConfiguracoesDosParametrosCalculoDoFrete()
        {
            var hasValueFreteRoteiro = Parametro.Igual("FRETE_POR_ROTEIRO_ORCAMENTO", "S", false);
            var hasValuePercentualFreteRoteiro = Parametro.Igual("TRATAMENTO_PERCENTUAL_FRETE_POR_ROTEIRO", "S", false);
            var TipoCalculoFrete = Parametro.Obter("TIPO_DE_CALCULO_DE_FRETE_NO_ORCAMENTO");

            
            // A missing type gives false before any parse; a non-numeric value makes int.Parse
            // throw FormatException.
            if (string.IsNullOrEmpty(TipoCalculoFrete))
                return false;

            // Each accepted pair of flag values has its own type. 38579 is accepted with both
            // flags set and again, below, with neither set, while one flag alone never accepts it.
            if (hasValueFreteRoteiro && !hasValuePercentualFreteRoteiro && int.Parse(TipoCalculoFrete) == 38566)
            {
                return true;
            }
            if (!hasValueFreteRoteiro && hasValuePercentualFreteRoteiro && int.Parse(TipoCalculoFrete) == 38567)
            {
                return true;
            }

            if (hasValueFreteRoteiro && hasValuePercentualFreteRoteiro && int.Parse(TipoCalculoFrete) == 38579)
            {
                return true;
            }

            //Para frete de tabela o valor de paramteros para qualquer configuração deve ser diferente de S
            if (!hasValueFreteRoteiro && !hasValuePercentualFreteRoteiro && (int.Parse(TipoCalculoFrete) == 38568 || int.Parse(TipoCalculoFrete) == 38579))
            {
                return true;
            }

            return false;
        }

        public bool ExisteFretePorTransportadoraEFaixaDeValor()
        {
            try
            {
                var TipoCalculoFrete = Parametro.Obter("TIPO_DE_CALCULO_DE_FRETE_NO_ORCAMENTO");
                var existeVendaFrete = DomainBaseRepository<VendaFrete, IVendaFreteRepository>.Repository.ExisteVendaFrete();
                // The repository is queried first either way. The parse runs only for a non-empty
                // type because && short-circuits.
                return (!string.IsNullOrEmpty(TipoCalculoFrete) && int.Parse(TipoCalculoFrete) == 38568) && existeVendaFrete;
            }
            catch
            {
                // throw; rethrows the original exception with its stack trace intact.
                throw;
            }           
        }

        public VendaFrete CalcularFreteAutomaticamente(string filial, int codigoCliente, string tipoTransportadora, double valorOrcamento)
        {
            var cliente = DomainBase<Entidades.Cliente.Cliente, IClienteRepository, IClienteRules>.Repository.ObterCliente(codigoCliente);

            // An unknown customer or a customer with no numeric area gives null, meaning no
            // automatic freight.
            if (cliente == null)
                return null;

            var regiaoVendaCliente = DomainBaseRepository<Aditivo, IAditivoRepository>.Repository.ObterAditivo(cliente.Codigo, 17832);
             
            if (regiaoVendaCliente == null || !regiaoVendaCliente.ValorNumerico.HasValue)
                return null;

            // The area's numeric value is cast to int before it is used as the region key.
            return DomainBaseRepository<VendaFrete, IVendaFreteRepository>.Repository.ObterVendaFrete(filial, (int)regiaoVendaCliente.ValorNumerico.Value, tipoTransportadora, valorOrcamento);
        }

        public bool PendenciaVendaFrete(string filial, int codigoCliente, string tipoTransportadora, double valorOrcamento, double valorFrete)
        {
            try
            {
                var cliente = DomainBase<Entidades.Cliente.Cliente, IClienteRepository, IClienteRules>.Repository.ObterCliente(codigoCliente);

                // No customer, no area or no matching rule all count as no pending, so they return
                // false.
                if (cliente == null)
                    return false;

                var regiaoVendaCliente = DomainBaseRepository<Aditivo, IAditivoRepository>.Repository.ObterAditivo(cliente.Codigo, 17832);

                if (regiaoVendaCliente == null || !regiaoVendaCliente.ValorNumerico.HasValue)
                    return false;

                var vendaFrete = DomainBaseRepository<VendaFrete, IVendaFreteRepository>.Repository.ObterVendaFrete(filial, (int)regiaoVendaCliente.ValorNumerico.Value, tipoTransportadora, valorOrcamento);

                bool temRegraDeFreteNaVendafrete = vendaFrete != null;

                if (!temRegraDeFreteNaVendafrete)
                {
                    return false;
                }
                // Pending only when the quoted freight is below the rule's minimum. Example: a
                // rule Frete of 50 with valorFrete 40 gives true, and 50 gives false.
                return valorFrete < vendaFrete.Frete;
            }
            catch
            {
                throw;
            }
        }
    }
}
