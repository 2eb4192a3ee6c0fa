using System.Linq;
using GalraRo.Comum;

namespace GalraRo.Tests.HostServicos
{
    // A parameter as the program keeps it (ParametroRepository, ObterParametro._ObterParametro): a category named by the
    // parameter under its type (RSUPER, a category that descends from 2020), the datum of that category, and the value
    // (ADITIVO.SVALOR) of one item: 1 for the general value, or the company, branch, user ... that it is set for.
    // Several tests may set one parameter: its category is made once, and the item's value is the last one set.
    public static class Parametros
    {
        public static void Parametro(this HostFixture banco, int oid, string nomeInterno, string valor, int item = 1, TipoParametro tipo = TipoParametro.Gerais)
        {
            banco.Executar("insert into descendencia (rsuper, rsub) select 2020, @p0 where not exists (select 1 from descendencia where rsuper = 2020 and rsub = @p0)", (int)tipo);
            banco.Executar("insert into categoria_r (oid, nome, nomeinterno, rsuper) select @p0, @p1, @p1, @p2 where not exists (select 1 from categoria_r where nomeinterno = @p1)",
                oid, nomeInterno, (int)tipo);
            banco.Executar("insert into dadoadicional (oid, rtipo) select oid, oid from categoria_r c where nomeinterno = @p0 and not exists (select 1 from dadoadicional where rtipo = c.oid)", nomeInterno);
            banco.Executar("delete from aditivo where ritem = @p0 and rdefinicao = (select oid from categoria_r where nomeinterno = @p1)", item, nomeInterno);
            banco.Executar("insert into aditivo (oid, ritem, rdefinicao, svalor) select @p0, @p1, oid, @p2 from categoria_r where nomeinterno = @p3", oid, item, valor, nomeInterno);
        }

        // The parameters that a product's load reads (Produto: its description, offer price, price in cash, stock of other
        // branches, code), each "N" unless given, and products moved by their code (CHAVE_MOVIMENTACAO_ORCAMENTO "C"); OIDs
        // from oid on.
        public static void ParametrosProduto(this HostFixture banco, int oid, params (string Nome, string Valor)[] valores)
        {
            foreach (var nome in new[] { "UTILIZAR_DESCRICAO_LONGA_PRODUTOS", "GRUPO_OFERTAS", "PRECO_LISTA_OFERTA", "CONFERE_ESTOQUE_OFERTA", "LISTA_OFERTAS_POR_FILIAL",
                         "LISTA_OFERTA_POR_CONDICAO_PAGAMENTO", "OFERTA_SELETIVA", "EXIBIR_PRECO_COMISSAO_NA_CONSULTA_PRODUTOS", "EXIBIR_ESTOQUE_OUTRAS_FILIAIS" })
                banco.Parametro(oid++, nome, valores.Where(v => v.Nome == nome).Select(v => v.Valor).FirstOrDefault() ?? "N");
            banco.Parametro(oid, "CHAVE_MOVIMENTACAO_ORCAMENTO", "C");
        }
    }
}
