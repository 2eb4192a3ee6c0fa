/*
 * Holds a service's code, short description and full description, with no behavior.
 */
using System;

namespace GalraRo.Entidades.Produto
{
   public class Servico
    {
       public virtual String Codigo { get; set; }
       public virtual String Descricao { get; set; }
       public virtual String DescricaoCompleta { get; set; }

    }
}
