/*
 * Defines Aditivo access, keyed mostly by an item code and a type code. It returns single records
 * or lists, reads numeric (double) or text values, and validates a numeric value against a dado
 * adicional oid. It also lists records by integration-code filter in pages and reads the financial
 * email configuration.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Integracao.Contratos;
using GalraRo.Financeiro.Dominio.Entidades;
using GalraRo.Data.Pagging;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("AditivoRepository")]
    public interface IAditivoRepository: IRepositoryBase<Aditivo>
    {
        Aditivo ObterPorTipo(int codigoItem, int codigoTipo);
        /// <summary>
        /// somenteLeitura defaults to true.
        /// </summary>
        Aditivo ObterPeloTipoDadoAdicional(int oidItem, int oidTipoDadoAdicinal, bool somenteLeitura = true);
        ConfiguracaoEmail ObterDadosConfiguracaoEmailFinanceiro();
        int ObterCodigoItemPorTipo(int codigoItem, int codigoTipo);
        double ObterValorNumerico(int codigoItem, int codigoTipo);
        string ObterValorTexto(int oidItem, int oidDadoAdicional);
        bool ValidarValorNumericoConfigurado(int oidDadoAdicional, double valorNumericoValidar);
        /// <summary>
        /// ObterAditivo and ObterAditivos take the same item-and-type pair. The first returns one
        /// entity and the second returns a list.
        /// </summary>
        Aditivo ObterAditivo(int codigoItem, int codigoTipo);        
        IList<Aditivo> ObterAditivos(int codigoItem, int codigoTipo);
        PageMessage<Aditivo> Listar(FiltroCodigoIntegracaoContract filtros);
        IList<Aditivo> ObterAditivosPorTipo(int codigoTipo);
    }
}
