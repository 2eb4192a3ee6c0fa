/*
 * State entity on ItemBase, with Oid mirrored into Codigo. DefinirPais turns a country contract
 * into a stored Pais, or a new one with name, sigla and DDI, applies its integration code and
 * saves it.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Comum
{
	public class Estado : ItemBase<Estado, IEstadoRepository>
	{
        #region Atributos

        private int _oid;
		public virtual int CodigoPais { get; set; }

		public virtual Pais Pais { get; set; }

		public virtual int Oid
		{
			get => _oid;
			set 
			{
				_oid = value;
				Codigo = value;
			}
		}

		public virtual string Sigla { get; set; }

		#endregion

		#region Construtor

		public Estado()
            : base(52, 7)
		{
		}

		/// <summary>
		/// Only Codigo is set here; name, sigla and country stay empty until they are loaded or
		/// assigned.
		/// </summary>
		public Estado(int codigoEstado) : this()
		{
			SetCodigo(codigoEstado);
		}
        #endregion

        #region Métodos
        public virtual void SetCodigo(int codigo) { 
			Codigo = codigo;
		}

		public virtual void DefinirPais(PaisContract pais)
		{
			// A null contract or the same country code returns early, so no lookup or save
			// happens.
			if (pais == null || (Pais?.Codigo == pais.Codigo))
				return;

			Pais = DomainBaseRepository<Pais, IPaisRepository>.Repository.Get(pais.Codigo) ?? new Pais
			{
				Nome = pais.Nome,
				Sigla = pais.Sigla,
				DDI = pais.DDI
			};

			if (pais.CodigoIntegracao.HasValue)
				Pais.DefinirCodigoIntegracao(pais.CodigoIntegracao.Value.ToString());

			Pais.SaveOrUpdate();
		}

		public virtual void DefinirCodigoIntegracao(string codigoIntegracao)
		{
			DefinirCodigoItem(codigoIntegracao);
		}
        #endregion
    }
}
