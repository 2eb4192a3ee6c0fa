/*
 * Checks that ComumService.ObterCepPorEndereco refuses a search contract with no neighbourhood,
 * city, street or state, throwing a DomainLayerException with a "not enough information" message.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core.Exceptions;
using GalraRo.Dominio.Servicos;
using Xunit;

namespace GalraRo.Tests.Services
{
    public class ComumServiceTests
    {
        [Fact]
        public void ObterCepPorEndereco_sem_bairro_cidade_logradouro_nem_uf_recusa_antes_de_pesquisar()
        {
            var erro = Assert.Throws<DomainLayerException>(() => new ComumService().ObterCepPorEndereco(new PesquisaCepContract()));
            Assert.Contains("Não há informações suficientes", erro.Message);
        }
    }
}
