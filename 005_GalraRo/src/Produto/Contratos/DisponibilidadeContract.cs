/*
 * Holds one availability option as a code, a name and a Selecionado marker; Selecionado is an int,
 * not a bool, so it serializes as a number.
 */
using System.Runtime.Serialization;
using GalraRo.Core;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// DisponibilidadeContract
    /// </summary>
    [DataContract]
    public class DisponibilidadeContract : ContractBase
    {
        #region Properties

        [DataMember]
        public string Codigo { get; set; }

        [DataMember]
        public string Nome { get; set; }

        [DataMember]
        public int Selecionado { get; set; }

        #endregion
    }
}
