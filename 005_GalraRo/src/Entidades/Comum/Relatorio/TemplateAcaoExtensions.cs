/*
 * TemplateAcaoExtensions.Padrao sets the default flag through AtualizarPadrao and returns the same
 * action, so calls can chain.
 */
namespace GalraRo.Entidades.Comum.Relatorio
{
	public static class TemplateAcaoExtensions
	{
		public static TemplateAcao Padrao(this TemplateAcao templateAcao, bool padrao)
		{
			templateAcao.AtualizarPadrao(padrao);
			return templateAcao;
		}
	}
}
