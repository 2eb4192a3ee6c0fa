/*
 * Country entity on ItemBase with a fixed CID and EnderecoEntrega scope, adding DDI and Sigla.
 */
using GalraRo.Repositorios.Comum;

namespace GalraRo.Entidades.Comum
{
    public class Pais : ItemBase<Pais, IPaisRepository>
    {
        public Pais() : base(41, (int)EnumEscopoItem.EnderecoEntrega)
        {
        }
        
        public virtual string DDI { get; set; }
        public virtual string Sigla { get; set; }

        public virtual void DefinirCodigoIntegracao(string codigoIntegracao)
        {
            // Stores the code on the linked Item, creating and saving it first if needed.
            base.DefinirCodigoItem(codigoIntegracao);
        }
    }
}
