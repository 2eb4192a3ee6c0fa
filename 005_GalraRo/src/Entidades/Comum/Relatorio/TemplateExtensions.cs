/*
 * TemplateExtensions gives Template fluent setters that change the instance and return it, so
 * calls chain. AtualizarAcoes and AtualizarArquivo forward to _AtualizarAcoes and
 * _AtualizarArquivo.
 */
using System.Collections.Generic;
using GalraRo.Comum.Contratos.Relatorio;

namespace GalraRo.Entidades.Comum.Relatorio
{
	public static class TemplateExtensions
	{
		public static Template Ativo(this Template template, bool ativo)
		{
			template.Ativo = ativo;
			return template;
		}

		public static Template AtualizarAcoes(this Template template, IList<TemplateAcaoRelatorioContract> acoes)
		{
			template._AtualizarAcoes(acoes);
			return template;
		}

		public static Template AtualizarArquivo(this Template template, byte[] bytes)
		{
			template._AtualizarArquivo(bytes);
			return template;
		}

		public static Template Descricao(this Template template, string descricao)
		{
			template.Descricao = descricao;
			return template;
		}


	}
}
