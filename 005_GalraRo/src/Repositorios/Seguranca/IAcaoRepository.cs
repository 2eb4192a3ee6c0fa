/*
 * Declares lookups of security actions (Acao), listed in full or by functionality, and fetched by
 * code or by functionality and short code.
 */
using GalraRo.Data;
using GalraRo.Entidades.Seguranca;
using GalraRo.Core;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Seguranca
{
    [ObjectMap("AcaoRepository")]
    public interface IAcaoRepository : IRepositoryBase<Acao>
    {
        IList<Acao> Listar();
        IList<Acao> Listar(int codigoFuncionalidade);
        Acao Obter(int codigo);
        /// <summary>
        /// The sigla is only looked up within the given functionality, so both values are needed.
        /// </summary>
        Acao Obter(int codigoFuncionalidade, string sigla);
    }
}
