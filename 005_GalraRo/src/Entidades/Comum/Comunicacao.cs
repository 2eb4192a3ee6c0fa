/*
 * Typed value tied to an Item and, optionally, an EnderecoPessoa. Codigo has a protected setter,
 * and the class fills it itself on the first save.
 */
using GalraRo.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using Spring.Util;

namespace GalraRo.Entidades.Comum
{
	public class Comunicacao : DomainBaseRepository<Comunicacao, IComunicacaoRepository>
	{
		#region Construtor

		protected Comunicacao()
		{
		}
		public Comunicacao(Item item)
		{
			Item = item;
		}

		#endregion

		#region Atributo

		public virtual int Codigo { get; protected set; }
		public virtual Item Item { get; protected set; }
		public virtual TipoComunicacao Tipo { get; set; }
		public virtual string Valor { get; set; }
		public virtual EnderecoPessoa Endereco { get; set; }

		#endregion

		#region Metodo

		public override void SaveOrUpdate()
		{
			// Zero means no code yet; one is drawn from ControlaOID under the class name, then
			// Flush follows the base save.
			if (Codigo == 0)
			{
				Codigo = DomainBaseRepository<ControlaOID, IControlaOIDRepository>.Repository.ObterNovoOID(GetType().Name);
			}

			base.SaveOrUpdate();
			Flush();
		}
		public virtual void DefinirEndereco(int codigo) {
			// A matching code skips the lookup; otherwise the repository result replaces Endereco.
			if (Endereco?.Codigo == codigo)
				return;
			Endereco = DomainBaseRepository<EnderecoPessoa, IEnderecoPessoaRepository>.Repository.Get(codigo);
		}

		#endregion
	}
}
