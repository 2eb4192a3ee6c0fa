/*
 * Groups the items of a collection on the instance by one or more property values and stores the
 * groups in Data. Each group is an ExpandoObject holding GroupKey, one member per grouping
 * property and an Items list. Groups keep the order in which their first item appears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text;
using GalraRo.Core;

namespace GalraRo.OpenXml.Commands
{
    public class GroupCommand : CommandBase
    {
        public GroupCommand(string fieldExpression, string expression, DocumentFormat.OpenXml.OpenXmlElement element, object instance)
            : base(expression, element, instance, null)
        {
            FieldExpression = fieldExpression;
        }

        public string FieldExpression { get; }

        public object Data { get; set; }

        protected override void Execute()
        {
            if (string.IsNullOrEmpty(FieldExpression)) return;

            var items = OpenXmlHelper.GetInstanceValue(Instance, FieldExpression) as IEnumerable;
            if (items == null || !items.HasItems()) return;

            // Example: "(Category,Size)" becomes the parameters "Category" and "Size"; a parameter
            // repeated in the list makes Dictionary.Add throw.
            var arrParams = Expression.Replace("(", string.Empty).Replace(")", string.Empty).Split(',');

            var output = new List<object>();
            foreach (var item in items)
            {
                var group = new StringBuilder();

                var values = new Dictionary<string, object>();
                foreach (var param in arrParams)
                {
                    var value = OpenXmlHelper.GetInstanceValue(item, param);
                    values.Add(param, value);

                    // GroupKey joins the non-null values with no separator, so Category "A" and
                    // Size 1 give "A1".
                    if (value != null) 
                        group.Append(value);
                }
                
                // Looks for an existing group with the same property values; each value is compared as text.
                var pair = output.Cast<ExpandoObject>()
                    .FirstOrDefault(g => arrParams.All(p =>
                        Convert.ToString(((IDictionary<string, object>)g)[p]) == Convert.ToString(values[p])));

                // Stays null when an existing group matched, and is then pointed at that group
                // below.
                ICollection<KeyValuePair<string, object>> pairOutput = null;

                if (pair == null)
                {
                    pair = new ExpandoObject();

                    output.Add(pair);
                    pairOutput = pair;
                    // Adding through the ICollection view of the ExpandoObject creates dynamic
                    // members, so a group can be read as g.GroupKey, g.Category and g.Items.
                    pairOutput.Add(new KeyValuePair<string, object>("GroupKey", group.ToString()));

                    foreach (var kp in values)
                    {
                        pairOutput.Add(kp);
                    }

                    pairOutput.Add(new KeyValuePair<string, object>("Items", new List<object>()));
                }

                if (pairOutput == null) 
                    pairOutput = pair;

                var tmpItems = pairOutput.FirstOrDefault(g => g.Key == "Items").Value as IList<object>;
                tmpItems?.Add(item);
            }

            Data = output;
        }
    }
}
