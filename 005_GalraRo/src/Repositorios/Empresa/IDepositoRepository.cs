/*
 * Declares deposit lookups not built on IRepositoryBase: a list for other outflows, a WMS-filtered
 * page, existence and reservation checks by string code, and a fetch by code.
 */
using System.Collections.Generic;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Empresa;

namespace GalraRo.Repositorios.Empresa
{
    [ObjectMap("DepositoRepository")]
    public interface IDepositoRepository
    {
        IList<Deposito> ListarDepositosOutrasSaidas();
        GalraRo.Data.Pagging.PageMessage<Deposito> Listar(PesquisaPadraoWMSContract filtros);
        bool ValidarDepositoExiste(string codigoDeposito);
        bool VerificarDepositoFazReserva(string codigoDeposito);
        /// <summary>
        /// somenteLeitura defaults to true.
        /// </summary>
        Deposito Obter(string codigoDeposito, bool somenteLeitura = true);
    }
}
