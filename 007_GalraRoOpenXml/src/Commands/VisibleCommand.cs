/*
 * Evaluates its expression as a boolean in the before pass and hides the element through
 * OpenXmlHelper.Hide when the result is false; without an evaluator it does nothing.
 */
using GalraRo.Core;

namespace GalraRo.OpenXml.Commands
{
    public class VisibleCommand : CommandBase
    {
        public VisibleCommand(string expression, DocumentFormat.OpenXml.OpenXmlElement element, object instance, Evaluator eval)
            : base(expression, element, instance, eval)
        {
        }

        protected override void Execute()
        {
            if (EvaluatorExpression == null) return;

            var result = EvaluatorExpression.Execute<bool>();
            if (result) return;

            OpenXmlHelper.Hide(Element);
        }
    }
}
