/*
 * A segment's code and name, with the code held as a double.
 */
namespace GalraRo.Cliente.Contratos
{
    public class SegmentoContract : Core.ContractBase
    {
        #region Properties

        public double Codigo { get; set; }
        public string Nome { get; set; }

        #endregion Properties
    }
}
