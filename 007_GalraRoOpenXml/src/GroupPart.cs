/*
 * Repeats an element once per item of the data that its group command produced. The element is
 * detached as a template, and each item gets a clone that is processed with that item as its
 * instance and then inserted back.
 */
using System.Collections;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using GalraRo.Core;
using GalraRo.OpenXml.Commands;

namespace GalraRo.OpenXml
{
  public class GroupPart : ElementPart
  {
    public GroupPart(WordDocument wordDocument, OpenXmlElement element, object instance) : base(wordDocument, element, instance)
    {
    }

    public override void Process()
    {
      ExecuteCommands();

      if (OpenXmlHelper.IsHidden(Element))
        return;

      var orderCommand = GetCommand<GroupCommand>();
      // If there is no GroupCommand or no data, the element stays in place untouched.
      var collection = orderCommand?.Data as IEnumerable;

      if (collection == null || !collection.HasItems())
        return;

      // The template is detached once, and each processed clone is added back at the template's position.
      var parent = Parent;
      var nextSibling = Element.NextSibling();
      Element.Remove();

      foreach (var item in collection)
      {
        var clonedElement = Element.CloneElement();
        // The clone's first alias is removed before Create classifies it.
        clonedElement.Descendants<SdtAlias>().FirstOrDefault()?.Remove();

        var elementPart = ElementPart.Create(WordDocument, clonedElement, item);

        // A clone that Create does not match is never inserted, so its item yields no output.
        if (elementPart == null)
          continue;

        elementPart.Process();

        // Inserting every clone before the same next sibling keeps collection order.
        if (nextSibling != null)
          parent.InsertBefore(clonedElement, nextSibling);
        else
          parent.AppendChild(clonedElement);
      }
    }
  }
}
