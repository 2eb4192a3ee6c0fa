/*
 * Defines accounting-movement access: lists the movements of a financial act, with somenteLeitura
 * defaulting to true, and updates a movement's name.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Contabilidade;

namespace GalraRo.Repositorios.Contabilidade
{
    [ObjectMap("MovimentoRepository")]
    public interface IMovimentoRepository : IRepositoryBase<Movimento>
    {
        IList<Movimento> ObterMovimentosPorAtoFinanceiro(int oidAtoFinanceiro, bool somenteLeitura = true);
        void AtualizarNomeMovimento(Movimento movimento);
    }
}
