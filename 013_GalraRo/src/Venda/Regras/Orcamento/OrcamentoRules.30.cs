using System;
using GalraRo.Entidades.Geral.Endereco;
using GalraRo.Entidades.Geral.PessoaJuridica;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Entidades.Venda.Orcamento.Item;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Venda.Contratos.Orcamento.Item;
using GalraRo.Application.Comum;
using GalraRo.Venda.Contratos.Orcamento.Comum;
using GalraRo.Application.Venda;
using GalraRo.Venda.Contratos.Orcamento.Desconto;
using GalraRo.Venda.Contratos.Orcamento.PortadorCliente;
using GalraRo.Venda.Contratos.Orcamento.RetornoDeEstoque;
using GalraRo.Application.Request;
using GalraRo.Request;
using GalraRo.Venda.Contratos.Orcamento.ImportacaoMarketPlace;
using GalraRo.Domain.Venda.Orcamento.AgendaPagamento;
using GalraRo.Entidades.Venda.Orcamento.Acessorios;
using GalraRo.Entidades.Venda.Orcamento.Item.ItemSpread;
using GalraRo.Entidades.Venda.Orcamento.Sinistro;
using GalraRo.Entidades.Venda.Orcamento.ValeMercadoria;
using GalraRo.Entidades.Venda.Transportadora;
using GalraRo.Entidades.Venda.Transportadora.Veiculo;
using GalraRo.Entidades.Venda.VendaMilesima;
using GalraRo.Exceptions;
using ObjectBase = GalraRo.Core.ObjectBase;
using GalraRo.Repositorios.Venda.Orcamento.Item.ItemSpread;
using GalraRo.Application.Dto.VendaMilesima;
using GalraRo.Infra.Core;
using GalraRo.Venda.Regras.Orcamento.Item;
using GalraRo.Venda.Regras.Orcamento.PortadorCliente.Autorecebimento;
using GalraRo.Venda.Regras.Orcamento.Item.ItemCombo;
using GalraRo.Application.Dto.Venda.Orcamento.Aprovacao;
using GalraRo.Application.Dto.Venda.Orcamento.Comissao;
using GalraRo.Application.Dto.Orcamento.Fatura.FaturaELetroGlad;
using GalraRo.Venda.Contratos.Orcamento.Fatura;
using GalraRo.Application.Dto.Venda.Orcamento.Tef;
using GalraRo.Enums.Venda.Orcamento.Tef;
using GalraRo.Comum.Extensions;
using GalraRo.Infrastructure.CC.Security;
using GalraRo.Application.Venda.Orcamento;
using GalraRo.Request.Orcamento.Item;
using GalraRo.Request.Orcamento.Utils;
using GalraRo.Request.Orcamento.Fatura.Utils;
using GalraRo.Request.Orcamento.PortadorCliente;
using GalraRo.Request.Orcamento.Roteamento;
using GalraRo.Venda.Contratos.Orcamento.Roteamento;
using GalraRo.Venda.Contratos.Orcamento.Roteamento.Gondolares;
using GalraRo.Entidades.Interfaces;
using GalraRo.Contratos.Orcamento.Servicos.OrcamentoPk;
using GalraRo.Request.Orcamento;
using GalraRo.Venda.Regras.Orcamento.Roteamento;
using GalraRo.Entidades.Venda.Orcamento.Roteamento.Gondolares;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using GalraRo.Venda.Regras.Orcamento.Item.ItemCatalogo;
using GalraRo.Venda.Regras.Orcamento.Item.ItemInformacao;
using Spring.Data.NHibernate;
using GalraRo.Entidades.Venda.Orcamento.Sinistro.Avarias;
using GalraRo.Entidades.Venda.Orcamento.Sinistro.Indenizado;
using GalraRo.Application.Contrato.Entidades.Orcamento;
using GalraRo.Core.Converter;
using ItemPesoServico = GalraRo.Venda.Contratos.Orcamento.Item.ItemPesoServico;
using GalraRo.Venda.Contratos.Dto.Orcamento.Item.ItemRetornoFinalizacao;
using GalraRo.Esl.Regras.Produto;
using GalraRo.Comum.Helper;
using GalraRo.IntegracaoFarma.Contratos.Orcamento;
using Spring.Aop.Framework;
using Spring.Context;
using Spring.Context.Support;
using StructureMap.Query;
using GalraRo.Entidades.Interfaces.Fatura.Troca;
using GalraRo.Venda.Contratos.Orcamento.Fatura.Autorizacoes;
using GalraRo.Venda.Regras.Orcamento.Item.ExcecoesTabelaPreco;
using GalraRo.Enums.Venda.Orcamento.Roteamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Mensageria.Contratos;
using Microsoft.SqlServer.Management.SqlParser.SqlCodeDom;
using GalraRo.Venda.Contratos.Orcamento.Promocional.Eventos;
using GalraRo.Venda.Contratos.Orcamento.PortadorCliente.Autorecebimento;
using GalraRo.Venda.Regras.Orcamento.Item.ItemPromocionalCombo;
using GalraRo.Venda.Regras.Orcamento.Promocional.Eventos;
using GalraRo.Venda.Regras.Orcamento.Tef;
using Newtonsoft.Json.Serialization;
using GalraRo.Entidades.PromocionalEvento;
using GalraRo.Venda.Contratos.Orcamento.PortadorCliente.Autorecebimento.Cct;
using RestSharp;
using GalraRo.Venda.Contratos.Orcamento.PortadorCliente.Autorecebimento.Cct.Request;
using GalraRo.Venda.Contratos.Orcamento.FormaPagamento;
using Newtonsoft.Json;
using GalraRo.Comum.Request;
using GalraRo.Contratos.Entidades.ComercialEspecial.Vendedor;
using GalraRo.CTH.Regras.ControleTransporte;
using GalraRo.Entidades.CargaRota;
using GalraRo.Enums.Venda.Orcamento.Devolucao;
using GalraRo.Import.Contrato.Entidades.CargaRota;
using GalraRo.Infrastructure.CC.Data;
using GalraRo.Venda.Contratos.Entidades.ComercialEspecial.Vendedor;
using GalraRo.Venda.Contratos.Orcamento.Promocional.Eventos.Sorteio;
using GalraRo.Venda.Contratos.Orcamento.Transporte.Frota;
using GalraRo.Venda.Contratos.Orcamento.Visualizacao.Item;
using GalraRo.Venda.Regras.Orcamento.LinkPagamentoProdutos;
using GalraRo.Venda.Regras.Orcamento.Segmentacao.Eventos;

using Newtonsoft.Json.Linq;
using GalraRo.Venda.Contratos.Orcamento.PortadorCliente.RestituicaoAutorecebimento;
using GalraRo.Venda.Contratos.Orcamento.Fatura.FaturaEletronicaGLAD;
using GladExceptions = GalraRo.Application.Orcamento.GladExceptions.GladExceptions;
using GalraRo.Venda.Contratos.Orcamento.PortadorCliente.AutorecebimentoDinamico;
using GalraRo.Contratos.UOW.Venda.Venda;
using GalraRo.Entidades.Gerenciador.TexOrcamento;
using StructureMap.Pipeline;

using GalraRo.Infrastructure.Data.Integracao.Fenix.Query;
using GalraRo.Venda.Contratos.Orcamento.ImportacaoApi;
using GalraRo.Venda.Contratos.Orcamento.Item.ItemHistorico;
using GalraRo.Domain.Orcamento.NotaEntrada;
using GalraRo.Regras.Venda.Orcamento.TipoCreditoValor;
using GalraRo.Venda.Contratos.Orcamento.Loja;
using StructureMap.Build;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        /// <summary>
        /// Writes carrier, redispatch carrier, freight type and optional delivery route onto the
        /// quote's dynamic instance, then replaces orcamento.Transportadora with a fresh read from
        /// the repository. The in-memory Transportadora property is not updated by the calls
        /// themselves, so callers must use the reloaded value afterwards.
        /// </summary>
        public void DefinirTransportadora(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, TransportadoraOrcamentoContract transportadora, bool importacaoMarketPlace = false)
        {
            // All calls share one invocation context bound to the current session, opened with
            // true, and to this quote's dynamic instance; it is disposed when the block ends,
            // after the reload.
            using (var i = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // Main and redispatch carrier codes are passed through as given, with no empty
                // check, unlike freight type and route.
                i.Call(o => o.DefinirValor(transportadora.CodigoTransportadora), o => o.oTransportadora, true, false, null, true);
                i.Call(o => o.DefinirValor(transportadora.CodigoTransportadoraRedespacho), o => o.oTransportadoraRedespacho, true, false, null, true);
                // An empty or null TipoFrete falls back to freight type "0", so the freight object
                // is always given a type; for example TipoFrete = "" sends "0" and TipoFrete = "2"
                // sends "2".
                i.Call(o => o.DefinirTipo(!String.IsNullOrEmpty(transportadora.TipoFrete) ? transportadora.TipoFrete : "0"), o => o.oFrete, true, false, null, true);
                // The route is set only when a route code is given; an empty or null code leaves
                // the address's existing route untouched. The marketplace-import flag is passed
                // through to the route call.
                if (!String.IsNullOrEmpty(transportadora.CodigoRoteiroEntrega)) i.Call(o => o.DefinirRoteiroEntrega(transportadora.CodigoRoteiroEntrega, importacaoMarketPlace), o => o.oEndereco, true, false, null, true);

                // The comparison reads orcamento.Transportadora, which still holds the carrier
                // loaded before the calls above, because it is only reloaded at the end. So the
                // freight cost is spread only when editing is enabled and the requested carrier
                // equals the one the quote already had; choosing a different carrier skips the
                // spread. Moving the reload above this check would make the two codes equal
                // whenever the new carrier was applied, and the spread would run after every
                // carrier change. The expression also dereferences Transportadora.Transportadora,
                // so both must be non-null when editing is enabled.
                if (transportadora.HabilitaEdicaoCustoFrete && orcamento.Transportadora.Transportadora.Codigo == transportadora.CodigoTransportadora)
                    i.Call(o => o.DefinirRatearCustoFrete(transportadora.ValorCustoFrete), true, false, null, true);

                // Reload runs last so the quote reflects every value written in this block,
                // including the spread freight cost.
                orcamento.Transportadora = GalraRo.Spring.Data.DomainBase<GalraRo.Entidades.Venda.Orcamento.Orcamento, GalraRo.Repositorios.Venda.Orcamento.IOrcamentoRepository, IOrcamentoRules>.Repository.ObterTransportadora(orcamento);
            }
        }
    }
}
