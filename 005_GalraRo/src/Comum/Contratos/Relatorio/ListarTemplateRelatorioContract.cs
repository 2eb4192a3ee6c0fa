/*
 * List row for a report template, holding Codigo, Descricao, an Ativo flag, NomeArquivo and Url;
 * TemplateRelatorioContract builds on it.
 */
using GalraRo.Core;

namespace GalraRo.Comum.Contratos.Relatorio
{
    public class ListarTemplateRelatorioContract : ContractBase
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public bool Ativo { get; set; }
        public string NomeArquivo { get; set; }
        public string Url { get; set; }
    }
}
