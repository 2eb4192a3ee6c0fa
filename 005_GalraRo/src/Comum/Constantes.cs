/*
 * Collects shared constant codes in one static class, with nested structs acting only as named
 * sections, so a value reads as Constantes.Filial.CentroDistribuicao. All members are const, so
 * the compiler copies their values into each calling assembly. Changing a value therefore means
 * rebuilding those callers as well.
 */
using System.Collections.Immutable;

namespace GalraRo.Comum
{
    public static class Constantes
    {
        public const int LimiteOidReservados = 100000;
        public const int PapelCondicaoParaOferta = 27790;
        public const int VendedorRelacionado = 20202;
        public const int ClassificacaoCliente = 2121;
        public const int ClassificacaoPessoaFisica = 45;
        public const int ClassificacaoPessoaJuridica = 46;
        public const int BarraFerramenta = 1022;
        public const int QuestionarioAssistenciaTecnica = 25001;

        public struct Numero
        {
            public const int ZERO = 0;
            public const int UM = 1;
            public const int SETE = 7;
            public const int NOVE = 9;
        }

        public struct Filial
        {
            public const int OrdemRetiradaProdutos = 32002;
            public const int CentroDistribuicao = 26804;
        }

        /// <summary>
        /// Functionality keys held as upper-case strings. Because they are text, any comparison
        /// against them depends on exact spelling and case.
        /// </summary>
        public struct FuncionalidadeOrcamento
        {
            public const string Venda = "ORCAMENTO_VENDAS";
            public const string OutrasSaidas = "ORCAMENTO_OUTRAS_SAIDAS";
            public const string Transferencia = "ORCAMENTO_TRANSFERENCIA";
        }

        /// <summary>
        /// Operation-group codes held as one-character strings "1" to "9", not as numbers. The text
        /// "1" matches ComprasDespesas, but the int 1 is a different type and never does.
        /// </summary>
        public struct GruposTipoOperacao
        {
            public const string ComprasDespesas = "1";
            public const string VendasReceitas = "2";
            public const string DevolucaoCompras = "3";
            public const string TransferenciaFinanceira = "4";
            public const string Outros = "5";
            public const string DevolucaoVendas = "6";
            public const string OutrasEntradas = "7";
            public const string OutrasSaidas = "8";
            public const string TransferenciaMercadorias = "9";
        }

        /// <summary>
        /// Five of these numbers also appear in TipoIntegracaoTpO: 15884, 16101, 16100, 15890, and
        /// 8987 (named IntegraComContabilidade there). Changing one side without the other makes
        /// the two disagree.
        /// </summary>
        public struct IntegracaoTPO
        {
            public const int SistemaVendas = 29420;
            public const int AtualizaAcumuladoreEstoque = 15887;
            public const int PrecoVendaTransferencia = 33340;
            public const int PrecoCompraOutrasSaidas = 30402;
            public const int IntegraComControleDeEstoque = 16099;
            public const int AtualizaEstoque = 15884;
            public const int IntegraComLivrosFiscais = 16101;
            public const int IntegraComFaturamento = 16100;
            public const int CFOP = 15890;
            public const int IntegraComContabilidadeGeral = 8987;
        }
    }
}
