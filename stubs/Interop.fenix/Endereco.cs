// Stand-in for fenix.Endereco, fenix.EnderecoCliente and fenix.CEP, the Fenix system's address classes: the districts registered beforehand (BAIRRO), the address classifications (CATEGORIA_R) and a postal code's address (CEP, CIDADE_R, PROVINCIA_R).
using System;
using System.Collections.Generic;

namespace fenix
{
    public class Endereco : ClasseNegocio
    {
        /// <summary>One page of the districts whose name starts with the text (all without one), in JSON; empty when none.</summary>
        public string ObterListaBairros(string bairro) =>
            Listar("select oid, nome as bairro from bairro where oid > 7", string.IsNullOrEmpty(bairro) ? null : "q.bairro ilike @p0 || '%'", "q.bairro, q.oid",
                string.IsNullOrEmpty(bairro) ? new object[0] : new object[] { bairro });
    }

    public class EnderecoCliente : ClasseNegocio
    {
        /// <summary>
        /// One page of the address classifications, in JSON: the categories beside Comercial (1068, one of the codes the
        /// program's TipoClassificacaoEndereco names), under the same category.
        /// </summary>
        public string ObterListaClassificacao() =>
            Listar("select oid, nome as classificacao from categoria_r where oid > 7 and rsuper = (select rsuper from categoria_r where oid = 1068)", null, "q.oid");
    }

    /// <summary>A postal code's address, from the postal codes the program keeps (CEP), its city and state.</summary>
    public class CEP : ClasseNegocio
    {
        private Dictionary<string, object> _cep = new Dictionary<string, object>();

        /// <summary>Takes the postal code of those digits: whether it is kept.</summary>
        public object DefinirValor(string cep)
        {
            var linhas = BancoFenix.Ler(StringConexao, "select c.tipologradouro, c.logradouro, c.bairro, c.cidade, c.uf, coalesce(c.rcidade, m.oid) as oidcidade, " +
                                                       "coalesce(m.rprovincia, p.oid) as oiduf from cep c left join provincia_r p on p.sigla = c.uf " +
                                                       "left join cidade_r m on m.oid = c.rcidade or (c.rcidade is null and m.nome = c.cidade and m.rprovincia = p.oid) " +
                                                       "where c.cep = @p0 limit 1", cep);
            _cep = linhas.Count > 0 ? linhas[0] : new Dictionary<string, object>();
            return linhas.Count > 0;
        }

        private string Texto(string coluna) => _cep.TryGetValue(coluna, out var valor) ? (valor as string)?.Trim() : null;

        private int Oid(string coluna) => _cep.TryGetValue(coluna, out var valor) && valor != null ? Convert.ToInt32(valor) : 0;

        public string ObterTipoLogradouro() => Texto("tipologradouro");
        public string ObterLogradouro() => Texto("logradouro");
        public string ObterBairro() => Texto("bairro");
        public string ObterCidade() => Texto("cidade");
        public int ObterOIDCidade() => Oid("oidcidade");
        public string ObterUF() => Texto("uf");
        public int ObterOIDUF() => Oid("oiduf");
    }
}
