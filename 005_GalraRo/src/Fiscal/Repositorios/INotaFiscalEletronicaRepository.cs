/*
 * Repository contract for NotaFiscalEletronica entities, registered under a name through
 * ObjectMap. It adds a filtered listing of contracts and a load of one note by its integer code.
 */
using System.Collections.Generic;
using GalraRo.Data;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Fiscal.Contratos.NotaFiscal;
using GalraRo.Core;

namespace GalraRo.Fiscal.Repositorios
{
    [ObjectMap("NotaFiscalEletronicaRepository")]
    public interface INotaFiscalEletronicaRepository : IRepositoryBase<NotaFiscalEletronica>
    {
        IList<NotaFiscalEletronicaContract> Listar(string[] filiais, string[] estadosNaoGeramGNRE);
        NotaFiscalEletronica Obter(int codigoNotaFiscal);
    }
}
