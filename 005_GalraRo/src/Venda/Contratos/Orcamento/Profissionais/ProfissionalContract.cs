namespace GalraRo.Venda.Contratos.Orcamento.Profissionais
{
    using GalraRo.Core;

    /// <summary>
    /// Professional linked to a quote. A single Codigo can appear twice, once as external and once
    /// as not, so matching on Codigo alone may find the wrong record.
    /// </summary>
    public class ProfissionalContract : ContractBase
    {
        /// <summary>
        /// Código do profissional.
        /// </summary>
        public int Codigo { get; set; }

        /// <summary>
        /// Indica se o profissional é externo.
        /// </summary>
        public bool Externo { get; set; }

        /// <summary>
        /// Identificador do profissional = Código + Externo
        /// </summary>
        public int Identificador { get; set; }

        /// <summary>
        /// Nome do profissional.
        /// </summary>
        public string Nome { get; set; }

        /// <summary>
        /// Indica se o profissional está selecionado.
        /// </summary>
        public bool selecionado { get; set; }
    }
}
