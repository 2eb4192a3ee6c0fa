/*
 * Repeats an element once per item of the collection read from the instance by the element's
 * alias. Each item's clone is processed with that item as its instance, then inserted after the
 * previous one.
 */
using System.Collections;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using GalraRo.Core;

namespace GalraRo.OpenXml
{
  public class ListPart : ElementPart
  {
    public ListPart(WordDocument wordDocument, OpenXmlElement element, object instance) : base(wordDocument, element, instance)
    {
    }

    public override void Process()
    {
      // Create builds a ListPart only when an alias exists, so alias is not null here.
      var alias = Element.GetAlias();

      ExecuteCommands();

      if (OpenXmlHelper.IsHidden(Element))
        return;

      var collection = OpenXmlHelper.GetInstanceValue(Instance, alias.Val) as IEnumerable;

      if (collection == null || !collection.HasItems())
        return;

      // The template is detached once, and each processed clone is added back where the template stood.
      var anchor = Element.PreviousSibling();
      Element.Remove();

      foreach (var item in collection)
      {
        var clonedElement = Element.CloneElement();
        clonedElement.Descendants<SdtAlias>().FirstOrDefault()?.Remove();

        var elementPart = ElementPart.Create(WordDocument, clonedElement, item);

        if (elementPart == null)
          continue;

        elementPart.Process();

        // With no previous sibling, the first clone goes to the front of Parent.
        if (anchor == null)
          Parent.PrependChild(clonedElement);
        else
          Parent.InsertAfter(clonedElement, anchor);
        // The anchor moves forward so that items A and B placed after sibling P come out as P, A,
        // B.
        anchor = clonedElement;
      }
    }
  }
}
