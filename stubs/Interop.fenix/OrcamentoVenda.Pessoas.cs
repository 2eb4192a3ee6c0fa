// Stand-in for the people of the Fenix COM library's sales quotation that the program reaches beside its seller and customer: the indicator and the professionals.
namespace fenix
{
    public partial class OrcamentoVenda
    {
        public IndicadorOrcamentoVenda oIndicador => Parte<IndicadorOrcamentoVenda>();

        /// <summary>The quotation's professionals, as the list the program changes (the same list oProfissional reads).</summary>
        public ProfissionaisOrcamentoVenda oProfissionalLista => oProfissional;
    }
}
