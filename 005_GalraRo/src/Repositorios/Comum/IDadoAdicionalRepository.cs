/*
 * Defines DadoAdicional access, with lookups by item and type, by oid, by TipoDadoAdicional and by
 * name. It also returns an unfiltered list, a list for an indicator client, and one name string.
 */
using System.Collections.Generic;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Data.Pagging;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("DadoAdicionalRepository")]
    public interface IDadoAdicionalRepository : IRepositoryBase<DadoAdicional>
    {
        DadoAdicional ObterPorTipo(int codigoItem, int codigoTipo);
        /// <summary>
        /// somenteLeitura defaults to true here, whereas ObterDadosAdicionaisPeloTipo defaults it
        /// to false.
        /// </summary>
        DadoAdicional Obter(int oidDadoAdicional, bool somenteLeitura = true);
        IEnumerable<DadoAdicional> ObterDadosAdicionais();
        IEnumerable<DadoAdicional> ObterDadosAdicionais(GalraRo.Entidades.Cliente.Cliente indicador);
        IList<DadoAdicional> ObterDadosAdicionaisPeloTipo(TipoDadoAdicional tipo, bool somenteLeitura = false);
        IList<DadoAdicional> ListarPorNome(string nome);
        string ObterNomeDadoAdicionalClienteMais();
    }
}
