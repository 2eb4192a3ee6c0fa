/*
 * Template is a report template whose file lives in FileStorage under the "template" area, keyed
 * by Codigo. Its Acoes list ties it to security actions. _AtualizarAcoes applies a list of action
 * contracts: it removes entries, adds new ones through AdicionarAcao, and sets each entry's branch
 * and default flag. _AtualizarArquivo saves the entity first when Codigo is still 0, then stores
 * the bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Comum;
using GalraRo.Comum.Contratos.Relatorio;
using GalraRo.Entidades.Seguranca;
using GalraRo.Repositorios.Comum.Relatorio;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Comum.Relatorio
{
	/// <summary>
	/// Classe responsável pela tabela de template
	/// </summary>
	public class Template : DomainBaseRepository<Template, ITemplateRepository>
	{
		private const string _storage = "template";
		private string _url;
		#region Construtores
		#endregion

		#region Propriedades

		public virtual IList<TemplateAcao> Acoes { get; set; }

		public virtual bool Ativo { get; set; }

		public virtual string CaminhoArquivoUpload => FileStorage.GetFileNameWithDirectory(_storage, this.Codigo);

		public virtual int Codigo { get; set; }

		public virtual string Descricao { get; set; }

		public virtual string NomeArquivo => FileStorage.GetFileName(_storage, Codigo);

		public virtual string Url
		{
			// The URL is fetched once and kept in _url. While FileStorage returns null or empty,
			// it is asked again on each read.
			get { return string.IsNullOrEmpty(this._url) ? this._url = FileStorage.GetUrl(_storage, Codigo) : this._url; }
		}
		#endregion

		#region Métodos

		public virtual void _AtualizarAcoes(IList<TemplateAcaoRelatorioContract> acoes)
        {
            // A null or empty list clears every current action. When Acoes is null there is
            // nothing to clear.
            if (acoes == null || !acoes.Any())
            {
                this.Acoes?.Clear();
                return;
            }

            foreach (var templateAcaoEntity in acoes)
            {
                var acao = this.Acoes?.FirstOrDefault(ac => ac.Acao.Codigo == templateAcaoEntity.CodigoAcao);

                if (templateAcaoEntity.Excluido)
                {
                    if (acao != null)
                        this.Acoes.Remove(acao);
                    continue;
                }

                if (acao == null)
                {
                    // AdicionarAcao returns null for an unknown action code, and such an entry
                    // is skipped.
                    acao = this.AdicionarAcao(templateAcaoEntity.CodigoAcao);
                    if (acao == null)
                        continue;
                }

                // The branch is replaced only when OidFilial is above 7. Otherwise the action
                // keeps the Filial it had.
                if (templateAcaoEntity.OidFilial.HasValue && templateAcaoEntity.OidFilial > 7)
                {
                    acao.Filial = Entidades.Empresa.Filial.Repository.ObterPorOid(Convert.ToInt32(templateAcaoEntity.OidFilial));
                }

                // Padrao goes through AtualizarPadrao, which also calls the repository when the
                // flag is true.
                TemplateAcaoExtensions.Padrao(acao, templateAcaoEntity.Padrao);
            }
        }

		public virtual void _AtualizarArquivo(byte[] bytes)
		{
			if (bytes == null || bytes.Length == 0) return;

			// A Codigo of 0 is taken as unsaved. SaveOrUpdate runs first, so the bytes are stored
			// under whatever code the save leaves.
			if (this.Codigo == 0)
				this.SaveOrUpdate();

			FileStorage.AddOrUpdate(_storage, this.Codigo, bytes);
		}

		public virtual TemplateAcao AdicionarAcao(int codigoAcao)
		{
			var acao = Acao.Repository.Obter(codigoAcao);
			if (acao == null)
				return null;
			var templateAcao = new TemplateAcao(this, acao);
			this.Acoes = this.Acoes ?? new List<TemplateAcao>();
			this.Acoes.Add(templateAcao);

			return templateAcao;
		}

		public virtual bool ExisteAcao(int codigoAcao) => Acoes != null && Acoes.Any(a => a.Acao.Codigo == codigoAcao);

		public virtual TemplateAcao ObterAcao(int codigoAcao) => Acoes?.FirstOrDefault(a => a.Acao.Codigo == codigoAcao);

		#endregion

	}
}
