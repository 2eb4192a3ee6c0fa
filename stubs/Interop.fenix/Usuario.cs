// Stand-in for fenix.Usuario and fenix.ctrClassConsultaUsuario, the Fenix system's user and user enquiry classes: users and groups (USUARIO and ITEM; a group is a user too, its main group ITEM.RESCOPO), their company and branches (UTILIZACAO, FILIALCAD, EMPRESACAD) and the groups they belong to (GRUPOUSUARIO).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace fenix
{
    public class Usuario : ClasseNegocio
    {
        private const string Consulta =
            "select u.oid, i.nome, i.rescopo, f.oid as oidfilial, f.filial, f.nome as nomefilial, e.oid as oidempresa, e.codigo as codigoempresa, " +
            "e.nome as nomeempresa, (select string_agg(t.rutilizado::text, ',' order by t.rutilizado) from utilizacao t join filialcad a on a.oid = t.rutilizado " +
            "where t.ritem = u.oid) as filiais from usuario u left join item i on i.oid = u.oid " +
            "left join lateral (select rutilizado from utilizacao where ritem = u.oid and runidade = 10449 order by oid limit 1) d on true " +
            "left join filialcad f on f.oid = d.rutilizado left join empresacad e on e.oid = f.oidempresa where u.oid = @p0";

        private int? _oid;
        private Dictionary<string, object> _dados;
        private readonly List<KeyValuePair<int, bool>> _grupos = new List<KeyValuePair<int, bool>>();
        private int? _grupoPrincipal;
        private string _senha;

        /// <summary>The user Definir chose, else the session's (SESSAOAPLICATIVO of IdSessao); none gives 0 and empty values.</summary>
        private Dictionary<string, object> Dados
        {
            get
            {
                if (_dados != null) return _dados;
                var oid = _oid ?? BancoFenix.Valor(StringConexao, "select rusuario from sessaoaplicativo where oid = @p0", IdSessao);
                var linhas = oid == null ? null : BancoFenix.Ler(StringConexao, Consulta, Convert.ToInt32(oid));
                return _dados = linhas?.Count > 0 ? linhas[0] : new Dictionary<string, object>();
            }
        }

        private object Dado(string nome) => Dados.TryGetValue(nome, out var valor) ? valor : null;

        public int OIDUsuario => Convert.ToInt32(Dado("oid") ?? 0);
        public string cNome => Dado("nome") as string;
        /// <summary>The OIDs of the branches the user uses (UTILIZACAO), joined with commas.</summary>
        public string cOidFiliaisAutorizadas => Dado("filiais") as string;
        public int OIDEmpresa => Convert.ToInt32(Dado("oidempresa") ?? 0);
        public string cCodigoEmpresa => Dado("codigoempresa")?.ToString();
        public string cNomeEmpresa => Dado("nomeempresa") as string;

        /// <summary>The user's branch: the first it works in (UTILIZACAO of unit 10449).</summary>
        public string ObterIDFilialUsuario() => Dado("filial")?.ToString();
        public int ObterOIDFilialUsuario() => Convert.ToInt32(Dado("oidfilial") ?? 0);
        public string ObterNomeFilialUsuario() => Dado("nomefilial") as string;

        /// <summary>The user's main group (ITEM.RESCOPO), null when it has none.</summary>
        public object ObterGrupoPrincipal() => Dado("rescopo") == null ? (object)null : Convert.ToInt32(Dado("rescopo"));

        /// <summary>Takes the stored user of that OID; one the tables do not hold is refused for the user.</summary>
        public object Definir(int codigo)
        {
            _oid = codigo;
            _dados = null;
            return Dado("oid") != null ? true : throw Recusar(4000, $"Usuário {codigo} não encontrado.");
        }

        public object AdicionarGrupo(int grupo)
        {
            _grupos.Add(new KeyValuePair<int, bool>(grupo, true));
            return true;
        }

        public object RemoverGrupo(int grupo)
        {
            _grupos.Add(new KeyValuePair<int, bool>(grupo, false));
            return true;
        }

        public object DefinirGrupoPrincipal(int grupo) => _grupoPrincipal = grupo;

        public object DefinirSenha(string senha) => _senha = senha;

        /// <summary>
        /// Stores, in one transaction, the groups added and removed (GRUPOUSUARIO), the main group (ITEM.RESCOPO) and the
        /// new password (USUARIO.SENHA, in the form it holds them) given since the user was taken.
        /// </summary>
        public object Gravar()
        {
            using (var banco = new GravacaoOrcamentoVenda.Banco(StringConexao))
            {
                foreach (var grupo in _grupos)
                {
                    banco.Executar("delete from grupousuario where rusuario = @p0 and rgrupo = @p1", OIDUsuario, grupo.Key);
                    if (grupo.Value)
                        banco.Executar("insert into grupousuario (rusuario, rgrupo) values (@p0, @p1)", OIDUsuario, grupo.Key);
                }
                if (_grupoPrincipal != null)
                    banco.Executar("update item set rescopo = @p0 where oid = @p1", _grupoPrincipal, OIDUsuario);
                if (_senha != null)
                    banco.Executar("update usuario set senha = @p0 where oid = @p1", Senha(cNome ?? "", _senha), OIDUsuario);
                banco.Confirmar();
            }
            _grupos.Clear();
            _grupoPrincipal = null;
            _senha = null;
            _dados = null;
            return true;
        }

        /// <summary>The user of that name (ITEM.NOME, in capitals) whose stored password is this one; null when none.</summary>
        internal static int? PelaSenha(string stringConexao, string nome, string senha)
        {
            nome = (nome ?? "").ToUpper().TrimEnd();
            var oid = BancoFenix.Valor(stringConexao, "select u.oid from usuario u join item i on i.oid = u.oid where i.nome = @p0 and u.senha = @p1",
                nome, Senha(nome, senha ?? ""));
            return oid == null ? (int?)null : Convert.ToInt32(oid);
        }

        /// <summary>
        /// A password in the form USUARIO.SENHA holds it, as the program writes and compares it (UsuarioRules): the one-way
        /// code of key 11 (hex SHA-256 of the key and the text) of the user's name in capitals and the password; never decoded.
        /// </summary>
        private static string Senha(string nome, string senha)
        {
            using (var sha = SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes("11:" + nome.ToUpper().TrimEnd() + senha.TrimEnd()))).Replace("-", "");
        }
    }

    /// <summary>The user enquiry: users and groups not deleted, by the start of the name, the groups a user belongs to, those under a main group.</summary>
    public class ctrClassConsultaUsuario : ClasseNegocio
    {
        public string cFiltroUsuario { get; set; }
        /// <summary>A user whose groups (GRUPOUSUARIO) are asked for.</summary>
        public int nFiltroOIDGrupo { get; set; }
        /// <summary>A user or group whose members by main group (ITEM.RESCOPO) are asked for.</summary>
        public int nFiltroOIDUsuario { get; set; }

        /// <summary>One page of the users that meet the filters, in JSON; empty when none.</summary>
        public string Consultar()
        {
            var condicoes = new Condicoes()
                .E(!string.IsNullOrEmpty(cFiltroUsuario), "q.\"Nome\" ilike {0} || '%'", cFiltroUsuario)
                .E(nFiltroOIDGrupo > 0, "q.oid in (select rgrupo from grupousuario where rusuario = {0})", nFiltroOIDGrupo)
                .E(nFiltroOIDUsuario > 0, "q.\"OidGrupoPrincipal\" = {0}", nFiltroOIDUsuario);
            return Listar("select u.oid, i.nome as \"Nome\", i.rescopo as \"OidGrupoPrincipal\" from usuario u join item i on i.oid = u.oid " +
                          "where u.oid > 7 and i.excluido = 0", condicoes.Texto, "q.\"Nome\", q.oid", condicoes.Valores);
        }
    }
}
