/*
 * Security action entity that belongs to one Funcionalidade; other entities query its rows through
 * the static Acao.Repository it inherits.
 */
using GalraRo.Repositorios.Seguranca;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Seguranca
{
    public class Acao : DomainBaseNoRules<Acao, IAcaoRepository>
    {
        public virtual int Codigo { get; set; }

        public virtual string Descricao { get; set; }

        public virtual Funcionalidade Funcionalidade { get; set; }

        public virtual string Sigla { get; set; }
    }
}
