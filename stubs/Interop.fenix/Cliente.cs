// Stand-in for fenix.Cliente, fenix.Representante and fenix.ctrClassPesquisarClientes, the Fenix system's customer classes: a customer of CLIENTE_R with its addresses, and the customer search.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace fenix
{
    public class Cliente : ClasseNegocio
    {
        /// <summary>
        /// The person's columns of CLIENTE_R, and the values the program's own ClienteMap reads beside them (ADITIVO,
        /// COMUNICACAO, with the telephone of TipoComunicacao.Telefone); the main address is the person's first ENDERECO.
        /// </summary>
        internal const string Colunas =
            "select c.oid as \"Codigo\", c.nome as \"Nome\", c.razaosocial as \"RazaoSocial\", c.identificador as \"CpfCnpj\", c.cid as \"CodigoTipoPessoa\", " +
            "(select max(a.svalor) from aditivo a where a.rdefinicao = 23735 and a.ritem = c.oid) as \"Apelido\", " +
            "(select max(a.dtvalor) from aditivo a where a.rdefinicao = 16353 and a.ritem = c.oid) as \"DataNascimento\", " +
            "(select max(a.svalor) from aditivo a where a.rdefinicao = 20202 and a.ritem = c.oid) as \"VendedorRelacionado\", " +
            "coalesce((select max(a.nvalor) from aditivo a where a.rdefinicao = 20202 and a.ritem = c.oid), 0) as \"CodigoVendedorRelacionado\", " +
            "(select max(m.valor) from comunicacao m where m.rtipo = '1071' and m.ritem = c.oid) as \"Telefone\", " +
            "(select max(m.valor) from comunicacao m where m.rtipo = '1075' and m.ritem = c.oid) as \"Celular\", " +
            "(select max(m.valor) from comunicacao m where m.rtipo = '32979' and m.ritem = c.oid) as \"Email\", " +
            "e.oid as \"CodigoEndereco\", e.cep as \"Cep\", e.rua as \"Logradouro\", e.rua as \"Endereco\", e.numero as \"NumeroEndereco\", " +
            "e.complemento as \"ComplementoEndereco\", e.bairro as \"Bairro\", e.referencia as \"Referencia\", " +
            "d.oid as \"Cidade.Codigo\", d.nome as \"Cidade.Nome\", u.oid as \"Estado.Codigo\", u.sigla as \"Estado.Sigla\" " +
            "from cliente_r c " +
            "left join endereco e on e.oid = (select min(x.oid) from endereco x where x.ritem = c.oid) " +
            "left join cidade_r d on d.oid = e.rcidade left join provincia_r u on u.oid = d.rprovincia";

        /// <summary>The customer DefinirValor chose.</summary>
        public int nOid { get; private set; }

        public object DefinirValor(int codigo) => nOid = codigo;

        /// <summary>The addresses handed for the customer on a quotation (one not registered has only those).</summary>
        public ListaEnderecoCliente oEndereco => _endereco ?? (_endereco = new ListaEnderecoCliente());

        private ListaEnderecoCliente _endereco;

        /// <summary>The chosen customer with its classifications and addresses (and theirs) in JSON; an unknown one is refused.</summary>
        public string ObterCliente()
        {
            var linhas = BancoFenix.Ler(StringConexao, Colunas + " where c.oid = @p0", nOid);
            if (linhas.Count == 0)
                throw Recusar(4001, $"Cliente {nOid} não encontrado.");
            var cliente = BancoFenix.Objeto(linhas[0]);
            var enderecos = new JArray();
            foreach (var endereco in BancoFenix.Ler(StringConexao,
                "select e.oid as \"Codigo\", e.cep as \"Cep\", e.rua as \"Logradouro\", e.numero as \"Numero\", e.complemento as \"Complemento\", " +
                "e.bairro as \"Bairro\", e.referencia as \"Referencia\", d.oid as \"Cidade.Codigo\", d.nome as \"Cidade.Nome\", " +
                "u.oid as \"Estado.Codigo\", u.sigla as \"Estado.Sigla\" " +
                "from endereco e left join cidade_r d on d.oid = e.rcidade left join provincia_r u on u.oid = d.rprovincia " +
                "where e.ritem = @p0 order by e.oid", nOid))
            {
                var objeto = BancoFenix.Objeto(endereco);
                objeto["Classificacoes"] = new JArray(BancoFenix.Ler(StringConexao, "select rcategoria from classificacao where ritem = @p0 order by oid", endereco["Codigo"])
                    .Select(c => c["rcategoria"]));
                enderecos.Add(objeto);
            }
            cliente["Classificacoes"] = new JArray(BancoFenix.Ler(StringConexao, "select rcategoria from classificacao where ritem = @p0 order by oid", nOid)
                .Select(c => c["rcategoria"]));
            cliente["Enderecos"] = enderecos;
            return cliente.ToString(Formatting.None);
        }
    }

    /// <summary>An indicator (ObterIndicador) is read as a customer is.</summary>
    public partial class Representante : Cliente
    {
    }

    public class ctrClassPesquisarClientes : ClasseNegocio
    {
        public string cFiltroCidadeCliente { get; set; }
        public string cFiltroCnpjCpfCliente { get; set; }
        public string cFiltroInscrEstadualCliente { get; set; }
        public string cFiltroNomeCliente { get; set; }
        public string cFiltroApelidoCliente { get; set; }
        public string cFiltroUFCliente { get; set; }
        public int nFiltroCodigoVendedorRelacionado { get; set; }
        public string cCodigoVendedor { get; set; }

        /// <summary>
        /// One page of the customers that hold each filter given (names in part and in any case, the document by its
        /// digits), by name; when none does, the search is refused for the user with "Nenhum registro encontrado.", as
        /// OrcamentoService.CadastrarAtualizarCliente takes it before registering a new customer.
        /// </summary>
        public string Pesquisar()
        {
            var condicoes = new Condicoes();
            void Filtro(object valor, string condicao) => condicoes.E(!(valor == null || valor as string == "" || valor is int numero && numero == 0), condicao, valor);
            Filtro(cFiltroNomeCliente, "q.\"Nome\" ilike '%' || {0} || '%'");
            Filtro(cFiltroApelidoCliente, "q.\"Apelido\" ilike '%' || {0} || '%'");
            Filtro(cFiltroCidadeCliente, "q.\"NomeCidade\" ilike '%' || {0} || '%'");
            Filtro(cFiltroUFCliente, "upper(q.sigla) = upper({0})");
            Filtro(cFiltroCnpjCpfCliente, "regexp_replace(q.cgc, '[^0-9]', '', 'g') = {0}");
            Filtro(cFiltroInscrEstadualCliente, "q.inscricao_estadual = {0}");
            Filtro(nFiltroCodigoVendedorRelacionado, "q.\"CodigoVendedorRelacionado\" = {0}");
            var clientes = Listar("select c.oid as \"Codigo\", c.nome as \"Nome\", c.razaosocial as razsoc, c.identificador as cgc, c.cid as \"CID\", " +
                                  "(select max(a.svalor) from aditivo a where a.rdefinicao = 23735 and a.ritem = c.oid) as \"Apelido\", " +
                                  "(select max(a.svalor) from aditivo a where a.rdefinicao in (3009, 28252) and a.ritem = c.oid) as inscricao_estadual, " +
                                  "coalesce((select max(a.nvalor) from aditivo a where a.rdefinicao = 20202 and a.ritem = c.oid), 0) as \"CodigoVendedorRelacionado\", " +
                                  "d.nome as \"NomeCidade\", u.sigla as sigla " +
                                  "from cliente_r c " +
                                  "left join endereco e on e.oid = (select min(x.oid) from endereco x where x.ritem = c.oid) " +
                                  "left join cidade_r d on d.oid = e.rcidade left join provincia_r u on u.oid = d.rprovincia",
                condicoes.Texto, "q.\"Nome\", q.\"Codigo\"", condicoes.Valores);
            return clientes != "" ? clientes : throw Recusar(4000, "Nenhum registro encontrado.");
        }
    }

    /// <summary>The addresses handed for a customer on a quotation: the stand-in keeps none of its own, they are read from ENDERECO.</summary>
    public class ListaEnderecoCliente : ClasseNegocio
    {
        public bool LimparLista() => true;

        public bool LimparPropriedades() => true;
    }
}
