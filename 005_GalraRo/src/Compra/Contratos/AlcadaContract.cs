/*
 * AlcadaContract pairs two int values, Visto and Aprovacao.
 */
namespace GalraRo.Compra.Contratos
{
    public class AlcadaContract
    {
        public int Visto { get; set; }

        public int Aprovacao { get; set; }
    }
}
