/*
 * Filial entry of an offer, mapped from Filial.Codigo and Filial.Nome, carrying the offer price
 * for that filial.
 */
using GalraRo.Core.Reflection;
using GalraRo.Core;

namespace GalraRo.Produto.Contratos.Preco
{
    public class OfertaFilialContract : GalraRo.Core.ContractBase
    {
        [Map("Filial.Codigo")]
        public string Codigo { get; set; }

        /// <summary>
        /// Gives "Codigo-Nome", such as "12-Centro", when Codigo has non-blank text, and Nome alone
        /// when Codigo is null, empty or whitespace.
        /// </summary>
        public string Descricao => (!string.IsNullOrEmpty(this.Codigo) && this.Codigo != null && this.Codigo.Trim() != string.Empty) ? this.Codigo + "-" + this.Nome : this.Nome;

        public string Identificador { get; set; }

        [Map("Filial.Nome")]
        public string Nome { get; set; }

        public int Oid { get; set; }

        public double Preco { get; set; }
    }

    
}
