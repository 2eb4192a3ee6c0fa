// Stand-in for the members that the Fenix COM library's business classes share: session, connection, return type, logs, paging, filters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace fenix
{
    public class ClasseNegocio
    {
        /// <summary>Filters added by AdicionarFiltro: the oEnum code and the value, in the order they came.</summary>
        protected readonly List<KeyValuePair<string, object>> Filtros = new List<KeyValuePair<string, object>>();

        public int IdSessao { get; private set; }
        public string StringConexao { get; private set; }
        public string TipoRetornoDados { get; private set; }

        /// <summary>Messages for the user, warnings and errors of the last calls, until LimparLogErro.</summary>
        public string LogUsuario { get; protected set; }
        public string LogAviso { get; protected set; }
        public string Log { get; protected set; }

        /// <summary>The exception of the last call the object refused (Recusar), until LimparLogErro.</summary>
        public ExcecaoFenix oExcecao { get; private set; }

        public int nTamanhoDaPagina { get; set; }
        public int nNumeroDaPagina { get; set; }

        public EnumFenix oEnum { get; } = new EnumFenix();

        // The methods answer a value, as the component's do: the program calls them inside lambdas that return one.

        public object Inicializar(int idSessao) => IdSessao = idSessao;

        public object DefinirStringConexao(string stringConexao) => StringConexao = stringConexao;

        /// <summary>Only JSON (also the default, when no type is given) is answered.</summary>
        public object DefinirTipoRetornoDados(string tipo)
        {
            if (!string.IsNullOrEmpty(tipo) && !string.Equals(tipo, "JSON", StringComparison.OrdinalIgnoreCase))
                Log = "Tipo de retorno de dados não suportado: " + tipo;
            else
                TipoRetornoDados = tipo;
            return null;
        }

        public object LimparLogErro()
        {
            oExcecao = null;
            return LogUsuario = LogAviso = Log = null;
        }

        /// <summary>
        /// Refuses the call as the component does: its exception object of the kind given (4000-5000 a message for the
        /// user, 501 a wrong password, 6000-7000 an error), to be thrown.
        /// </summary>
        protected Exception Recusar(double tipo, string mensagem, [System.Runtime.CompilerServices.CallerMemberName] string metodo = null)
        {
            oExcecao = new ExcecaoFenix { nTipoExcecao = tipo, cMensagem = mensagem, cMetodo = GetType().Name + "." + metodo };
            return new InvalidOperationException(mensagem);
        }

        public object LimparFiltro()
        {
            Filtros.Clear();
            return null;
        }

        public object AdicionarFiltro(string filtro, object valor)
        {
            Filtros.Add(new KeyValuePair<string, object>(filtro, valor));
            return null;
        }

        /// <summary>
        /// The class's list: its query (ConsultaLista) with the condition of each filter added, one page of it
        /// (nTamanhoDaPagina, nNumeroDaPagina), in JSON; empty when no row matches.
        /// </summary>
        public string BuscarLista()
        {
            var condicoes = new Condicoes();
            foreach (var filtro in Filtros)
                condicoes.E(true, CondicaoFiltro(filtro.Key) ?? throw new NotSupportedException($"{GetType().Name} não tem o filtro {filtro.Key}."), filtro.Value);
            return Listar(ConsultaLista, condicoes.Texto, OrdemLista, condicoes.Valores);
        }

        /// <summary>The select of BuscarLista over the program's tables, its columns named after the result's properties.</summary>
        protected virtual string ConsultaLista => throw new NotSupportedException(GetType().Name + " não tem lista.");

        /// <summary>
        /// The condition that a filter puts on the columns of ConsultaLista (q."Name"), {0} standing for its value; null for
        /// a filter the class does not take.
        /// </summary>
        protected virtual string CondicaoFiltro(string filtro) => null;

        protected virtual string OrdemLista => "1";

        /// <summary>All the rows of the query as a JSON array (empty array when none), for the calls read whole.</summary>
        protected string LerLista(string consulta, params object[] valores) => BancoFenix.Json(BancoFenix.Ler(StringConexao, consulta, valores));

        /// <summary>The first row of the query as a JSON object; empty when there is none.</summary>
        protected string LerObjeto(string consulta, params object[] valores)
        {
            var linhas = BancoFenix.Ler(StringConexao, consulta, valores);
            return linhas.Count == 0 ? "" : BancoFenix.Objeto(linhas[0]).ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// One page of the rows of the query (q) that meet the condition, each with the total of rows (RowsCount), in JSON;
        /// empty when none.
        /// </summary>
        protected string Listar(string consulta, string condicao, string ordem, params object[] valores)
        {
            var onde = string.IsNullOrEmpty(condicao) ? "" : " where " + condicao;
            var pagina = nTamanhoDaPagina > 0 ? $" limit {nTamanhoDaPagina} offset {Math.Max(nNumeroDaPagina - 1, 0) * nTamanhoDaPagina}" : "";
            var linhas = BancoFenix.Ler(StringConexao, $"select q.*, count(*) over () as \"RowsCount\" from ({consulta}) q{onde} order by {ordem}{pagina}", valores);
            return linhas.Count == 0 ? "" : BancoFenix.Json(linhas);
        }

        /// <summary>The conditions of a list's query (q) joined by "and", each with its value as the next parameter (@p0, @p1 ...).</summary>
        protected sealed class Condicoes
        {
            private readonly List<string> _condicoes = new List<string>();
            private readonly List<object> _valores = new List<object>();

            /// <summary>Adds the condition, {0} standing for its value, when dado holds.</summary>
            public Condicoes E(bool dado, string condicao, object valor)
            {
                if (dado)
                {
                    _condicoes.Add(string.Format(condicao, "@p" + _valores.Count));
                    _valores.Add(valor);
                }
                return this;
            }

            public string Texto => string.Join(" and ", _condicoes);
            public object[] Valores => _valores.ToArray();
        }
    }

    /// <summary>The component's exception object, as the program reads it.</summary>
    public class ExcecaoFenix
    {
        public double nTipoExcecao { get; set; }
        public string cMensagem { get; set; }
        public string cListaChamadas { get; set; }
        public double nNumeroLinha { get; set; }
        public string cComando { get; set; }
        public string cMetodo { get; set; }
    }

    /// <summary>
    /// The codes of the component's filters and kinds (oEnum), each its member's name (nameof); each class's file adds
    /// the ones it takes.
    /// </summary>
    public partial class EnumFenix
    {
    }
}
