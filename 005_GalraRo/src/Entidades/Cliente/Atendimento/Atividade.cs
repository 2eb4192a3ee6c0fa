/*
 * Activity catalog entry with a code and a description, whose repository
 * Atendimento.DefinirAtividade uses to look activities up by code.
 */
using GalraRo.Data;
using GalraRo.Repositorios.Cliente.Atendimento;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Cliente.Atendimento
{
    public class Atividade : DomainBaseRepository<Atividade, IAtividadeRepository>
    {
        #region Propriedades

        public virtual string Codigo { get; set; }
        public virtual string Descricao { get; set; }
        #endregion

    }
}
