/*
 * Defines exclusivity-control access keyed by a table name and a table oid passed as a string. It
 * offers one query and two insert variants, one with a session and station, the other also with a
 * document, user oid and session oid. It deletes by key, by order number, or all pending records.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("ControleExclusividadeRepository")]
    public interface IControleExclusividadeRepository : IRepositoryBase<ControleExclusividade>
    {
        ControleExclusividade ConsultarControleDeExclusividade(string oidTabela, string nomeTabela);
        void ExcluirRegistroPendenteOrcamento(int numPedido);
        /// <summary>
        /// somenteControleExclusividade defaults to false.
        /// </summary>
        bool ExcluirRegistrosPendentes(bool somenteControleExclusividade = false);
        bool Inserir(string oidTabela, string nomeTabela, int sessaoAplicativo, string nomeEstacao);
        bool InserirControleExclusividade(string oidTabela, string nomeTabela, string nocumento, int oidSessaoAplicativo, int oidUsuario, string nomeEstacao);
        bool ExcluirControleExclusividade(string oidTabela, string nomeTabela);
    }
}
