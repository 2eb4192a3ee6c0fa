/*
 * Repository of NotaFiscalEletronicaXML entities whose Obter returns a contract object for a code
 * instead of the entity.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Fiscal.NotaFiscal;
using GalraRo.Fiscal.Contratos.NotaFiscal;

namespace GalraRo.Repositorios.Fiscal.NotaFiscal
{
    [ObjectMap("NotaFiscalEletronicaXMLRepository")]
    public interface INotaFiscalEletronicaXMLRepository : IRepositoryBase<NotaFiscalEletronicaXML>
    {
        NotaFiscalEletronicaXMLContract Obter(int codigo);
    }
   
}
