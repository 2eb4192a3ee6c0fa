/*
 * Declares the repository contract for entry and exit operation logs. It adds a fetch of a note's
 * latest log for a given TipoNotaFiscalLogOperacaoEntradaSaida, and a fetch by order number for an
 * exit note awaiting goods conference.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Fiscal.NotaFiscal;
using GalraRo.Fiscal;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal
{
    [ObjectMap("LogOperacaoEntradaSaidaRepository")]
    public interface ILogOperacaoEntradaSaidaRepository : IRepositoryBase<LogOperacaoEntradaSaida>
    {
        LogOperacaoEntradaSaida ObterUltimoLog(int numeroOrdemNota, TipoNotaFiscalLogOperacaoEntradaSaida tipo);

        LogOperacaoEntradaSaida ObterNotaOperacaoSaidaAguardandoConferenciaMercadoria(int numeroOrdem);
    }
}
