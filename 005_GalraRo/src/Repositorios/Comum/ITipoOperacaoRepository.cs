/*
 * Defines TipoOperacao access. It lists by hierarchy, attribute or oid list, returns a filtered
 * page, and resolves, checks and tests integrations. It also fetches one type by hierarchy mask.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;
using System.Collections.Generic;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("TipoOperacaoRepository")]
    public interface ITipoOperacaoRepository : IRepositoryBase<TipoOperacao>
    {
        /// <summary>
        /// Listar has three overloads: by hierarchy string, by FiltroTpOContract (paged) and by an
        /// oid list.
        /// </summary>
        IList<TipoOperacao> Listar(string hierarquia);
        string ObterIntegracao(int oidTPO, int oidTPOIntegracao);
        bool VerificarExisteTpoIntegracao(int oidTpoIntegracao);
        bool TestarIntegracao(int oidTpo, int oidIntegracao);
        PageMessage<TipoOperacao> Listar(FiltroTpOContract filtro);
        IList<TipoOperacao> ListarPorAtributo(string atributo);
        IList<int> ObterTpOsIntegracaoPorValor(int oidTpOIntegracao, string valorBuscar);
        IList<TipoOperacao> Listar(IList<int> oids);
        /// <summary>
        /// somenteLeitura defaults to true.
        /// </summary>
        TipoOperacao ObterPorHierarquiaMascara(string hierarquiaMascara, bool somenteLeitura = true);
    }
}
