/*
 * Extends Cliente with a static IClienteOrcamentoRepository that is resolved from ObjectFactory on
 * first access and then reused by every later call.
 */
using GalraRo.Comum;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring;

namespace GalraRo.Entidades.Venda.Orcamento
{
    public class ClienteOrcamento : Cliente.Cliente
    {
        private static IClienteOrcamentoRepository _repository;

        public static IClienteOrcamentoRepository Repository
        {
            get { return _repository ?? (_repository = ObjectFactory.GetObject<IClienteOrcamentoRepository>()); }
        }
    }
}
