/*
 * Builds a Word template in code, fills it from an in-memory order and prints the result. Template
 * turns each binding expression into the alias of a content control. WordDocument is then given
 * the ReportData, the template path and a second output path, and Merge is called. ReadLines
 * reopens the output to list its visible text. Field, Block and Row all draw ids from one shared
 * counter, so every control in a run gets a distinct id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace GalraRo.OpenXml.Example
{
    public class Item
    {
        public string Produto { get; set; }
        public string Categoria { get; set; }
        public int Quantidade { get; set; }
        public decimal Valor { get; set; }
    }

    public class Observacao
    {
        public string Texto { get; set; }
    }

    /// <summary>
    /// Root object of the report; the template's "Data." paths start from it, as in Data.Cliente or
    /// Data.Itens.Count.
    /// </summary>
    public class Pedido
    {
        public string Cliente { get; set; }
        public decimal Desconto { get; set; }
        public List<Item> Itens { get; set; }
        public List<Observacao> Observacoes { get; set; }
    }

    /// <summary>
    /// Writes a small Word template whose content controls are named (alias) the way GalraRo.OpenXml reads them,
    /// fills it with a report's data through WordDocument and prints the text of the produced document.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The first argument picks the folder; otherwise a fixed folder under the temp
            // directory is used, and CreateDirectory does nothing if it already exists.
            var folder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "GalraRo.OpenXml.Example");
            Directory.CreateDirectory(folder);
            var template = Path.Combine(folder, "Pedido.docx");
            var output = Path.Combine(folder, "Pedido-preenchido.docx");

            // With the data below, Desconto is 0 and Itens holds 3 entries, so the first visible
            // condition is false and the second is true. Valor across Itens adds up to 172.4 (32.5
            // + 80 + 59.9), and the Básico items alone give 112.5.
            Template.Write(template,
                new Paragraph(Template.Label("Cliente: "), Template.Field("Data.Cliente")),
                new Paragraph(Template.Label("Em maiúsculas: "), Template.Field("transform(Data.Cliente.ToUpper())#Data.Cliente")),
                Template.Table(new[] { "Produto", "Qtd", "Valor" },
                    Template.Row("Data.Itens", Template.Field("Produto"), Template.Field("Quantidade"), Template.Field("Valor:N2")),
                    Template.Row("tablefooter", null, Template.Label("Total"), Template.Field("sum(Valor:N2)#Data.Itens"))),
                Template.Block("visible(Data.Desconto > 0)#Data.Desconto", new Paragraph(Template.Label("Desconto: "), Template.Field("Data.Desconto:N2"))),
                Template.Block("visible(Data.Itens.Count > 2)#Data.Itens", new Paragraph(Template.Label("Itens no pedido: "), Template.Field("Data.Itens.Count"))),
                Template.Block("repeat#Data.Observacoes", new Paragraph(Template.Label("Obs: "), Template.Field("Texto"))),
                Template.Block("group(Categoria)#Data.Itens", new Paragraph(Template.Field("Categoria"), Template.Label(" subtotal: "), Template.Field("sum(Valor:N2)#Items"))));

            var report = new ReportData
            {
                Data = new Pedido
                {
                    Cliente = "Maria Souza",
                    Desconto = 0m,
                    Itens = new List<Item>
                    {
                        new Item { Produto = "Cimento", Categoria = "Básico", Quantidade = 10, Valor = 32.5m },
                        new Item { Produto = "Areia", Categoria = "Básico", Quantidade = 2, Valor = 80m },
                        new Item { Produto = "Torneira", Categoria = "Hidráulica", Quantidade = 1, Valor = 59.9m },
                    },
                    Observacoes = new List<Observacao> { new Observacao { Texto = "Entregar pela manhã" }, new Observacao { Texto = "Cliente retira o troco" } },
                },
            };

            // Merge must run before ReadLines, which opens the output path.
            new WordDocument(report, template, output).Merge();

            Console.WriteLine("Written " + output);
            // ReadLines is lazy: the document is opened on the first iteration and closed when the
            // loop finishes.
            foreach (var line in Template.ReadLines(output)) Console.WriteLine(line);
            return 0;
        }
    }

    /// <summary>Builds the template's elements and reads a document's visible text back.</summary>
    public static class Template
    {
        /// <summary>
        /// Static and never reset, so a second template built in the same process continues the
        /// numbering.
        /// </summary>
        private static int _id;

        public static SdtRun Field(string alias)
        {
            // The control is marked as showing its placeholder, and its visible text is the alias
            // in brackets, so an unfilled field reads as, for example, [Data.Cliente].
            return new SdtRun(
                new SdtProperties(new SdtAlias { Val = alias }, new SdtId { Val = ++_id },
                    new SdtPlaceholder(new DocPartReference { Val = "DefaultPlaceholder" }), new ShowingPlaceholder()),
                new SdtContentRun(new Run(new Text("[" + alias + "]"))));
        }

        /// <summary>
        /// Preserve keeps leading and trailing spaces, such as the one in "Cliente: ", which XML
        /// whitespace handling would otherwise drop.
        /// </summary>
        public static Run Label(string text) => new Run(new Text(text) { Space = SpaceProcessingModeValues.Preserve });

        public static SdtBlock Block(string alias, params OpenXmlElement[] content)
        {
            return new SdtBlock(new SdtProperties(new SdtAlias { Val = alias }, new SdtId { Val = ++_id }), new SdtContentBlock(content));
        }

        /// <summary>A row bound by its alias: the collection to repeat it for, or "tablefooter"; a null cell stays empty.</summary>
        public static SdtRow Row(string alias, params OpenXmlElement[] cells)
        {
            // All cells go into one TableRow inside the control, so the whole row is the bound
            // unit.
            return new SdtRow(new SdtProperties(new SdtAlias { Val = alias }, new SdtId { Val = ++_id }),
                new SdtContentRow(new TableRow(cells.Select(c => new TableCell(new Paragraph(c))))));
        }

        public static Table Table(string[] headers, params SdtRow[] rows)
        {
            // The header row is plain rather than a control and is prepended so it comes first;
            // the bound rows follow in the order given.
            return new Table(rows.Prepend<OpenXmlElement>(new TableRow(headers.Select(h => new TableCell(new Paragraph(Label(h)))))));
        }

        public static void Write(string path, params OpenXmlElement[] bodyElements)
        {
            using (var doc = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
            {
                // SectionProperties is appended last, the place a body's final section properties
                // take.
                doc.AddMainDocumentPart().Document = new Document(new Body(bodyElements.Concat(new[] { new SectionProperties() })));
            }
        }

        /// <summary>One line per paragraph (a table row's cells joined by " | "), leaving out hidden (vanish) runs.</summary>
        public static IEnumerable<string> ReadLines(string path)
        {
            using (var doc = WordprocessingDocument.Open(path, false))
            {
                foreach (var element in doc.MainDocumentPart.Document.Body.Elements())
                {
                    // A table is read whole, so its paragraphs are not read a second time; each
                    // row, header included, yields a line even when every cell is empty. Other
                    // elements yield their descendant paragraphs, or themselves when they are a
                    // paragraph with none.
                    if (element is Table table)
                        foreach (var row in table.Descendants<TableRow>())
                            yield return string.Join(" | ", row.Elements<TableCell>().Select(Text));
                    else
                        foreach (var paragraph in element.Descendants<Paragraph>().DefaultIfEmpty(element as Paragraph).Where(p => p != null))
                        {
                            // Empty paragraphs are skipped, unlike empty table rows.
                            var text = Text(paragraph);
                            if (text.Length > 0) yield return text;
                        }
                }
            }
        }

        public static string Text(OpenXmlElement element)
        {
            // Only runs whose properties lack Vanish count, and text outside Run elements is never
            // read.
            return string.Concat(element.Descendants<Run>().Where(r => r.RunProperties?.Vanish == null).SelectMany(r => r.Elements<Text>()).Select(t => t.Text));
        }
    }
}
