/*
 * Holds a company's code, address, identifiers and names, with Descricao as a display label.
 */
using GalraRo.Repositorios.Empresa;
using GalraRo.Spring.Data;
using GalraRo.Entidades.Comum;
namespace GalraRo.Entidades.Empresa
{
    public class Empresa : DomainBaseNoRules<Empresa, IEmpresaRepository>
    {

        public virtual string Codigo { get; set; }
        public virtual GalraRo.Entidades.Comum.Endereco Endereco { get; set; }
        public virtual string Identificador { get; set; }
        public virtual string InscricaoEstadual { get; set; }
        public virtual string Nome { get; set; }
        public virtual string RazaoSocial { get; set; }

        /// <summary>
        /// Mostra Código-Nome
        /// </summary>
        public virtual string Descricao
        {
            get
            {
                // The label is Codigo, "-" and Nome with no spaces, as in "10-Matriz". A null,
                // empty or whitespace-only code falls back to Nome alone, and a present code is
                // used untrimmed.
                if (!string.IsNullOrEmpty(Codigo) && !Codigo.Trim().Equals(string.Empty))
                    return Codigo + "-" + Nome;
                else
                    return Nome;

            }

        }

        public virtual int Oid { get; set; }

    }
}
