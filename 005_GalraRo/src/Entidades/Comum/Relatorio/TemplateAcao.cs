using System;
using GalraRo.Core;
using GalraRo.Entidades.Seguranca;
using GalraRo.Repositorios.Comum.Relatorio;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Comum.Relatorio
{
	/// <summary>
	/// Classe responsável pela tabela de template_acao
	/// </summary>
	public class TemplateAcao : DomainBaseRepository<TemplateAcao, ITemplateAcaoRepository>
	{
		protected TemplateAcao()
		{
		}

		/// <summary>
		/// A new action may be given a branch, which stays null when none is passed.
		/// </summary>
		public TemplateAcao(Template template, Acao acao, GalraRo.Entidades.Empresa.Filial filial = null)
		{
			this.Template = template;
            this.Acao = acao;
            this.Filial = filial;
		}

        public virtual GalraRo.Entidades.Empresa.Filial Filial { get; set; } 
		public virtual Acao Acao { get; set; }

		public virtual bool Padrao { get; set; }

		public virtual Template Template { get; set; }

		public virtual int? OidFilial => Filial?.Oid;

		public virtual string DescricaoFilial => Filial?.Descricao;


		/// <summary>
		/// Marca Acao Como Padrão
		/// </summary>
		public virtual void AtualizarPadrao(bool padrao)
		{
			// Only marking an action as default goes to the repository; clearing the flag just
			// sets the field.
			Padrao = padrao;
			if (padrao)
				Repository.AtualizarPadraoAcao(this);
		}

		public override bool Equals(object obj)
		{
			return this.GetHashCode() == obj.GetHashCode();
		}

		public override int GetHashCode()
		{
			// The hash is the template and action codes joined as digits. For example, 1 and 23
			// give 123, the same as 12 and 3. Equals relies on it, so Template and Acao must both
			// be set.
			return  String.Format("{0}{1}", this.Template.Codigo, this.Acao.Codigo).ToInt32();
		}
	}
}
