/*
 * Searches for clients and their documents, and checks client–seller links. Client and document
 * lists come from paged calls to the Fenix integration through an InvokeContext opened on the
 * current FenixSession, which the using blocks dispose once the list is read. The seller checks
 * instead count rows with NHibernate QueryOver over the client's VendedoresRelacionados
 * collection, using the repository's Session.
 */
using GalraRo.Cliente.Contratos;
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Cliente;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Cliente;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Vendedor;
using GalraRo.Produto.Contratos;
using GalraRo.Core.Exceptions;
using System;

namespace GalraRo.Cliente.Repositorios
{
	public partial class ClienteRepository : RepositoryBase<Entidades.Cliente.Cliente>, IClienteRepository
    {

        /// <summary>
        /// A non-empty Codigo skips every other criterion and wraps the single client from
        /// ObterCliente in a one-row page: RowsCount 1, page 1, size 20.
        /// </summary>
        public PageMessage<Entidades.Cliente.Cliente> PesquisarClientes(PesquisaClienteContract pesquisa, string codigoVendedor = null)
        {
            if (!string.IsNullOrEmpty(pesquisa.Codigo))
            {
                List<Entidades.Cliente.Cliente> lstCliente = new List<Entidades.Cliente.Cliente>();

                lstCliente.Add(ObterCliente(pesquisa.Codigo.ToInt32()));

                PageMessage<Entidades.Cliente.Cliente> clientes = new PageMessage<Entidades.Cliente.Cliente>() { RowsCount = lstCliente.Count, PageSize = 20, ActualPage = 1, Entities = lstCliente };

                return clientes;
            }
            else
            {
                using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(),
                    ConsultarClientesClasse, true))
                {
                    // A zero or negative page size falls back to 20 before the paged call.
                    if (!(pesquisa.TamanhoPagina > 0))
                        pesquisa.TamanhoPagina = 20;

                    var lstCliente =
                            context.List<Entidades.Cliente.Cliente>((o, c) =>
                            {
                                // Every filter is reset first so that any criterion the search
                                // leaves empty is sent as null, the related-seller filter as 0,
                                // and a null codigoVendedor as an empty string.
                                o.cFiltroCidadeCliente = null;
                                o.cFiltroCnpjCpfCliente = null;
                                o.cFiltroInscrEstadualCliente = null;
                                o.cFiltroNomeCliente = null;
                                o.cFiltroApelidoCliente = null;
                                o.cFiltroUFCliente = null;
                                o.nFiltroCodigoVendedorRelacionado = 0;
                                o.cCodigoVendedor = codigoVendedor ?? string.Empty;

                                if (!string.IsNullOrEmpty(pesquisa.Cidade))
                                    o.cFiltroCidadeCliente = pesquisa.Cidade;

                                // Dots, hyphens and slashes are removed, so "12.345.678/0001-90"
                                // is sent as "12345678000190".
                                if (!string.IsNullOrEmpty(pesquisa.CpfCnpj))
                                    o.cFiltroCnpjCpfCliente = pesquisa.CpfCnpj.Replace(".", string.Empty).Replace("-", string.Empty).Replace("/", string.Empty);

                                if (!string.IsNullOrEmpty(pesquisa.InscricaoEstadual))
                                    o.cFiltroInscrEstadualCliente = pesquisa.InscricaoEstadual;

                                if (!string.IsNullOrEmpty(pesquisa.Nome))
                                    o.cFiltroNomeCliente = pesquisa.Nome;

                                if (!string.IsNullOrEmpty(pesquisa.Apelido))
                                    o.cFiltroApelidoCliente = pesquisa.Apelido;

                                if (!string.IsNullOrEmpty(pesquisa.Uf))
                                    o.cFiltroUFCliente = pesquisa.Uf;

                                if (pesquisa.OIdVendedorRelacionado.HasValue)
                                    o.nFiltroCodigoVendedorRelacionado = pesquisa.OIdVendedorRelacionado.Value;

                                return o.Pesquisar();
                            }, pesquisa.TamanhoPagina, pesquisa.NumeroPagina);

                    return lstCliente;
                }
            }
        }

        /// <summary>
        /// Client code and query type are set on the context before the paged listing of open
        /// receivables runs.
        /// </summary>
        public PageMessage<Documento> PesquisarDocumentos(PesquisaClienteConsultasPadraoContract pesquisa)
        {
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(), ConsultarDocumentosClasse))
            {
                context.Call(i => i.nIDCliente = pesquisa.CodigoCliente);
                context.Call(i => i.cTipoConsulta = pesquisa.TipoConsulta);

                var lstDocumento =
                    context.List<Documento>((i, c) => i.ConsultarContaReceberEmAberto(), pesquisa.TamanhoPagina, pesquisa.NumeroPagina);

                // A null result or an empty page both raise RegisterNotFoundException, so callers
                // never receive an empty document page.
                if (lstDocumento == null || !lstDocumento.HasEntities)
                    throw new RegisterNotFoundException();

                // The order of the checks sets precedence. A document with a protest registry is
                // type 2 even when overdue. Otherwise a positive Atraso gives 3, and anything else
                // gives 1; for example, an empty CartorioProtesto with Atraso 5 yields 3.
                foreach (var documento in lstDocumento.Entities)
                {
                    if (!string.IsNullOrEmpty(documento.CartorioProtesto))
                        documento.TipoDocumento = 2;
                    else if (documento.Atraso > 0)
                        documento.TipoDocumento = 3;
                    else
                        documento.TipoDocumento = 1;
                }

                return lstDocumento;
            }
        }

		/// <summary>
		/// The inner join on VendedoresRelacionados means a client with no related sellers yields a
		/// count of 0 and returns false.
		/// </summary>
		public bool PossuiVendedorRelacionado(int codigoCliente)
		{
            GalraRo.Entidades.Cliente.Cliente clienteAlias = null;
            Entidades.Vendedor.Vendedor vendedorAlias = null;

            int possuiVendedoresRelacionados = Session.QueryOver(() => clienteAlias).JoinAlias(() => clienteAlias.VendedoresRelacionados, () => vendedorAlias)

            .Where(() => clienteAlias.Codigo == codigoCliente)

            .Where(() => vendedorAlias.Pessoa.Codigo > 7)

            .RowCount();

            return possuiVendedoresRelacionados > 0;
        }

        /// <summary>
        /// Returns true when the client has at least one related seller with exactly this seller
        /// code.
        /// </summary>
        public bool VendedorRelacionado(int codigoCliente, string codigoVendedor)
        {
            GalraRo.Entidades.Cliente.Cliente clienteAlias = null;
            Entidades.Vendedor.Vendedor vendedorAlias = null;

            bool VendedorRelacionado
                = Session.QueryOver(() => clienteAlias)
                .JoinAlias(() => clienteAlias.VendedoresRelacionados, () => vendedorAlias)
                .Where(() => clienteAlias.Codigo == codigoCliente)
                .Where(() => vendedorAlias.Codigo == codigoVendedor)
                .Select(Projections.Count(() => vendedorAlias.Codigo))
                .SingleOrDefault<int>() > 0;

            return VendedorRelacionado;
        }
    }
}
