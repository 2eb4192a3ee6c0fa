/*
 * Adds up one numeric property across a list on the instance and writes the formatted total into
 * the element's first Text node.
 */
using System.Collections;
using System.Linq;
using DocumentFormat.OpenXml.Wordprocessing;
using GalraRo.Core;

namespace GalraRo.OpenXml.Commands
{
    public class SumCommand : CommandBase
    {
        public SumCommand(string fieldExpression, string expression, DocumentFormat.OpenXml.OpenXmlElement element, object instance)
            : base(expression, element, instance, null)
        {
            FieldExpression = fieldExpression;
        }

        public string FieldExpression { get; }

        protected override void Execute()
        {
            // Example: "(Price:N2)" gives the field "Price" and the pattern "N2"; prices 2.5 and 4
            // total 6.5, which "{0:N2}" formats as "6.50" in the current culture.
            var @params = Expression.Replace("(", string.Empty).Replace(")", string.Empty).Split(':');
            string field = null;
            string pattern = null;

            field = @params[0];
            if (@params.Length > 1) pattern = @params[1];

            // Only an IList is summed; any other value leaves the total at 0.
            var items = OpenXmlHelper.GetInstanceValue(Instance, FieldExpression) as IList;
            double total = 0;

            if (items != null && items.Count > 0)
            {
                total += items.Cast<object>().Sum(item => OpenXmlHelper.GetInstanceValue(item, field).ToDouble());
            }

            var text = Element.Descendants<Text>().FirstOrDefault();
            if (text != null) text.Text = string.Format(string.Format("{{0:{0}}}", pattern), total);
        }
    }
}
