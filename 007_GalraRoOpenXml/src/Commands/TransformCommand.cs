/*
 * Replaces the element's first Text node with the string result of its evaluator expression;
 * IsAfter puts it in the after pass, so it overwrites text the part has already written.
 */
using DocumentFormat.OpenXml.Wordprocessing;
using System.Linq;

namespace GalraRo.OpenXml.Commands
{
    public class TransformCommand : CommandBase
    {
        public TransformCommand(string expression, DocumentFormat.OpenXml.OpenXmlElement element, object instance, GalraRo.Core.Evaluator eval) : base(expression, element, instance, eval)
        {
            IsAfter = true;
        }

        protected override void Execute()
        {
            if (EvaluatorExpression == null) return;

            var text = Element.Descendants<Text>().FirstOrDefault();
            if (text != null) text.Text = EvaluatorExpression.Execute<string>();
        }
    }
}
