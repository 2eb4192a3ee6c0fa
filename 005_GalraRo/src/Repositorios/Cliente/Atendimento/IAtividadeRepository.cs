/*
 * Defines the Atividade repository: the base operations plus a description lookup that returns a
 * list, so several activities can match one string.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Cliente.Atendimento;
using Entidade = GalraRo.Entidades.Cliente.Atendimento.Atividade;

namespace GalraRo.Repositorios.Cliente.Atendimento
{
    [ObjectMap("Cliente.Atendimento.AtividadeRepository")]
    public interface IAtividadeRepository: IRepositoryBase<Entidade>
    {
        IList<Entidade> ListarPorDescricao(string descricao);
    }
}
