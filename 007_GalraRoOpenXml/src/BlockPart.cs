using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace GalraRo.OpenXml
{
  /// <summary>
  /// Processes a container element by running its alias commands, then dispatching each child to
  /// its own part type.
  /// </summary>
  public class BlockPart : ElementPart
  {
    public BlockPart(WordDocument wordDocument, OpenXmlElement element, object instance) : base(wordDocument, element, instance) { }

    public override void Process()
    {
      ExecuteCommands();

      // A hidden block skips all children, so nothing inside it is filled.
      if (OpenXmlHelper.IsHidden(Element))
        return;

      // The children are listed first, as a repeat or group child removes itself and would end the walk.
      foreach (var element in Element.Elements().ToList())
      {
        var elementPart = ElementPart.Create(WordDocument, element, Instance);

        if (elementPart == null)
          continue;

        elementPart.Process();
      }
    }
  }
}
