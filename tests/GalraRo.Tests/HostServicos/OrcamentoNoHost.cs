using System;
using System.Collections.Generic;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Venda;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Servicos;

namespace GalraRo.Tests.HostServicos
{
    /// <summary>
    /// A quotation on the host for the tests of its life: the rows it reads (a branch, its seller, a customer with an
    /// address, two products, a payment form, a kind of operation and the general parameters its steps read), put in
    /// once, and the quotation started by IniciarOrcamento.
    /// </summary>
    internal static class OrcamentoNoHost
    {
        public const int Filial = 1601, Cliente = 1600, FormaPagamento = 1620, TipoOperacao = 1640;
        public const string Vendedor = "V16", Parafuso = "P16A", Porca = "P16B";

        private static readonly string[] Parametros =
        {
            "ALTERAR_FILIAL_ORC", "BLOQUEAR_IMPRESSAO_ORCAMENTO_AGUARDANDO_LIBERACAO", "BLOQUEAR_IMPRESSAO_ORCAMENTO_PENDENTE",
            "BLOQ_END_COB_ORCAMENTO", "CONSIDERAR_QTD_PEDIDA", "ENDERECO_TELEFONE_SEGMENTO_OBRIGATORIOS_CADASTRO_DE_CLIENTE",
            "EXIBIR_MSG_ALERTA_ENTREGA_PENDENTE_ORCAMENTO", "EXIBIR_QUANTIDADE_PENDENTE_ORCAMENTO", "PADRAO_INCLUSAO_DE_EMAIL_DE_CLIENTE",
            "PADRAO_INCLUSAO_DE_TELEFONE_DE_CLIENTE", "VISUALIZA_IMAGEM_PRODUTO", "GERAR_NOTA_CREDITO_CANCELAMENTO_PEDIDO",
            "CHAVE_MOVIMENTACAO_ORCAMENTO", "UTILIZAR_DESCRICAO_LONGA_PRODUTOS", "IMPRIMIR_COMPROVANTE_CREDITO_CANCELAMENTO_ORCAMENTO",
            "UTILIZA_CONFIRMACAO_CR_EMISSAO_NF", "UTILIZA_FECHAMENTO_CAIXA_AUTOMATICO_CARTOES", "EXIBIR_PRECO_COMISSAO_NA_CONSULTA_PRODUTOS",
            "EXIBIR_ESTOQUE_OUTRAS_FILIAIS", "PERMITE_INFORMAR_LINHA_PEDIDO_COMPRA_ORCAMENTO", "TPO_POR_CODIGO_REDUZIDO", "FORMADEPAGAR_PRAZO_MEDIO"
        };

        /// <summary>Starts a quotation at the branch with its seller and gives its identifier.</summary>
        public static string Iniciar(HostFixture banco)
        {
            Dados(banco);
            return HostFixture.Chamar<IOrcamentoService>(s => s.IniciarOrcamento(Filial, Vendedor, TiposOrcamento.Venda).IdentificadorOrcamento);
        }

        /// <summary>
        /// A quotation with the customer, 4 of the first product and 2 of the second, the payment form and the kind of
        /// operation, saved: its number.
        /// </summary>
        public static int Salvo(HostFixture banco) => int.Parse(Chamar<IOrcamentoService>(Iniciar(banco), (id, s) =>
        {
            s.AtualizaClienteOrcamento(id, Cliente, false);
            s.AdicionarItens(id, new List<CriarItemOrcamentoContract>
            {
                new CriarItemOrcamentoContract { Codigo = Parafuso, Quantidade = 4 },
                new CriarItemOrcamentoContract { Codigo = Porca, Quantidade = 2 }
            });
            s.AtualizarFormaPagamentoOrcamento(id, FormaPagamento, null, false);
            s.AtualizarDadosOrcamento(new OrcamentoContract { IdentificadorOrcamento = id, TipoOperacao = TipoOperacao });
            return s.SalvarOrcamento(new OrcamentoContract { IdentificadorOrcamento = id }).Numero.ToString();
        }));

        /// <summary>
        /// Gives the quotation of that identifier the customer, the payment form and the kind of operation and saves it:
        /// its number.
        /// </summary>
        public static int Salvar(string id, IOrcamentoService s)
        {
            s.AtualizaClienteOrcamento(id, Cliente, false);
            s.AtualizarFormaPagamentoOrcamento(id, FormaPagamento, null, false);
            s.AtualizarDadosOrcamento(new OrcamentoContract { IdentificadorOrcamento = id, TipoOperacao = TipoOperacao });
            return s.SalvarOrcamento(new OrcamentoContract { IdentificadorOrcamento = id }).Numero.Value;
        }

        /// <summary>The value of one of the parameters for one item (a customer, a branch ...).</summary>
        public static void Parametro(HostFixture banco, string nome, int item, string valor) =>
            banco.Executar("insert into aditivo (oid, rdefinicao, ritem, svalor) " +
                           "select 16500 + @p1, oid, @p1, @p2 from categoria_r where nomeinterno = @p0", nome, item, valor);

        /// <summary>A call on the quotation of that identifier (a closure cannot cross to the client's domain, this can).</summary>
        public static string Chamar<T>(string identificador, Func<string, T, string> chamada) =>
            HostFixture.Chamar<T>(new Chamada<T> { Identificador = identificador, Funcao = chamada }.Executar);

        private static void Dados(HostFixture banco)
        {
            if (Convert.ToInt32(banco.Executar("select count(*) from vendedocad where codvend = @p0", Vendedor)) > 0) return;

            banco.Inserir("filialcad", "oid, filial, nome, cgc", Filial, "F16", "Loja 16", "16000000000116");
            banco.Inserir("vendedocad", "codvend, nome, filial, areavend", Vendedor, "Vera 16", "F16", 1602);
            banco.Inserir("cliente_r", "oid, nome, razaosocial, identificador, cid", Cliente, "Caio 16", "Caio 16", "16161616161", 45);
            banco.Inserir("endereco", "oid, ritem, rua, numero, bairro, cep", 1650, Cliente, "Rua 16", "16", "Centro", "01601000");
            banco.Inserir("produtocad", "codpro, descr, unid1, precoven, pesounit", Parafuso, "Parafuso 16", "UN", 2.5d, 0.1d);
            banco.Inserir("produtocad", "codpro, descr, unid1, precoven, pesounit", Porca, "Porca 16", "UN", 1.25d, 0.25d);
            banco.Inserir("formadepagar_r", "oid, nome", FormaPagamento, "A vista 16");
            banco.Inserir("tpo_r", "oid, codigo, nome, hierarquiamascara, hierarquianumero", TipoOperacao, "516", "Venda 16", "5.1.6", "516");

            // A parameter another test put in already is left as it is: two of one name make its reading fail.
            for (var i = 0; i < Parametros.Length; i++)
                if (Convert.ToInt32(banco.Executar("select count(*) from categoria_r where nomeinterno = @p0", Parametros[i])) == 0)
                    banco.Parametro(16000 + i, Parametros[i], Parametros[i].StartsWith("CHAVE_") ? "C" : "N");
        }

        [Serializable]
        private class Chamada<T>
        {
            public string Identificador;
            public Func<string, T, string> Funcao;

            public string Executar(T servico) => Funcao(Identificador, servico);
        }
    }
}
