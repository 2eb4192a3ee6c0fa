/*
 * Security module entity with a display name and the Funcionalidade items it contains;
 * Funcionalidade.Modulo refers back to it.
 */
using GalraRo.Repositorios.Seguranca;
using GalraRo.Spring.Data;
using System.Collections.Generic;

namespace GalraRo.Entidades.Seguranca
{
    public class Modulo : DomainBaseNoRules<Modulo, IModuloRepository>
    {
        public virtual int Codigo { get; set; }

        public virtual string Descricao { get; set; }

        public virtual IList<Funcionalidade> Funcionalidades { get; set; }

        public virtual string Nome { get; set; }

        public virtual string NomeApresentacao { get; set; }
    }
}
