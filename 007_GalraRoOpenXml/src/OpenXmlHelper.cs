using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Validation;
using GalraRo.Core.Reflection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Vml;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;



namespace GalraRo.OpenXml
{
    /// <summary>
    /// Extension helpers that fill Word templates in place. Most methods mutate the element tree
    /// they are given, so call order matters: clone first, then repair ids, anchors and inlines on
    /// the copy before it is inserted.
    /// </summary>
    public static class OpenXmlHelper
    {
        /// <summary>
        /// Clona um elemento corrigindo os documentpart (escolhendo um placeholder aleatório) e removendo outras marcações
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static OpenXmlElement CloneElement(this OpenXmlElement element)
        {
            // Clona a element
            var content = element.CloneNode(true);

            // Corrige os documentparts
            var documentParts = content.Descendants<SdtPlaceholder>();
            // DocPartReference is read on every placeholder in the loop below once any one has it,
            // so a placeholder without a reference would throw here.
            if (documentParts != null && documentParts.Any(p => p.DocPartReference != null))
            {
                // Only the clone loses its doc part references and bookmarks; the source keeps them.
                foreach (var documentPart in documentParts)
                    documentPart.DocPartReference.Val = null;   // Escolhe um aleatório
            }

            // Remove os Bookmarks
            content.RemoveElements<BookmarkStart>();
            content.RemoveElements<BookmarkEnd>();

            // Retorna o elemento
            return content;
        }

        /// <summary>
        /// Resgata a string do nome do PropertyNamse
        /// ^Nome:Formato#EvaluatorExpression
        /// ^Nome:Formato
        /// ^Nome#EvaluatorExpression
        /// ^Nome
        /// </summary>
        /// <param name="instance">Instancia do report que retorna nomes das propriedades</param>
        /// <param name="propertyName">Nome da propriedades</param>
        /// <param name="eval">Sistema avaliador de expressões</param>
        /// <returns></returns>
        public static string GetInstanceString(object instance, string propertyName, Core.Evaluator eval)
        {
            // Resgata o nome e a classe da avaliação
            var values = propertyName.Split('#');

            // Resgata o valor
            object value = string.Empty;
            // Stays null unless a ":" part is found, which sends the result through plain
            // ToString.
            string format = null;

            // Se não tem a avaliação
            if (values.Length == 1)
            {
                // Resgata o nome e o formato
                values = propertyName.Split(':');

                // Resgata o valor
                value = PropertyHelper.GetPropertyValue(instance, values[0]);

                // Resgata o formado
                if (values.Length > 1) format = values[1];
            }
            else if (eval != null)
            {
                // Resgata o valor pela avaliação
                value = eval.Execute();

                // Resgata o formado identificado
                // With "Name:Format#Expr" the format follows the ":" in values[0], after any
                // command's brackets, so a ":" inside a command's expression is no format.
                var subprops = values[0].Substring(values[0].LastIndexOf(')') + 1).Split(':');
                if (subprops.Length > 1) format = subprops[1];

                // A third "#" segment containing ":" also supplies a format.
                if (values.Length == 3 && !string.IsNullOrEmpty(values[2]))
                {
                    subprops = values[2].Split(':');

                    // Resgata o formado
                    if (subprops.Length > 1) format = subprops[1];
                }
            }

            // Se o value estiver nulo
            if (value == null) return null;

            // Retorna o value como string
            return
                    !string.IsNullOrEmpty(format)
                    ? string.Format(
                                string.Format("{{0:{0}}}", format),
                                value
                            )
                    : value.ToString();
        }
     
        /// <summary>
        /// For "A#B" the value is read from property "B", the text after the first "#"; without "#"
        /// the whole name is used.
        /// </summary>
        public static object GetInstanceValue(this object instance, string propertyName)
        {
            // Resgata o nome e a classe da avaliação
            var values = propertyName.Split('#');

            // Extra segments after a second "#" are ignored.
            string index = values.Length > 1 ? values[1] : values[0];

            // Resgata o valor
            return PropertyHelper.GetPropertyValue(instance, index);
        }

        /// <summary>
        /// Retorna o alias do elemento
        /// </summary>
        /// <returns></returns>
        public static SdtAlias GetAlias(this OpenXmlElement element)
        {
            // Only the first alias anywhere under the element counts, so a nested control's alias
            // can be returned if the outer one has none.
            return element
                    .Descendants<SdtAlias>()
                    .FirstOrDefault();
        }

        /// <summary>
        /// Retorna o valor do alias do elemento
        /// </summary>
        /// <returns></returns>
        public static string GetAliasValue(this OpenXmlElement element)
        {
            // Returns null when no alias exists or it has no Val.
            return element
                    .Descendants<SdtAlias>()
                    .FirstOrDefault()?
                    .Val;
        }

        /// <summary>
        /// Retorna o tipo de imagem pela extensão do caminho
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static ImagePartType? GetImagePartType(string path)
        {
            // Resgata a extensão
            var extension = System.IO.Path.GetExtension(path)?.ToLower();

            // Se não tem extensão
            if (string.IsNullOrEmpty(extension)) return null;

            // Garante o ponto no início
            if (!extension.StartsWith(".")) extension = "." + extension;

            // Identifica o tipo
            switch (extension)
            {
                // The match is on the lower-cased extension only; file contents are never checked.
                case ".jpg":
                case ".jpeg":
                    return ImagePartType.Jpeg;
                case ".gif":
                    return ImagePartType.Gif;
                case ".bmp":
                    return ImagePartType.Bmp;
                case ".png":
                    return ImagePartType.Png;
                // ".ico" and ".icon" both map to the icon part type.
                case ".ico":
                case ".icon":
                    return ImagePartType.Icon;
                // Only the four-letter ".tiff" spelling is recognised; ".tif" falls through to
                // null.
                case ".tiff":
                    return ImagePartType.Tiff;
                case ".wmf":
                    return ImagePartType.Wmf;
            }

            // Any other extension yields null, and the caller then skips the picture.
            return null;
        }

        /// <summary>
        /// Retorna se o elemento foi passado por nós como invisível
        /// </summary>
        /// <returns></returns>
        public static bool IsHidden(this OpenXmlElement element)
        {
            // Resgata e valida o run
            return
                element
                    .Descendants<Vanish>()
                    .Any()
                ||
                element
                    .HasParentWithChild<Vanish>();
        }

        /// <summary>
        /// Remove um elemento da Tree
        /// Caso esse não tenha paragraphs ele insere um último nas TableCells e SdtCells para equilalibrar
        /// </summary>
        /// <param name="element"></param>
        public static void RemoveElement(this OpenXmlElement element)
        {
            // A cell must keep at least one paragraph to stay valid, so an empty paragraph is
            // appended to the TableCell around the element (also inside an SdtCell) before the
            // element leaves, only when no other paragraph of the cell remains.
            var cell = element.GetFirstParent<TableCell>();
            if (cell != null && !cell.Elements<Paragraph>().Any(p => p != element))
                cell.Append(new Paragraph());
            // Remove only detaches the element, so references held elsewhere still point to the
            // detached node.
            element.Remove();
        }

        /// <summary>
        /// Remove os elementos destacados
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element"></param>
        public static void RemoveElements<T>(this OpenXmlElement element) where T : OpenXmlElement
        {
            // Resgata os elementos a serem removidos
            var elements = element.Descendants<T>().ToList();

            // Valida os elementos encontrados
            if (elements != null && elements.Any())
            {
                // Percorre os elementos
                foreach (var descendant in elements)
                    // Remove o elemento
                    descendant.Remove();
            }
        }

        /// <summary>
        /// Remove os runs restantes
        /// </summary>
        /// <param name="elements"></param>
        public static void RemoveRemainingRuns(this IEnumerable<OpenXmlElement> elements)
        {
            // Se nao tem elementos
            if (elements == null) return;

            // Percorre os elementos filhos
            foreach (var element in elements)
                // Remove os runs restantes
                RemoveRemainingRuns(element);
        }

        /// <summary>
        /// Remove os runs restantes
        /// </summary>
        /// <param name="content"></param>
        public static void RemoveRemainingRuns(this OpenXmlElement content)
        {
            // Resgata os runs
            var runs = content?.Descendants<Run>().ToList();

            // Se não tem runs
            if (runs == null || !runs.Any()) return;

            // Contagem para remover
            int i = 0;

            // Percorre os runs
            foreach (var run in runs)
            {
                // Se é maior que 0 remove os que não são o unico
                if (i > 0) run.Remove();

                // Inclui lembrando que começa de 0
                i++;
            }
        }

        /// <summary>
        /// Repara os anchores
        /// </summary>
        public static void RepairAnchors(this OpenXmlElement element, WordDocument wordDocument)
        {
            // Resgata os anchors
            var anchors = element.Descendants<DW.Anchor>();

            // Valida os anchors encontrados
            if (!anchors.Any()) return;

            // Percorre ao anchors
            foreach (var anchor in anchors)
            {
                // Pega ao doc properties
                var cNvPr = anchor.Descendants<DW.DocProperties>().FirstOrDefault();

                // Resgata a linha do primeiro pai que a possui
                var line = anchor.GetChildFromFirstParent<Line>();

                // Se não tem line ou cNvPr continua
                if (line == null || cNvPr == null) continue;

                // Resgata um Id único
                var id = wordDocument.GetUniqueId();

                // Atualiza os Ids
                cNvPr.Id = Convert.ToUInt32(id);
                // The same name is written as the VML line's "id", keeping drawing properties and
                // line linked.
                cNvPr.Name = $"Line {id}";

                // Atualiza a Line
                line.SetAttribute(new OpenXmlAttribute("id", string.Empty, cNvPr.Name));
            }
        }

        /// <summary>
        /// Repara os ids das páginas clonadas
        /// </summary>
        public static void RepairIds(this OpenXmlElement element, WordDocument wordDocument)
        {
            // Se é do tipo paragraph
            if (element is Paragraph paragraphElement)
            {
                // Remove os ids dos paragraphs
                paragraphElement.RsidParagraphAddition = null;
                // Revision ids copied with a clone would repeat the source's values, so they are
                // cleared and Word treats the copy as new content.
                paragraphElement.RsidParagraphMarkRevision = null;
                // ParagraphId must be unique per document; clearing it avoids duplicates after
                // cloning.
                paragraphElement.ParagraphId = null;
                paragraphElement.RsidParagraphProperties = null;
            }

            // Each descendant paragraph, run and placeholder is handled by the recursive calls
            // below, which also search their own descendants again, so deep trees are visited
            // repeatedly.
            if (element is Run runElement)
            {
                // Remove os ids dos runs
                runElement.RsidRunAddition = null;
                runElement.RsidRunProperties = null;
            }

            // Throws when the placeholder has no DocPartReference.
            if (element is SdtPlaceholder placeholderElement)
                // Remove os docpart do placeholder
                placeholderElement.DocPartReference.Val = null;

            // Reinsere o sdtid caso ele exista
            var sdtId = element.Descendants<SdtId>().FirstOrDefault();
            // Only the first SdtId under this element gets a new value at this level; nested ones
            // are reached through recursion only when they sit inside a paragraph, run or
            // placeholder.
            if (sdtId != null)
                sdtId.Val = wordDocument.GetUniqueId();

            // Se é do tipo table row
            var tableRow = element.Descendants<TableRow>().FirstOrDefault();
            // Only the first row under the element is cleared directly.
            if (tableRow != null)
            {
                tableRow.RsidTableRowAddition = null;
                tableRow.RsidTableRowMarkRevision = null;
                tableRow.RsidTableRowProperties = null;
            }

            // Se é do tipo paragraph
            var paragraphs = element.Descendants<Paragraph>();
            if (paragraphs != null && paragraphs.Any())
            {
                // Percorre ao paragraphs
                foreach (var paragraph in paragraphs)
                    // Repara os elementos
                    paragraph.RepairIds(wordDocument);
            }

            // Se tem runs
            var runs = element.Descendants<Run>();
            if (runs != null && runs.Any())
            {
                // Percorre ao runs
                foreach (var run in runs)
                    // Repara os elementos
                    run.RepairIds(wordDocument);
            }

            // Se tem placeholders
            var placeholders = element.Descendants<SdtPlaceholder>();
            if (placeholders != null && placeholders.Any())
            {
                // Percorre ao placeholders
                foreach (var placeholder in placeholders)
                    // Repara os elementos
                    placeholder.RepairIds(wordDocument);
            }
        }

        /// <summary>
        /// Repara os inlines
        /// </summary>
        public static void RepairInlines(this OpenXmlElement element, WordDocument wordDocument)
        {
            // Resgata os inlines
            var inlines = element.Descendants<DW.Inline>();

            // Valida os inlines encontrados
            if (!inlines.Any()) return;

            // Percorre ao inlines
            foreach (var inline in inlines)
            {
                // Pega ao doc properties
                var cNvPr = inline.Descendants<DW.DocProperties>().FirstOrDefault();

                // Se não tem cNvPr continua
                if (cNvPr == null) continue;

                // Resgata um Id único
                var id = wordDocument.GetUniqueId();

                // Atualiza os Ids
                cNvPr.Id = Convert.ToUInt32(id);
            }
        }

        /// <summary>
        /// Retorna se os pais tem alguma propriedade (isso é necessário pois os parents em partes corrigidas do xml não vem preenchidos)
        /// </summary>
        /// <returns></returns>
        public static bool HasParentWithChild<T>(this OpenXmlElement element)
        {
            // Walks up to the root looking for a paragraph whose properties contain Vanish; T is
            // not used in the check, so Vanish is always the child tested.
            return
                element.Parent != null
                    && (element.Parent is Paragraph
                            ?
                                element
                                    .Parent
                                    .Elements<ParagraphProperties>()
                                    .Any(p => p.Elements<Vanish>().Any())
                                    || element.Parent.HasParentWithChild<T>()
                            :
                                element.Parent.HasParentWithChild<T>()
                    );
        }

        /// <summary>
        /// Retorna se algum dos pais é do tipo informado
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element"></param>
        /// <returns></returns>
        public static bool HasParent<T>(this OpenXmlElement element)
        {
            // Checks all ancestors, not just the direct parent, up to the root.
            return
                element.Parent != null
                    && (element.Parent is T || element.Parent.HasParent<T>());
        }

        /// <summary>
        /// Retorna o pai de determinada tag
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element"></param>
        /// <returns></returns>
        public static OpenXmlElement GetFirstParent<T>(this OpenXmlElement element)
        {
            // Se tem parent e é um do tipo passado retorna
            return
                element.Parent != null
                    ? element.Parent is T
                                        ? element.Parent
                                        : element.Parent.GetFirstParent<T>()
                    : null;
        }

        /// <summary>
        /// Retorna a primeira tag com as caracteristicas informadas
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element"></param>
        /// <returns></returns>
        public static OpenXmlElement GetFirstParentThatHasChildType<T>(this OpenXmlElement element) where T : OpenXmlElement
        {
            // Se não tem retorna nulo
            if (element.Parent == null) return null;

            // Se o pai tem descendentes do tipo retorna o pai, senão continua subindo
            return
                element.Parent.Descendants<T>().Any()
                    ? element.Parent
                    : element.Parent.GetFirstParentThatHasChildType<T>();
        }

        /// <summary>
        /// Retorna o primeiro filho do tipo informado a partir do primeiro pai que o possui
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element"></param>
        /// <returns></returns>
        public static OpenXmlElement GetChildFromFirstParent<T>(this OpenXmlElement element) where T : OpenXmlElement
        {
            // Resgata o primeiro pai que possui o tipo
            var parent = element.GetFirstParentThatHasChildType<T>();

            // Retorna o primeiro filho do tipo
            return parent?.Descendants<T>().FirstOrDefault();
        }

        /// <summary>
        /// Retorna os elementos compostos (que é sdt e paragraph) que possuem runs
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<OpenXmlCompositeElement> GetCompositeElementsWithRuns(this OpenXmlElement element)
        {
            // Includes every composite descendant with a run below it, so nested containers and
            // their ancestors are all returned together.
            return
                element
                    .Descendants<OpenXmlCompositeElement>()
                    .Where(e => e
                                    .Descendants<Run>()
                                    .Any());
        }

        /// <summary>
        /// Garante que o elemento é escondido
        /// </summary>
        public static void Hide(this OpenXmlElement element)
        {
            // Escode o sdt inteiro cao seja do tipo 
            if (element is SdtBlock)
            {
                // Resgata o as proprieadaes do sdt
                var sdtProperties =
                    element
                        .Elements<SdtProperties>()
                        .FirstOrDefault()
                    ??
                    element
                        .InsertAt(
                            new SdtProperties(),
                            0
                        );

                // Resgata o run no sdt e forçar protótipo invisivel
                var sdtRunProperties =
                    sdtProperties
                        .Elements<RunProperties>()
                        .FirstOrDefault()
                    ??
                    sdtProperties
                        .InsertAt(
                            new RunProperties(),
                            0
                        );

                // Insere a property oculta
                sdtRunProperties.Vanish = new Vanish();
            }

            // Resgata todos os runs para determinar que estão ocultos
            var runs = element.Descendants<Run>();

            // Percorre os runs e marca como ocultos
            foreach (var run in runs)
            {
                // Resgata o run properties
                var runProperties =
                    run.Elements<RunProperties>()
                        .FirstOrDefault()
                    ??
                    run
                        .InsertAt(new RunProperties(), 0);

                // Insere a property oculta
                runProperties.Vanish = new Vanish();
            }


            // Resgata todos os paragraphs para determinar que estão ocultos
            var paragraphs = element.Descendants<Paragraph>();

            // Percorre os paragraphs e marca como ocultos
            foreach (var paragraph in paragraphs)
            {
                // Resgata o paragraph properties
                var paragraphProperties =
                    paragraph
                        .Elements<ParagraphProperties>()
                        .FirstOrDefault()
                    ??
                    paragraph
                        .InsertAt(
                            new ParagraphProperties(),
                            0
                        );

                // Resgata o run do paragraph
                var paragraphRunProperties =
                    paragraphProperties
                        .Elements<ParagraphMarkRunProperties>()
                        .FirstOrDefault()
                    ??
                    (paragraphProperties.ParagraphMarkRunProperties = new ParagraphMarkRunProperties());

                // Se não tem uma propriedade de ocultar ele insere
                if (!paragraphRunProperties.Elements<Vanish>().Any())
                    paragraphRunProperties.AddChild(new Vanish());
            }


            // Table Rows para Hidden
            var tableRows = element.Descendants<TableRow>();

            // Percorre as linhas e marca como ocultas
            foreach (var tableRow in tableRows)
            {
                // Resgata o row properties
                var rowProperties =
                    tableRow
                        .Elements<TableRowProperties>()
                        .FirstOrDefault()
                    ??
                    (tableRow.TableRowProperties = new TableRowProperties());

                // Se não tem uma propriedade de ocultar ele insere
                if (!rowProperties.Elements<Hidden>().Any())
                    rowProperties.AppendChild(new Hidden());
            }
        }
    }
}
