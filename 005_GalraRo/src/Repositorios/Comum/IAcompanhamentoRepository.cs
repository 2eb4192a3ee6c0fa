/*
 * Defines follow-up (Acompanhamento) access, with an unpaged search and a paged listing over the
 * same filter contract, plus a write and a lookup, both keyed by type, item oid and observation
 * text.
 */
using System.Collections.Generic;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Cliente.Contratos;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("AcompanhamentoRepository")]
    public interface IAcompanhamentoRepository : IRepositoryBase<Acompanhamento>
    {
        IEnumerable<Acompanhamento> PesquisarAcompanhamento(PesquisarAcompanhamentoContract filtros);
        GalraRo.Data.Pagging.PageMessage<Acompanhamento> Listar(PesquisarAcompanhamentoContract filtros);
        /// <summary>
        /// Returns an Acompanhamento, so the caller gets the entity back from the write.
        /// </summary>
        Acompanhamento Gravar(TipoAcompanhamento tipo, int oidItem, string observacao);
        Acompanhamento ObterAcompanhamento(TipoAcompanhamento tipo, int oidItem, string observacao);
    }
}
