using System;
using System.Collections.Generic;
using System.IO;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Fiscal;
using GalraRo.Empresa.Contratos;
using GalraRo.EmissorGNRE.Library.Services;
using GalraRo.Fiscal.Contratos;
using GalraRo.Fiscal.Contratos.NotaFiscal;
using GalraRo.Fiscal.Servicos;
using GalraRo.Spring;
using GalraRo.Tests.Spring;
using Xunit;

namespace GalraRo.Tests.Gnre
{
    /// <summary>
    /// The fiscal service GNREService takes from the container, over notes held in memory: on PostgreSQL the program's
    /// FiscalService cannot list them (its parameter SQL is SQL Server's, and loading a branch loads an Item, whose
    /// mapping filters on a column EXCLUIDO that no mapping makes).
    /// </summary>
    public class FiscalServiceEmMemoria : IFiscalService
    {
        public List<NotaFiscalEletronicaContract> Notas { get; } = new List<NotaFiscalEletronicaContract>();
        public Dictionary<int, string> Xml { get; } = new Dictionary<int, string>();
        public List<string> Recibos { get; } = new List<string>();

        public IList<NotaFiscalEletronicaContract> ObterNotasFiscaisParaEmitirGuia(string[] filiais) => Notas;
        public NotaFiscalEletronicaXMLContract ObterXMLParaEmitirGuia(int codigo) => new NotaFiscalEletronicaXMLContract { Codigo = codigo, ConteudoXML = Xml[codigo] };
        public IList<int?> ObterCodigoProdutoNotaGNRE(int codigoNota) => new int?[] { 31 };
        public void GravarReciboGNRE(string recibo, int codigoNotaFiscal, bool emitiuGNRe) => Recibos.Add($"{codigoNotaFiscal}:{recibo}:{emitiuGNRe}");

        public PageMessage<ClassificacaoFiscalContract> ListarClassificacoes(FiltrosListarClassificacoesFiscaisContract filtros) => throw new NotSupportedException();
        public IList<MensagemFiscalContract> ListarMensagemFiscal() => throw new NotSupportedException();
        public bool SalvarClassificacaoFiscal(ClassificacaoFiscalContract contract) => throw new NotSupportedException();
        public FilaNfAtacadoVarejoContract EnfileirarNfAtacadoVarejo(FilaNfAtacadoVarejoContract contract) => throw new NotSupportedException();
    }

    // GNREService.EnviarGuias in an AppDomain configured by gnre-test.config (its settings and container), sending to the
    // GnreX stand-in; the guide is printed to the file printer gnre-impressora.txt.
    public class GnreServiceTests
    {
        // Runs in the test domain: the note and its NF-e XML given to the container's fiscal service, then the job.
        private static string EnviarGuias(int codigo, string reciboGuardado)
        {
            var fiscal = (FiscalServiceEmMemoria)ObjectFactory.GetObject<IFiscalService>();
            fiscal.Notas.Clear();
            fiscal.Notas.Add(new NotaFiscalEletronicaContract { Codigo = codigo, Modelo = "55", EmitirGnre = 1, ReciboGnre = reciboGuardado });
            fiscal.Xml[codigo] = $"<NFe><infNFe><ide><serie>1</serie><nNF>{codigo}</nNF></ide><dest><enderDest><UF>SP</UF></enderDest></dest></infNFe></NFe>";
            File.Delete("gnre-impressora.txt");

            new GNREService().EnviarGuias();

            return string.Join(";", fiscal.Recibos.FindAll(r => r.StartsWith(codigo + ":"))) + "|" +
                   (File.Exists("gnre-impressora.txt") ? File.ReadAllText("gnre-impressora.txt") : "");
        }

        [Fact]
        public void EnviarGuiasSendsTheGuideBuiltFromTheNoteAndStoresTheComponentsReceipt()
        {
            var resultado = SpringDomain.Run(() => EnviarGuias(1, null), "Gnre/gnre-test.config");

            Assert.Matches(@"^1:[0-9]{10}:True\|", resultado);
            Assert.Contains("<ufFavorecida>SP</ufFavorecida>", resultado);
            Assert.Contains("<c26_produto>31</c26_produto>", resultado);
        }

        // A stored receipt whose guide the component does not find is cleared, so that the next run sends the guide again.
        [Fact]
        public void EnviarGuiasClearsAStoredReceiptTheComponentDoesNotKnow() =>
            Assert.Equal("2::False|", SpringDomain.Run(() => EnviarGuias(2, "0000000000"), "Gnre/gnre-test.config"));
    }
}
