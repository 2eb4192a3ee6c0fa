/*
 * Plain code and name pair for a document, referenced by Parcelamento.
 */
using GalraRo.Core;

namespace GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento
{
    public class DocumentoPlanoPagamento : ObjectBase
    {
        public int Codigo { get; set; }

        public string Nome { get; set; }
    }
}
