/*
 * Builds small WordprocessingML bodies out of content controls, merges each one through
 * WordDocument.Merge, and checks the result: its text, table rows, hidden runs, validation errors
 * or embedded image. The string helpers Field, Block, P and Label compose the body markup. Fill
 * wraps that markup in a document declaring every namespace the fragments use, writes it as a
 * template in a fresh temp folder, merges it against Pedido or the given data, and reopens the
 * saved output read-only. Body clones the merged body so it outlives the package Fill opened, and
 * Lines and Text flatten paragraphs into the joined text of their Text descendants.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Validation;
using DocumentFormat.OpenXml.Wordprocessing;
using GalraRo.OpenXml;
using Xunit;

namespace GalraRo.Tests.OpenXml
{
    public class WordDocumentTests
    {
        /// <summary>
        /// Row type of Pedido.Itens; the field aliases Nome, Categoria and Valor used in the tests
        /// read these properties.
        /// </summary>
        public class Item
        {
            public string Nome { get; set; }
            public string Categoria { get; set; }
            public decimal Valor { get; set; }
        }

        /// <summary>
        /// Default merge data, reached through ReportData.Data, hence aliases such as Data.Cliente.
        /// The item values sum to 102.5 (30 + 12.5 + 60), with Basico at 42.5 and Hidraulica at 60.
        /// Desconto is zero, so a visible(Data.Desconto &gt; 0) block stays hidden.
        /// </summary>
        private static readonly object Pedido = new
        {
            Cliente = "Maria",
            Desconto = 0m,
            Itens = new List<Item>
            {
                new Item { Nome = "Cimento", Categoria = "Basico", Valor = 30m },
                new Item { Nome = "Areia", Categoria = "Basico", Valor = 12.5m },
                new Item { Nome = "Torneira", Categoria = "Hidraulica", Valor = 60m },
            },
        };

        /// <summary>
        /// Expected numbers go through the same N2 pattern with the current culture, so the
        /// assertions hold whatever decimal and group separators the machine uses.
        /// </summary>
        private static string N2(decimal value) => string.Format("{0:N2}", value);

        // A content control as Word writes it: alias = what the library reads, placeholder = "still to fill".
        private static string Field(string alias) =>
            $"<w:sdt><w:sdtPr><w:alias w:val=\"{alias}\"/><w:placeholder><w:docPart w:val=\"P\"/></w:placeholder><w:showingPlcHdr/></w:sdtPr>" +
            "<w:sdtContent><w:r><w:t>?</w:t></w:r></w:sdtContent></w:sdt>";

        /// <summary>
        /// A content control with no placeholder marks that wraps any block content, paragraphs or
        /// other controls; the tests use it for repeat, group and visible blocks.
        /// </summary>
        private static string Block(string alias, string content) =>
            $"<w:sdt><w:sdtPr><w:alias w:val=\"{alias}\"/></w:sdtPr><w:sdtContent>{content}</w:sdtContent></w:sdt>";

        private static string P(params string[] content) => "<w:p>" + string.Concat(content) + "</w:p>";

        /// <summary>
        /// xml:space="preserve" keeps leading and trailing spaces such as those in " desconto ",
        /// and those spaces are part of the expected lines.
        /// </summary>
        private static string Label(string text) => $"<w:r><w:t xml:space=\"preserve\">{text}</w:t></w:r>";

        /// <summary>Fills a template with the given body through WordDocument.Merge, as a report does, and opens the produced document.</summary>
        private static WordprocessingDocument Fill(string body, object data = null)
        {
            // A new GUID-named folder per call keeps each test's template and merged output apart
            // from every other call's.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "GalraRo.Tests.OpenXml", Guid.NewGuid().ToString("N"))).FullName;
            var template = Path.Combine(folder, "template.docx");
            // The using covers only the next statement, so the template package is closed and
            // written to disk before WordDocument reads it.
            using (var doc = WordprocessingDocument.Create(template, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                doc.AddMainDocumentPart().Document = new Document(
                    "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" " +
                    "xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\" xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" " +
                    "xmlns:pic=\"http://schemas.openxmlformats.org/drawingml/2006/picture\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\">" +
                    "<w:body>" + body + "<w:sectPr/></w:body></w:document>");

            // With no data given, the merge runs against the shared Pedido.
            var word = new WordDocument(new ReportData { Data = data ?? Pedido }, template);
            word.Merge();

            // PathToSave is where Merge wrote its output; the caller must dispose the returned
            // package.
            return WordprocessingDocument.Open(word.PathToSave, false);
        }

        /// <summary>
        /// Joins every Text descendant with no separator, so runs split inside a word come back as
        /// one string per paragraph or cell.
        /// </summary>
        private static string Text(DocumentFormat.OpenXml.OpenXmlElement element) => string.Concat(element.Descendants<Text>().Select(t => t.Text));

        private static Body Body(string body, object data = null)
        {
            // The clone is taken before the using disposes the package, so the returned Body can
            // still be read after the file is closed.
            using (var doc = Fill(body, data))
                return (Body)doc.MainDocumentPart.Document.Body.CloneNode(true);
        }

        /// <summary>
        /// One string per paragraph in document order, including paragraphs inside tables and
        /// content controls, because Descendants walks the whole tree.
        /// </summary>
        private static string[] Lines(Body body) => body.Descendants<Paragraph>().Select(Text).ToArray();

        [Fact]
        public void TextField_IsFilled_WithItsFormat()
        {
            // The part after the colon in Data.Desconto:N2 is a format: the zero discount is
            // expected as N2(0m), not as a bare 0.
            var body = Body(P(Label("Cliente: "), Field("Data.Cliente"), Label(" desconto "), Field("Data.Desconto:N2")));

            Assert.Equal("Cliente: Maria desconto " + N2(0m), Lines(body)[0]);
        }

        [Fact]
        public void TableRow_IsRepeatedPerItem_AndFooterSums()
        {
            // Row template: {0} is the control alias, and {1} and {2} are the two cells. The
            // Data.Itens row repeats once per item, while the tablefooter row stays single and
            // sums Valor over Data.Itens: 30 + 12.5 + 60 = 102.5.
            var row = "<w:sdt><w:sdtPr><w:alias w:val=\"{0}\"/></w:sdtPr><w:sdtContent><w:tr><w:tc>{1}</w:tc><w:tc>{2}</w:tc></w:tr></w:sdtContent></w:sdt>";
            var body = Body("<w:tbl>" +
                string.Format(row, "Data.Itens", P(Field("Nome")), P(Field("Valor:N2"))) +
                string.Format(row, "tablefooter", P(Label("Total")), P(Field("sum(Valor:N2)#Data.Itens"))) + "</w:tbl>");

            var rows = body.Descendants<TableRow>().Select(r => string.Join("|", r.Elements<TableCell>().Select(Text))).ToArray();
            Assert.Equal(new[] { "Cimento|" + N2(30m), "Areia|" + N2(12.5m), "Torneira|" + N2(60m), "Total|" + N2(102.5m) }, rows);
        }

        [Fact]
        public void TextField_PlaceholderInSeveralRuns_KeepsOnlyTheValue()
        {
            // The placeholder text is spread over three runs; the expected "Maria" shows that none
            // of "Nome ", "do " or "cliente" may be left behind.
            var field = "<w:sdt><w:sdtPr><w:alias w:val=\"Data.Cliente\"/><w:placeholder><w:docPart w:val=\"P\"/></w:placeholder><w:showingPlcHdr/></w:sdtPr>" +
                        "<w:sdtContent>" + Label("Nome ") + Label("do ") + Label("cliente") + "</w:sdtContent></w:sdt>";

            Assert.Equal("Maria", Lines(Body(P(field)))[0]);
        }

        [Fact]
        public void RepeatBlock_ListsEachItem_AndTheDocumentGoesOnAfterIt()
        {
            var body = Body(Block("repeat#Data.Itens", P(Label("- "), Field("Nome"))) + P(Field("Data.Cliente")));

            Assert.Contains("Maria", Lines(body));
            // Filtering by the dash prefix only checks the order of the copies among themselves;
            // the next test checks where they sit relative to Maria.
            Assert.Equal(new[] { "- Cimento", "- Areia", "- Torneira" }, Lines(body).Where(l => l.StartsWith("- ")));
        }

        [Fact]
        public void RepeatBlock_ListsTheItemsWhereTheBlockStood()
        {
            var body = Body(Block("repeat#Data.Itens", P(Label("- "), Field("Nome"))) + P(Field("Data.Cliente")));

            // The three copies take the block's place, so Maria, which followed the block in the
            // template, still comes last.
            Assert.Equal(new[] { "- Cimento", "- Areia", "- Torneira", "Maria" }, Lines(body));
        }

        [Fact]
        public void RepeatBlock_CopiesCarryNoBookmarksNorDocParts()
        {
            // Two bookmark pairs with ids 1 and 2 sit inside the repeated paragraph; three copies
            // of them would repeat those ids, and the assertions expect no bookmark at all.
            var marks = "<w:bookmarkStart w:id=\"1\" w:name=\"a\"/><w:bookmarkEnd w:id=\"1\"/><w:bookmarkStart w:id=\"2\" w:name=\"b\"/><w:bookmarkEnd w:id=\"2\"/>";
            var body = Body(Block("repeat#Data.Itens", P(marks, Label("- "), Field("Nome"))));

            Assert.Empty(body.Descendants<BookmarkStart>());
            Assert.Empty(body.Descendants<BookmarkEnd>());
            // Each of the three copied Nome fields is expected to keep a DocPartReference whose
            // Val is unset.
            Assert.Equal(3, body.Descendants<DocPartReference>().Count(d => d.Val == null));
        }

        [Fact]
        public void GroupBlock_RepeatsPerGroupKey_WithItsItems()
        {
            // Inside a group block, Items is that group's own items: Basico gives 30 + 12.5 = 42.5
            // and Hidraulica gives 60, in the order the keys first appear.
            var body = Body(Block("group(Categoria)#Data.Itens", P(Field("Categoria"), Label(": "), Field("sum(Valor:N2)#Items"))));

            Assert.Equal(new[] { "Basico: " + N2(42.5m), "Hidraulica: " + N2(60m) }, Lines(body));
        }

        [Fact]
        public void SumField_TotalsAPropertyOverTheCollection()
        {
            var body = Body(P(Field("sum(Valor:N2)#Data.Itens")));

            Assert.Equal(N2(102.5m), Lines(body)[0]);
        }

        [Fact]
        public void VisibleBlock_IsHiddenAndLeftUnfilled_WhenItsExpressionIsFalse()
        {
            // Desconto is 0, so the first block's expression is false; Itens.Count is 3, so the
            // second block's is true.
            var body = Body(Block("visible(Data.Desconto > 0)#Data.Desconto", P(Field("Data.Cliente"))) +
                            Block("visible(Data.Itens.Count > 2)#Data.Itens", P(Field("Data.Cliente"))));

            var blocks = body.Elements<SdtBlock>().ToArray();
            // Every run of the hidden block must carry Vanish, and its text stays the placeholder
            // "?" rather than Maria.
            Assert.All(blocks[0].Descendants<Run>(), r => Assert.NotNull(r.RunProperties?.Vanish));
            Assert.Equal("?", Text(blocks[0]));
            Assert.Empty(blocks[1].Descendants<Vanish>());
            Assert.Equal("Maria", Text(blocks[1]));
        }

        [Fact]
        public void VisibleBlock_FillsWhatFollowsARepeatBlockInIt()
        {
            // A repeat block nested in a visible block: both Maria paragraphs, before and after
            // the repeat, must still be filled.
            var body = Body(Block("visible(Data.Itens.Count > 2)#Data.Itens",
                P(Field("Data.Cliente")) + Block("repeat#Data.Itens", P(Label("- "), Field("Nome"))) + P(Field("Data.Cliente"))));

            Assert.Equal(new[] { "Maria", "- Cimento", "- Areia", "- Torneira", "Maria" }, Lines(body));
        }

        [Fact]
        public void HiddenBlock_KeepsItsPropertiesInSchemaOrder()
        {
            // Paragraph properties with jc or rPr, and a row with tblPrEx, inside a hidden block;
            // the hiding marks must fit among these existing properties, or the validator reports
            // each misplaced element by its XPath.
            var body = Block("visible(Data.Desconto > 0)#Data.Desconto",
                "<w:p><w:pPr><w:jc w:val=\"center\"/></w:pPr>" + Field("Data.Cliente") + "</w:p>" +
                "<w:p><w:pPr><w:rPr><w:sz w:val=\"20\"/></w:rPr></w:pPr>" + Field("Data.Cliente") + "</w:p>" +
                "<w:tbl><w:tblPr/><w:tblGrid/><w:tr><w:tblPrEx><w:tblLayout w:type=\"fixed\"/></w:tblPrEx><w:tc>" + P(Field("Data.Cliente")) + "</w:tc></w:tr></w:tbl>");

            using (var doc = Fill(body))
                Assert.Empty(new OpenXmlValidator().Validate(doc).Select(e => e.Path.XPath + " " + e.Description));
        }

        [Fact]
        public void EvaluatedField_IsFilled_WithTheFormatBeforeItsExpression()
        {
            // The format Itens:N2 comes before the #, and the expression after it,
            // Data.Itens.Count = 3, supplies the value, so the expected text is N2(3m).
            var body = Body(P(Field("Itens:N2#Data.Itens.Count")));

            Assert.Equal(N2(3m), Lines(body)[0]);
        }

        [Fact]
        public void TransformField_ReplacesTheFilledValue()
        {
            // The transform expression rewrites the filled value: Maria becomes MARIA.
            var body = Body(P(Field("transform(Data.Cliente.ToUpper())#Data.Cliente")));

            Assert.Equal("MARIA", Lines(body)[0]);
        }
    
        [Fact]
        public void PictureControl_EmbedsTheImageFileNamedByItsProperty()
        {
            // GetTempFileName creates an empty file; appending .png gives a second, new path,
            // which WriteAllBytes then creates.
            var png = Path.GetTempFileName() + ".png";
            File.WriteAllBytes(png, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
            // The blip's r:embed names rId99, which the template defines no relationship for;
            // after the merge, the Embed id must resolve to a part holding the file's bytes.
            var picture = "<w:sdt><w:sdtPr><w:alias w:val=\"Data.Logo\"/><w:picture/></w:sdtPr><w:sdtContent><w:r><w:drawing><wp:inline><a:graphic>" +
                          "<a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/picture\"><pic:pic><pic:blipFill><a:blip r:embed=\"rId99\"/>" +
                          "</pic:blipFill></pic:pic></a:graphicData></a:graphic></wp:inline></w:drawing></w:r></w:sdtContent></w:sdt>";

            // The data is an anonymous object whose Logo property is reached by the alias
            // Data.Logo.
            using (var doc = Fill(P(picture), new { Logo = png }))
            {
                // Single also requires that the merge leaves exactly one Blip in the document.
                var embed = doc.MainDocumentPart.Document.Descendants<DocumentFormat.OpenXml.Drawing.Blip>().Single().Embed.Value;
                var image = new MemoryStream();
                doc.MainDocumentPart.GetPartById(embed).GetStream().CopyTo(image);
                Assert.Equal(File.ReadAllBytes(png), image.ToArray());
            }
        }
    }
}
