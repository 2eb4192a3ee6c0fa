/*
 * ClassificacaoFiscal repository with a filtered listing and a lookup of the message code linked
 * to an NCM code.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Fiscal;
using GalraRo.Fiscal.Contratos;

namespace GalraRo.Repositorios.Fiscal
{
    [ObjectMap("ClassificacaoFiscalRepository")]
    public interface IClassificacaoFiscalRepository : IRepositoryBase<ClassificacaoFiscal>
    {  
        /// <summary>
        /// Returns a PageMessage page, not a full list, driven by the filters contract.
        /// </summary>
        PageMessage<ClassificacaoFiscal> Listar(FiltrosListarClassificacoesFiscaisContract filtros);        
        string BuscarCodigoMensagem(string codigoNcm);
    }
}
