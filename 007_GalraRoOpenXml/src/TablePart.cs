/*
 * Fills a Word table from a collection: the first SdtRow is a template, cloned once per item, and
 * each clone's cells are processed as element parts with that item as instance. An optional footer
 * row, marked by "tablefooter" in its alias, is detached first. It is then appended after all item
 * rows and processed against the table's own instance.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using GalraRo.Core.Reflection;
using System.Linq;

namespace GalraRo.OpenXml
{
    public class TablePart : ElementPart
    {
        public TablePart(WordDocument wordDocument, Table table, object instance)
            : base(wordDocument, table, instance)
        {
            Table = table;
        }

        public Table Table { get; set; }

        public override void Process()
        {
            var rowModel = Element.Descendants<SdtRow>().FirstOrDefault();
            if (rowModel == null) return;

            // The template is detached before the alias check, so a template row without an alias
            // leaves the table without it.
            rowModel.Remove();
            var colName = OpenXmlHelper.GetAlias(rowModel);
            if(colName == null) return;

            // This search runs after the template's removal, so the template itself is never taken
            // as the footer.
            var rowFooterModel = Element.Descendants<SdtRow>().FirstOrDefault(r => OpenXmlHelper.GetAlias(r)?.Val?.Value.Contains("tablefooter") == true);
            rowFooterModel?.Remove();

            ExecuteCommands(colName, false);

            var items = PropertyHelper.GetPropertyValue(Instance, colName.Val) as System.Collections.IEnumerable;
            if (items == null) return;

            foreach (var item in items)
            {
                var row = rowModel.CloneNode(true);
                OpenXmlHelper.RepairIds(row, WordDocument);
                ProcessRow(row, item);
            }

            if (rowFooterModel != null)
            {
                 ProcessRow(rowFooterModel, Instance);
            }
        }

        /// <summary>
        /// Expects SdtRow &gt; SdtContentRow &gt; row &gt; cells; any other shape gives an empty
        /// list, and ProcessRow then appends the row unchanged.
        /// </summary>
        private System.Collections.Generic.IList<OpenXmlElement> GetCellsFromRow(OpenXmlElement row)
        {
            var list = new System.Collections.Generic.List<OpenXmlElement>();
            var cells = row.Elements<SdtContentRow>()
                .FirstOrDefault()?.Elements()
                .FirstOrDefault(e => e is SdtRow || e is TableRow)?
                .Elements()
                .Where(e => e is SdtCell || e is TableCell);

            if (cells?.Any() == true)
                list.AddRange(cells);

            return list;
        }

        private void ProcessRow(OpenXmlElement row, object item)
        {
            var cells = GetCellsFromRow(row);
            foreach (var cell in cells)
            {
                var part = ElementPart.Create(WordDocument, cell, item);
                part?.Process();
            }

            Element.AppendChild(row);
        }
    }
}
