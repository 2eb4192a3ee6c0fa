/*
 * Checks domain rules by building entities, contracts, tokens or exceptions in memory. Each test
 * then asserts on a mapped or parsed value, a text, or the message of a thrown
 * DomainLayerException. The cases cover Transform mapping, JSON enum codes, CPF and CNPJ typing,
 * amounts in words, token round trips, licence checks, address comparison and a refused save.
 */
using System;
using GalraRo.Cliente.Contratos;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Security;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Contabilidade;
using GalraRo.Entidades.Seguranca;
using GalraRo.Venda.Excecoes.Orcamento;
using Newtonsoft.Json;
using Xunit;

namespace GalraRo.Tests.Domain
{
    public class DomainTests
    {
        [Fact]
        public void HistoricoLimiteCredito_ChegaAoContratoComSenhaETipoDescritos()
        {
            var historico = new HistoricoLimiteCredito
            {
                Tipo = TipoCredito.NaoDefinido,
                Limite = 1500,
                SenhaLiberacao = new SenhaLiberacao { Codigo = "L7", Nome = "Gerente" }
            };

            var contrato = historico.Transform<HistoricoLimiteCreditoContract>();

            // Transform turns the enum into its text and flattens the nested password: its Codigo
            // lands in CodigoLiberacao and its Nome in the string SenhaLiberacao.
            Assert.Equal("Não definido", contrato.DescricaoTipo);
            Assert.Equal("L7", contrato.CodigoLiberacao);
            Assert.Equal("Gerente", contrato.SenhaLiberacao);
            Assert.Equal(1500, contrato.Limite);
        }

        [Fact]
        public void SituacaoVenda_LidaDoJsonPeloCodigoGravado()
        {
            // From 6 on the stored code is a letter: "A" is 6.
            Assert.Equal((SituacaoVenda)6, JsonConvert.DeserializeObject<SituacaoVenda>("\"A\""));
            // Digit codes are also read from a JSON string, and the nullable target turns an empty
            // string into null.
            Assert.Equal(SituacaoVenda.AguardandoFaturamento, JsonConvert.DeserializeObject<SituacaoVenda?>("\"1\""));
            Assert.Null(JsonConvert.DeserializeObject<SituacaoVenda?>("\"\""));
        }

        [Fact]
        public void Cancelamento_RecusaProdutoComEncomendaDizendoProdutoEPedido()
        {
            // The exception is held as DomainLayerException, so it must derive from that type; its
            // message carries both the product code and the order number.
            DomainLayerException erro = new ProdutoComEncomendaRelacionadaException("P100", 321);

            Assert.Equal("O produto P100 não pode ser cancelado, pois está vinculado ao pedido de compra 321. Solicite ao setor de compras a retirada do vínculo.", erro.Message);
        }

        [Fact]
        public void CpfOuCnpj_DefineOTipoDePessoa()
        {
            Assert.Equal(TipoPessoa.Fisica, "529.982.247-25".ToTipoPessoa());
            Assert.Equal(TipoPessoa.Juridica, "11.222.333/0001-81".ToTipoPessoa());
            // Formatting punctuation is accepted. A wrong check digit gives null, and so does a
            // run of equal digits even though its check digits add up.
            Assert.Null("529.982.247-24".ToTipoPessoa());
            Assert.Null("111.111.111-11".ToTipoPessoa());
        }

        [Fact]
        public void NotaDeCredito_EscreveOCreditoPorExtenso()
        {
            var nota = new CreditoClienteRelatorioContract { ValorNaMoeda1 = -1250.50m, CreditoAcumulado = -100m };

            // Both amounts are negative, yet the text has no sign: 1250.50 less the 100 of
            // CreditoAcumulado gives 1150.50, written out in words.
            Assert.Equal("mil cento e cinquenta reais e cinquenta centavos", nota.CreditoDisponivelPorExtenso);
        }

        [Fact]
        public void Token_DevolveUsuarioSenhaEEstacaoDoHash()
        {
            var hash = new Token("JOAO", "segredo", "10.0.0.5").ToString();

            var lido = new Token(hash);

            Assert.Equal(new[] { "JOAO", "segredo", "10.0.0.5" }, new[] { lido.Usuario, lido.Senha, lido.Ip });
        }

        [Fact]
        public void Licenca_VencidaOuComChaveErradaRecusaOUso()
        {
            var vencido = new Aplicativo { Licenciado = "LOJA", Validade = DateTime.Today.AddDays(-1), Chave = "x" };
            var chaveErrada = new Aplicativo { Licenciado = "LOJA", Validade = DateTime.Today, Chave = "x" };

            Assert.Equal("Validade do aplicativo está vencida.", Assert.Throws<DomainLayerException>(() => vencido.ValidarLicencaUso("REST", "EST01")).Message);
            // The expired application also has the wrong key but gets the validity message, so
            // validity is checked first. A Validade of today still passes that check.
            Assert.Equal("Instalação danificada, verifique o licenciamento.", Assert.Throws<DomainLayerException>(() => chaveErrada.ValidarLicencaUso("REST", "EST01")).Message);
        }

        [Fact]
        public void Endereco_CidadesSemCodigoSaoComparadasPeloNome()
        {
            // The addresses differ only in the city, which has a name and no code, so the outcome
            // rests on the name, compared regardless of case.
            Endereco Em(string cidade) => new Endereco { Logradouro = "Rua A", Numero = "1", Cep = "80000-000", Cidade = new Cidade { Nome = cidade } };

            Assert.True(Em("Curitiba").ValidarEnderecosIguais(Em("CURITIBA")));
            Assert.False(Em("Curitiba").ValidarEnderecosIguais(Em("Londrina")));
        }

        [Fact]
        public void Movimento_SemPlanoDeContasNaoEGravado()
        {
            var movimento = new Movimento { OidAtoFinanceiro = 1000 };

            Assert.Equal("Não é permitido gravar Movimento Contábil sem Plano de Contas.", Assert.Throws<DomainLayerException>(() => movimento.SaveOrUpdate()).Message);
        }
    }
}
