/*
 * Fills one content control with text from the instance, calling the part's command hooks before
 * and after the text is written.
 */
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace GalraRo.OpenXml
{
    public class TextPart : ElementPart
    {
        private IList<string> _ignoredCommands = new List<string>() { "label", "sum" };

        public TextPart(WordDocument wordDocument, OpenXmlElement element, object instance)
            : base(wordDocument, element, instance)
        {
        }

        public override void Process()
        {
            var colName = OpenXmlHelper.GetAlias(Element);
            var arrCommands = colName.Val.Value.Split('#');

            ExecuteCommands(null);

            // Example: "sum(Price)#Items" stops here and keeps the total SumCommand wrote. The
            // test is a substring match on the command part, and an alias without '#' always
            // continues.
            if (arrCommands.Length > 1 && _ignoredCommands.Any(i => arrCommands[0].Contains(i))) return;

            OpenXmlHelper.RemoveRemainingRuns(Element.Descendants<OpenXmlCompositeElement>());

            var text = Element.Descendants<Text>().FirstOrDefault();
            if (text == null) return;

            var id = Element.Descendants<SdtId>().FirstOrDefault();
            // Each processed control gets a fresh id from the document's counter.
            if (id != null) id.Val = WordDocument.GetUniqueId();
            text.Text = OpenXmlHelper.GetInstanceString(Instance, colName.Val, Eval);

            ExecuteAfterCommands(null);
        }
    }
}
