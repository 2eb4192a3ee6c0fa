using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DynamicExpresso;

namespace GalraRo.Core
{
    /// <summary>
    /// Evaluates C#-like expressions against an object whose members are reached by bare name
    /// ("Nome", "Data.Itens.Count > 0"); the instance may also be a dictionary such as an
    /// ExpandoObject. Expressions added with AddExpression are evaluated together by Execute.
    /// </summary>
    public class Evaluator
    {
        private readonly string _expressao;
        private readonly object _instancia;
        private readonly List<EvaluatorExpression> _expressoes = new List<EvaluatorExpression>();

        public Evaluator(string expression, object instance)
        {
            _expressao = expression;
            _instancia = instance;
        }

        public EvaluatorExpression AddExpression(string expression)
        {
            var expressao = new EvaluatorExpression(expression);
            _expressoes.Add(expressao);
            return expressao;
        }

        /// <summary>
        /// Evaluates every added expression (each keeps its result) and gives the value of the
        /// main one.
        /// </summary>
        public object Execute()
        {
            var interpretador = Interpretador();
            foreach (var expressao in _expressoes)
                expressao.Resultado = interpretador.Eval(expressao.Expression);
            return string.IsNullOrWhiteSpace(_expressao) ? null : interpretador.Eval(_expressao);
        }

        /// <summary>
        /// One variable per member of the instance, typed by its value so that members of an
        /// object-typed property can be reached.
        /// </summary>
        private Interpreter Interpretador()
        {
            var interpretador = new Interpreter();
            if (_instancia is IDictionary<string, object> dicionario)
            {
                foreach (var item in dicionario)
                    interpretador.SetVariable(item.Key, item.Value, item.Value?.GetType() ?? typeof(object));
            }
            else if (_instancia != null)
            {
                foreach (var propriedade in _instancia.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetIndexParameters().Length == 0))
                {
                    var valor = propriedade.GetValue(_instancia);
                    interpretador.SetVariable(propriedade.Name, valor, valor?.GetType() ?? propriedade.PropertyType);
                }
            }
            return interpretador;
        }
    }

    /// <summary>
    /// One expression of an Evaluator and the result its last Execute gave.
    /// </summary>
    public class EvaluatorExpression
    {
        public EvaluatorExpression(string expression)
        {
            Expression = expression;
        }

        public string Expression { get; }

        internal object Resultado { get; set; }

        public T Execute<T>()
        {
            if (Resultado == null) return default(T);
            if (Resultado is T valor) return valor;
            return (T)Convert.ChangeType(Resultado, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
        }
    }
}
