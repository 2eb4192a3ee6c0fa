/*
 * UnidadeMedida is a unit of measure backed by an Item, which supplies its code and, by default,
 * its name. SaveOrUpdate brings the Item in step before saving the unit and flushing.
 */
using GalraRo.Core;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Comum
{
    /// <summary>
    /// Entidade UnidadeMedida.
    /// </summary>
    public class UnidadeMedida : DomainBaseRepository<UnidadeMedida, IUnidadeMedidaRepository>
    {
        #region Atributos
        #endregion

        #region Construtores

        #endregion


        #region Propriedades
        public virtual int Codigo { get; protected set; }

        public virtual string Sigla { get; set; }

        public virtual Item Item { get; set; }

        public virtual string Nome
        {
            get
            {
                // A null name falls back to the Item's name and caches it. With no Item the name
                // stays null and is retried on the next read.
                if (this._nome == null)
                {
                    this.Nome = this.Item?.Nome;
                }

                return this._nome;
            }
            set
            {
                this._nome = value;
            }
        }
        private string _nome;
        #endregion

        #region Métodos
        public override void SaveOrUpdate()
        {
            // With no Item, one is created from Nome and its code becomes the unit's Codigo. This
            // is the only place Codigo is set here. With an Item, Nome is pushed into it and the
            // Item is saved before the unit.
            if (this.Item == null)
            {
                Item = Item.Criar(Nome, 0, (int)EnumEscopoItem.EnderecoEntrega);
                Codigo = Item.Codigo;
            }
            else
            {
                Item.Nome = Nome;
                Item.SaveOrUpdate();
            }

            base.SaveOrUpdate();
            this.Flush();
        }
        #endregion

    }
}
