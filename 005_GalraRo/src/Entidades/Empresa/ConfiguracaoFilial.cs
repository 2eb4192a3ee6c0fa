/*
 * Keeps a branch's colour and logo extension and moves the logo file through IStorageGateway in
 * the "filiais" area. The file name is "logo-filial-" plus CodigoFilial plus ExtensaoLogo. For
 * example, "01" and ".png" give "logo-filial-01.png", so the extension must include its own dot.
 */
using GalraRo.Core.Exceptions;
using GalraRo.Core.Gateways;
using GalraRo.Repositorios.Empresa;
using GalraRo.Spring.Data;
using System;


namespace GalraRo.Entidades.Empresa
{
    public class ConfiguracaoFilial : DomainBaseRepository<ConfiguracaoFilial, IConfiguracaoFilialRepository>
    {
        protected ConfiguracaoFilial() { }
        public ConfiguracaoFilial(string codigoFilial)
        {
            CodigoFilial = codigoFilial;
        }

        public virtual string CodigoFilial { get; set; }
        public virtual string Cor { get; set; }
        public virtual string ExtensaoLogo { get; set; }

        /// <summary>
        /// Builds the URL on every read from the current code and extension, without checking that
        /// an upload happened.
        /// </summary>
        public virtual string LogoUrl
        {
            get { return this.GetObject<IStorageGateway> ().GetUrl("filiais", this.NomeArquivo); }
        }

        private string NomeArquivo
        {
            get { return "logo-filial-" + this.CodigoFilial + this.ExtensaoLogo; }
        }

        public virtual ConfiguracaoFilial SetCor(string cor)
        {
            Cor = cor;
            return this;
        }

        /// <summary>
        /// A missing CodigoFilial throws, while an empty extension or buffer returns with nothing
        /// changed. ExtensaoLogo is set before the upload, and any storage error is rethrown as a
        /// DomainLayerException with its message appended.
        /// </summary>
        public virtual ConfiguracaoFilial Upload(string extensao, byte [] buffer)
        {
            if (String.IsNullOrEmpty(CodigoFilial))
                throw new DomainLayerException("Informe o código da filial antes de realizar o upload.");

            if (String.IsNullOrEmpty(extensao) || buffer == null || buffer.Length == 0)
                return this;

            try
            {
                this.ExtensaoLogo = extensao;
                this.GetObject<IStorageGateway>().Upload("filiais", this.NomeArquivo, buffer);
            }
            catch(Exception e)
            {
                throw new DomainLayerException("Ocorreu erro ao fazer upload do logotipo.\n\n" + e.Message);
            }

            return this;
        }
    }
}
