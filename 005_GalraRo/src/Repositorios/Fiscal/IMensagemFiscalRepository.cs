/*
 * MensagemFiscal repository that adds only a parameterless list of fiscal messages to the generic
 * base.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Fiscal;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Fiscal
{
    [ObjectMap("MensagemFiscalRepository")]
    public interface IMensagemFiscalRepository : IRepositoryBase<MensagemFiscal>
    {
        IList<MensagemFiscal> Listar();
    }
}
