/*
 * Categoria subtype that adds two integer ids, a text field and two Categoria references. It hides
 * the inherited static Repository with one typed to ITipoDeDocumentoRepository, fetched from
 * ObjectFactory on first use and then cached in a static field.
 */
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Financeiro;
using GalraRo.Entidades.Comum;
using GalraRo.Spring;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.NH.Financeiro
{
    public class TipoDeDocumento : Categoria
    {
        private static ITipoDeDocumentoRepository _repository;
        /// <summary>
        /// The new modifier hides the base member rather than overriding it, so code that names
        /// Categoria.Repository still gets the base repository, not this one.
        /// </summary>
        public new static ITipoDeDocumentoRepository Repository
        {
            get
            {
                // Resolved on the first read only; every later read returns the same cached
                // instance.
                if (_repository == null)
                    _repository = ObjectFactory.GetObject<ITipoDeDocumentoRepository>();

                return _repository;
            }
        }

        public TipoDeDocumento()
        {
        }

        //codfontefin
        public virtual int OidFonteDoValor { get; set; }
        
        //codTratForf
        public virtual int OidTratamento { get; set; }

        //ObrigaValorEmissao
        public virtual string CampoObrigatorio { get; set; }

        // ItemFonteValor
        public virtual Categoria FontePagadora { get; set; }

        // OidTratamentoValor
        public virtual Categoria Tratamento { get; set; }
    }
}
