/*
 * Defines pickup-point access, building the delivery-address integration contract for a pickup
 * point id and a client oid.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Domain.Orcamento.Contracts.Integracao;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("PontoRetiradaMercadoriaRepository")]
    public interface IPontoRetiradaMercadoriaRepository : IRepositoryBase<PontoRetiradaMercadoria>
    {
        DadosEnderecoEntregaIntegracaoCargaContract ObterEnderecoEntregaPontoRetirada(int idPontoRetirada, int oidCliente);
    }
}
