/*
 * Serves product offer lists and says whether offer groups apply by branch sales area, both driven
 * by system parameters compared against "S". The listing reads one parameter to choose between
 * promotions and plain offers. It maps whichever page it gets to the same contract and throws
 * RegisterNotFoundException when nothing is found.
 */
using System;
using System.Data;
using System.Linq;
using System.ServiceModel;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Produto.Preco;
using GalraRo.Produto.Contratos.Preco;
using Spring.Transaction.Interceptor;
using GalraRo.Core;
using GalraRo.Spring.Data;
using GalraRo.Regras.Produto;
using GalraRo.Repositorios.Produto.Preco;

namespace GalraRo.Produto.Servicos
{
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class OfertaService : IOfertaService
    {
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public virtual PageMessage<OfertaProdutoContract> ListarOfertasProduto(FiltrosListarOfertasProdutoContract filtros)
        {
            // Only the exact value "S" turns on grouped offers; any other value, lower-case "s"
            // included, falls through to the plain offer query.
            var utilizaGrupoOfertas = Parametro.Obter("GRUPO_OFERTAS") == "S";

            if (utilizaGrupoOfertas)
            {
                var promocoes = DomainBaseRepository<Promocao, IPromocaoRepository>.Repository.ListarPromocoesProduto(filtros);

                if (promocoes == null || !promocoes.HasEntities) throw new RegisterNotFoundException();

                return promocoes.Transform<PageMessage<OfertaProdutoContract>>();
            }

            var ofertas = DomainBaseRepository<Oferta, IOfertaRepository>.Repository.ListarOfertasProduto(filtros);

            if (ofertas == null || !ofertas.HasEntities) throw new RegisterNotFoundException();

            return ofertas != null ? ofertas.Transform<PageMessage<OfertaProdutoContract>>() : null;
        }

        /// <summary>
        /// True only when PARAREAVEN and GRUPO_OFERTAS are both "S" and either
        /// LISTA_OFERTA_POR_AREA_DE_VENDAS is not "S" or OBTER_AREAVEN_UTILIZADOPOR is null or
        /// blank after trimming. For example, S, S, S with a blank last parameter gives true. The
        /// &amp;&amp; operators short-circuit, so later parameters are read only when earlier ones
        /// pass.
        /// </summary>
        public bool UtilizaGrupoDeOfertaFilialAreaVenda()
            => DomainBase<Parametro, GalraRo.Repositorios.Comum.IParametroRepository, GalraRo.Regras.Comum.IParametroRules>.Repository.ObterParametro("PARAREAVEN").Equals("S")
            && DomainBase<Parametro, GalraRo.Repositorios.Comum.IParametroRepository, GalraRo.Regras.Comum.IParametroRules>.Repository.ObterParametro("GRUPO_OFERTAS").Equals("S")
            && (!DomainBase<Parametro, GalraRo.Repositorios.Comum.IParametroRepository, GalraRo.Regras.Comum.IParametroRules>.Repository.ObterParametro("LISTA_OFERTA_POR_AREA_DE_VENDAS").Equals("S")
                || string.IsNullOrEmpty(DomainBase<Parametro, GalraRo.Repositorios.Comum.IParametroRepository, GalraRo.Regras.Comum.IParametroRules>.Repository.ObterParametro("OBTER_AREAVEN_UTILIZADOPOR")?.Trim())
            );
    }
}
