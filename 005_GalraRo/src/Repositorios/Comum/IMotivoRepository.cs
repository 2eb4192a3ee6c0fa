/*
 * Defines Motivo access, adding a list lookup by name string.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("MotivoRepository")]
    public interface IMotivoRepository : IRepositoryBase<Motivo>
    {
        IList<Motivo> ListarPorNome(string nome);
    }
}
