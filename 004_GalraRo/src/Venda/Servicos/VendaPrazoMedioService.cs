/*
 * Checks the average-term setup and flags a quote whose payment method allows a longer average
 * term than the rule for its value. The setup check needs at least one VendaPrazoMedio row and
 * some configured FORMADEPAGAR_PRAZO_MEDIO parameter. The pending check reads the parameter for
 * the payment method and the rule matching the quote value, then compares the two.
 */
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using System.ServiceModel;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Regras.Comum;
using GalraRo.Entidades.Venda.Orcamento;

namespace GalraRo.Venda.Servicos
{
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class VendaPrazoMedioService : IVendaPrazoMedioService
    {
       

        public bool ExisteVendaPrazoMedioEFormaDepagamento()
        {
            try
            {
                var existeVendaPrazoMedio = DomainBaseRepository<VendaPrazoMedio, IVendaPrazoMedioRepository>.Repository.ExisteVendaPrazoMedio();

                // Returns false early, so the parameter query runs only when rows exist.
                if (!existeVendaPrazoMedio)
                    return existeVendaPrazoMedio;

                var existeParametroConfigurado = DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.VerificarSeExisteAlgumParametroConfigurado("FORMADEPAGAR_PRAZO_MEDIO");

                return existeVendaPrazoMedio && existeParametroConfigurado;
            }
            catch
            {
                throw;
            }
        }

        public bool PendenciaPrazoMedioEntrega(int codigoFormaPagamento, double valorOrcamento)
        {
            try
            {
                var prazoMedioFormaDePagamento = Parametro.Obter("FORMADEPAGAR_PRAZO_MEDIO", codigoFormaPagamento);

                VendaPrazoMedio vendaPrazoMedio = DomainBaseRepository<VendaPrazoMedio, IVendaPrazoMedioRepository>.Repository.ObterVendaPrazoMedio(valorOrcamento);

                // The parameter counts only when it parses to a positive number. A non-numeric
                // value makes int.Parse throw.
                bool temParametroPrazoMedioFormaDePagamento = !string.IsNullOrEmpty(prazoMedioFormaDePagamento) && int.Parse(prazoMedioFormaDePagamento) > 0;
                bool temVendaPrazoMedio = vendaPrazoMedio != null;

                // Neither source gives false, exactly one gives true, and both are compared.
                // Example: a parameter of "45" against PrazoMedio 30 gives true, and "30" against
                // 30 gives false.
                if (!temParametroPrazoMedioFormaDePagamento && !temVendaPrazoMedio)
                {
                    return false;
                }
                if (!temParametroPrazoMedioFormaDePagamento || !temVendaPrazoMedio)
                {
                    return true;
                }

                return int.Parse(prazoMedioFormaDePagamento) > vendaPrazoMedio.PrazoMedio;
            }
            catch
            {
                throw;
            }
        }
    }
}
