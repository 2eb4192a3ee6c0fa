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
			var outro = obj as TemplateAcao;
			if (outro == null)
				return false;
			return this.Template.Codigo == outro.Template.Codigo && this.Acao.Codigo == outro.Acao.Codigo;
		}

		public override int GetHashCode()
		{
			// The hash combines the template and action codes, the fields Equals compares, so
			// Template and Acao must both be set.
			return unchecked((this.Template.Codigo * 397) ^ this.Acao.Codigo);
		}
	}
}
