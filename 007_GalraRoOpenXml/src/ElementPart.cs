/*
 * Chooses the part type that handles a WordprocessingML element and runs the commands written in
 * its content control alias. Create tests fixed cases in order and returns the first match, or
 * null. Subclasses call ExecuteCommands first in Process; it fills Eval and Commands, and
 * GetCommand reads them afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using GalraRo.Core;
using GalraRo.OpenXml.Commands;

namespace GalraRo.OpenXml
{
  public abstract class ElementPart
  {
    protected ElementPart(WordDocument wordDocument, OpenXmlElement element, object instance)
    {
      WordDocument = wordDocument;
      Element = element;
      // Parent is captured here so that subclasses can still insert clones after Process has
      // removed Element from the tree.
      Parent = element.Parent;
      Instance = instance;
    }

    public OpenXmlElement Element { get; set; }
    public Evaluator Eval { get; set; }

    public object Instance { get; set; }

    public OpenXmlElement Parent { get; set; }

    public WordDocument WordDocument { get; set; }

    public IList<CommandBase> Commands { get; set; }

    public static ElementPart Create(WordDocument wordDocument, OpenXmlElement element, object instance)
    {
      if (element is SdtProperties || element is RunProperties || element is ParagraphProperties)
        return null;

      var alias = element.GetAlias();
      // When an alias exists but no instance value is found for it, the current instance itself
      // stands in.
      var value = alias == null ? null : instance.GetInstanceValue(alias.Val) ?? instance;

      var commands = alias != null ? CommandBase.GetCommandsList(alias.Val) : null;

      if (element is Table && element.Elements<SdtRow>().Any())
        return new TablePart(wordDocument, element as Table, instance);

      // The repeat test needs an exact "repeat" entry, while the group test below matches any
      // entry containing "group".
      if (value != null && value.IsCollection() && commands?.Any(c => c == "repeat") == true)
        return new ListPart(wordDocument, element, instance);

      if (value != null && commands?.Any(c => c.Contains("group")) == true)
        return new GroupPart(wordDocument, element, instance);

      if (element.Descendants<SdtElement>().Any(b => b.Descendants<SdtPlaceholder>().Any()))
        return new BlockPart(wordDocument, element, instance);

      if (element.Descendants<SdtPlaceholder>().Any() && element.Descendants<Text>().Any())
        return new TextPart(wordDocument, element, instance);

      if (element.Descendants<SdtContentPicture>().Any())
        return new PicturePart(wordDocument, element, instance);

      return null;
    }

    protected void ExecuteAfterCommands(SdtAlias alias = null)
    {
      ExecuteCommands(alias, true);
    }

    protected void ExecuteCommands(SdtAlias alias = null, bool afterCommands = false)
    {
      if (alias == null)
        alias = Element.GetAlias();
      {
        // Only the piece after the first '#' feeds the Evaluator, so "a#b#c" gives it "b"; an
        // alias without '#' leaves Eval and Commands unset.
        var aliasSplitted = alias?.Val.Value.Split('#');

        if (aliasSplitted?.Length > 1)
        {
          Eval = new Evaluator(aliasSplitted[1], Instance);
          Commands = CommandBase.ExecuteCommands(alias.Val, Element, Instance, Eval, afterCommands);
        }
      }
    }

    protected T GetCommand<T>() where T : CommandBase
    {
      // This matches the exact type only, not subclasses, and gives null when Commands is unset.
      return (T)Commands?.FirstOrDefault(c => c.GetType() == typeof(T));
    }

    public abstract void Process();
  }
}
