using System;
using GalraRo.Application.Orcamento.Interfaces.CapacidadeCarga;
using GalraRo.Integracao.Contratos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // Both operations read CAPACIDADECARGA with T-SQL (NOLOCK hints) that PostgreSQL cannot run; what runs before it
    // is the check of the filters.
    [Collection(nameof(HostCollection))]
    public class CapacidadeCargaServiceHostTests
    {
        [Fact]
        public void VerificarDisponibilidadeRefusesAFilterWithoutBranch()
        {
            Assert.Contains("Parâmetro (Filial) não informado.", HostFixture.Chamar<ICapacidadeCargaService>(s =>
                s.VerificarDisponibilidadeCapacidadeDeCarga(new VerificarDisponibilidadeContract { Rota = "R41", DataPrevisao = new DateTime(2026, 12, 14) }).Resposta.ToString()));
        }
    }
}
