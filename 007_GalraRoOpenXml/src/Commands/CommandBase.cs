/*
 * Parses alias strings of the form "commands#field" into command objects and runs them against an
 * Open XML element. GetCommands splits the text and Create maps each command name to a subclass.
 * Commands built with an evaluator register their argument text with that shared evaluator.
 * ExecuteCommands then runs the evaluator once and executes only the commands whose IsAfter flag
 * matches the requested pass, so callers invoke it once before and once after writing content.
 */
using DocumentFormat.OpenXml;
using GalraRo.Core;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace GalraRo.OpenXml.Commands
{
    public abstract class CommandBase
    {
        protected abstract void Execute();

        /// <summary>
        /// Registration happens at construction, so every expression is known to the evaluator
        /// before ExecuteCommands runs it; with no evaluator, EvaluatorExpression stays null.
        /// </summary>
        protected CommandBase(string expression, OpenXmlElement element, object instance, Evaluator eval)
        {
            Expression = expression;
            Element = element;
            Instance = instance;
            Eval = eval;

            if (eval != null)
                EvaluatorExpression = Eval.AddExpression(expression);
        }

        public OpenXmlElement Element { get; set; }

        public Evaluator Eval { get; set; }

        public EvaluatorExpression EvaluatorExpression { get; set; }

        public string Expression { get; set; }

        public object Instance { get; set; }

        public bool IsAfter { get; set; }

        /// <summary>
        /// Example: "sum(Price:N2)" gives the name "sum" (the text before the first parenthesis)
        /// and the argument "(Price:N2)", parentheses included; an unknown name or text without
        /// parentheses yields null.
        /// </summary>
        protected static CommandBase Create(string fieldExpression, string expression, OpenXmlElement element, object instance, Evaluator eval)
        {
            var match = Regex.Match(expression, @"^.*?(?=\()");
            if (!match.Success) return null;

            var exp = Regex.Match(expression, @"\((.*?).*\)");
            if (!exp.Success) return null;

            switch (match.Value)
            {
                case "visible":
                    return new VisibleCommand(exp.Value, element, instance, eval);
                case "transform":
                    return new TransformCommand(exp.Value, element, instance, eval);
                case "sum":
                    return new SumCommand(fieldExpression, exp.Value, element, instance);
                case "group":
                    return new GroupCommand(fieldExpression, exp.Value, element, instance);
            }

            return null;
        }

        public static IList<CommandBase> ExecuteCommands(string expression, OpenXmlElement element, object instance, Evaluator eval, bool afterCommands = false)
        {
            var commands = GetCommands(expression, element, instance, eval);
            if (commands == null || !commands.Any()) return null;

            eval.Execute();

            foreach (var command in commands)
            {
                // Only TransformCommand sets IsAfter, so it runs in the after pass and every other
                // command runs in the before pass; all parsed commands are returned either way.
                if (command.IsAfter != afterCommands) continue;
                command.Execute();
            }

            return commands;
        }

        public static IList<CommandBase> GetCommands(string expression, OpenXmlElement element, object instance, Evaluator eval)
        {
            // Example: "visible(x);sum(Price)#Items" yields the commands "visible(x)" and
            // "sum(Price)" with the field "Items"; text without '#' yields null.
            var exps = expression.Split('#');
            if (exps.Length < 2) return null;

            var commands = exps[0].Split(';');
            var fieldExpression = exps[1];

            return commands.Length != 0
                ? commands.Select(c => Create(fieldExpression, c, element, instance, eval)).Where(command => command != null).ToList()
                : null;
        }

        public static IList<string> GetCommandsList(string expression)
        {
            var exps = expression.Split('#');

            var commands = exps[0].Split(';');
            return commands;
        }
    }
}
