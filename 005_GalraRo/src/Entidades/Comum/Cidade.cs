/*
 * City entity on ItemBase. Oid mirrors into Codigo. DefinirEstado turns a state contract into a
 * stored Estado, creating one when the repository has none, then resolves its country and saves
 * it.
 */
using GalraRo.Core;
using GalraRo.Comum.Contratos;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Comum
{
	public class Cidade : ItemBase<Cidade, ICidadeRepository>
	{

        #region Atributos

		private int _oid;
		public virtual string Cep { get; set; }

		public virtual string DDD { get; set; }

		public virtual string Nome { get; set; }

		public virtual Estado Estado { get; set; }	

		public virtual int Oid
        {
            get => _oid;
            set
            {
                _oid = value;
                // Setting Oid also sets Codigo, but SetCodigo writes only Codigo and leaves _oid
                // unchanged.
                Codigo = value;
            }
        }
		

		#endregion

        #region Construtor

        public Cidade()
			: base(19, 7)
		{
		}
		public Cidade(int codigoCidade) : this()
		{
			SetCodigo(codigoCidade);
		}

		#endregion

		#region Métodos

		public virtual void SetCodigo(int codigo) { 
			Codigo = codigo;
		}
		public virtual void DefinirEstado(EstadoContract estado)
		{
			// A null contract or the same state code returns early, so there is no lookup and no
			// save.
			if (estado == null || (Estado?.Codigo == estado.Codigo))
				return;

			// A newly created Estado gets only the name and sigla from the contract, not its code.
			Estado = DomainBaseRepository<Estado, IEstadoRepository>.Repository.Get(estado.Codigo) ?? new Estado
			{
				Nome = estado.Nome,
				Sigla = estado.Sigla
			};
			Estado.DefinirPais(estado.Pais);

			if (estado.CodigoIntegracao.HasValue)
				Estado.DefinirCodigoIntegracao(estado.CodigoIntegracao.Value.ToString());

			Estado.SaveOrUpdate();
		}
		public virtual void DefinirCodigoIntegracao(string codigoIntegracao)
		{
			DefinirCodigoItem(codigoIntegracao);			
		}
		#endregion
	}
}
