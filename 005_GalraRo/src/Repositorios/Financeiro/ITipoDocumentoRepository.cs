/*
 * Lookups of TipoDocumento records by one payment form, a list of payment forms or a parcel type.
 * It also has a single fetch by code that returns an Item rather than a TipoDocumento, and it does
 * not inherit IRepositoryBase.
 */
using GalraRo.Core;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Financeiro;
using GalraRo.Financeiro;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Financeiro
{
    [ObjectMap("TipoDocumentoRepository")]
    [FenixWrapperDependent]
    public interface ITipoDocumentoRepository
    {
        IList<TipoDocumento> Listar(int codigoFormaPagamento);
        IList<TipoDocumento> ListarPorFormaPagamento(int oidFormaDePagamento, bool somenteTransacaoCieloLio);
        /// <summary>
        /// Plural form of ListarPorFormaPagamento that takes a List of payment form oids with the
        /// same somenteTransacaoCieloLio flag.
        /// </summary>
        IList<TipoDocumento> ListarPorFormaPagamentos(List<int> oidFormaDePagamento, bool somenteTransacaoCieloLio);
        IList<TipoDocumento> ListarTiposDocumento(TipoParcela? tipoParcela);
        Item Obter(int codigoTipoDocumento);
    }
}
