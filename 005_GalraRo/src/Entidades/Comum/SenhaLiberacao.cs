/*
 * Represents a named release password with a list of sales permissions and an autonomy setting,
 * and checks whether it holds every requested permission.
 */
using System.Collections.Generic;
using System.Linq;
using GalraRo.Core;
using GalraRo.Spring.Data;
using GalraRo.Repositorios.Comum;
using GalraRo.Domain.Orcamento.Entities.Venda;

namespace GalraRo.Entidades.Comum
{
    public class SenhaLiberacao : DomainBaseRepository<SenhaLiberacao, ISenhaLiberacaoRepository>
    {
        public virtual string Codigo { get; set; }
        public virtual string Nome { get; set; }
        public virtual string Senha { get; set; }
        public virtual IList<PermissaoSenhaVenda> Permissoes { get; set; }
        public virtual AutonomiaSenhaVenda AutonomiaSenhaVenda { get; set; }

        public virtual bool SenhaComPermissao(List<string> permissoes)
        {
            // Counts held permissions whose upper-cased category internal name is in the requested
            // list, so requested names must be upper case. Example: requesting A and B from a
            // password holding A, B and C gives 2 = 2, so true; holding no permissions always
            // gives false.
            if (Permissoes.HasItems()) return Permissoes.Where(x => permissoes.Contains(x.Categoria.NomeInterno.ToUpper())).Count() == permissoes.Count();
            return false;
        }
    }
}
