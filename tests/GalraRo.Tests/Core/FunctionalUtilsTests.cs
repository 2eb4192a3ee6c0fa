/*
 * Specifies PipelineValidacoes and Switch, two fluent builders that collect steps and run them
 * only when Executar is called. The pipeline tests its data against predicates in order, stops at
 * the first one that fails and keeps that step's message. Switch returns the result of the first
 * satisfied case, falls back to Default, or throws NenhumCasoSatisfeitoSwitchException.
 */
using System.Collections.Generic;
using GalraRo.Core.Exceptions;
using GalraRo.Infrastructure.CC.Core.FunctionalUtils;
using Xunit;

namespace GalraRo.Tests.Core
{
    public class FunctionalUtilsTests
    {
        [Fact]
        public void PipelineValidacoesParaNaPrimeiraFalhaComAMensagemDela()
        {
            var chamadas = new List<string>();
            // The value 5 passes the first check and fails d > 10, so the message factory gives "5
            // não passa de 10". The call log shows the third predicate is never called.
            var resultado = new PipelineValidacoes<int>(5)
                .Adicionar(d => { chamadas.Add("a"); return d > 0; }, "não positivo")
                .Adicionar(d => { chamadas.Add("b"); return d > 10; }, d => $"{d} não passa de 10")
                .Adicionar(d => { chamadas.Add("c"); return false; }, "nunca chega aqui")
                .Executar();

            Assert.False(resultado.DadosValidos);
            Assert.Equal("5 não passa de 10", resultado.Mensagem);
            Assert.Equal(new[] { "a", "b" }, chamadas);
        }

        [Fact]
        public void PipelineValidacoesSemFalhaEValidoESemMensagem()
        {
            var resultado = new PipelineValidacoes<string>("x").Adicionar(d => d == "x", "diferente").Executar();
            Assert.True(resultado.DadosValidos);
            // With every step passing, the message stays null rather than empty.
            Assert.Null(resultado.Mensagem);
        }

        [Fact]
        public void PipelineValidacoesDisparaDomainLayerExceptionComAPrimeiraMensagem()
        {
            var pipeline = new PipelineValidacoes<int>(0).Adicionar(d => d != 0, "zero").Adicionar(d => false, "outra");
            Assert.Equal("zero", Assert.Throws<DomainLayerException>(() => pipeline.Executar_DispararDomainLayerException()).Message);
            // A passing pipeline returns normally, and the test fails if this call throws.
            new PipelineValidacoes<int>(1).Adicionar(d => d != 0, "zero").Executar_DispararDomainLayerException();
        }

        [Fact]
        public void SwitchDevolveOPrimeiroCasoVerdadeiroERodaSoOResultadoDele()
        {
            var executados = new List<string>();
            // The second case wins, and only its result delegate runs: neither the first nor the
            // third result is built.
            var valor = new Switch<string>()
                .Case(() => false, () => { executados.Add("1"); return "um"; })
                .Case(true, () => { executados.Add("2"); return "dois"; })
                .Case(() => true, () => { executados.Add("3"); return "três"; })
                .Default("padrão")
                .Executar();

            Assert.Equal("dois", valor);
            Assert.Equal(new[] { "2" }, executados);
        }

        [Fact]
        public void SwitchUsaODefaultOuFalhaSemCasoSatisfeito()
        {
            Assert.Equal(0, new Switch<int>().Case(false, 1).Default(0).Executar());
            // Without Default and with no true case, Executar throws instead of returning
            // default(int).
            Assert.Throws<NenhumCasoSatisfeitoSwitchException>(() => new Switch<int>().Case(false, 1).Executar());
        }
    }
}
