/*
 * Records SAM tickets sent by an integration. Gravar first checks the input and fails with a
 * ServiceLayerException before anything is written. It checks that the outgoing invoice exists,
 * that both users and the three categories exist, and that each product is on that invoice. Only
 * then does it save a MuFicha header with text fields cut to fixed lengths. After that it saves
 * one MuFichaProduto per product, linked through the header's Numeroficha.
 */
using GalraRo.Spring.Data;
using Spring.Transaction.Interceptor;
using System;
using System.Data;
using System.ServiceModel;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Logging;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Seguranca;
using GalraRo.Integracao.Contratos;
using GalraRo.Integracao.Repositorios;
using GalraRo.Regras.Seguranca;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Fiscal.NotaFiscal.Saida;
using GalraRo.Repositorios.Seguranca;
using Newtonsoft.Json;

namespace GalraRo.Integracao.Servicos
{
    public class SAMService : ISAMService
    {
        /// <summary>
        /// The header and every product row are saved inside this one transaction.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public bool Gravar(FichaSamContract fichaSamContract)
        {
            LogHelper.Performance<SAMService>("Ficha 408795 - SAMService.Gravar - parametro =" + JsonConvert.SerializeObject(fichaSamContract));          

            // Validation comes first and returns the invoice, which is needed later to look up
            // missing quantities.
            var notaFiscalSaida = ValidarDadosERetornarNota(fichaSamContract);

            // The timestamp comes from the database clock, not the application server. The string
            // fields are cut with Left to the sizes shown; for example, a 40-character driver name
            // keeps its first 30 characters.
            var muFicha = new MuFicha()
            {
                Data = DomainBaseRepository<MuFicha, IMuFichaRepository>.Repository.ObterDataHoraBancoDeDados(),
                Situacao = "1",
                Descricao = fichaSamContract.Descricao,
                FuncionarioHistorico = fichaSamContract.OidUsuarioResponsavel,
                Cliente = fichaSamContract.OidCliente,
                Observacao = fichaSamContract.Observacao.Left(512),
                Motivo = fichaSamContract.OidMotivo,
                CriadoPor = fichaSamContract.OidUsuarioCriadoPor,
                Filial = fichaSamContract.CodigoFilial.Left(2),
                NumeroNota = fichaSamContract.NumeroNota.Left(13),
                Serie = fichaSamContract.SerieNota.Left(3),
                DataOcorrencia = fichaSamContract.DataOcorrencia,
                Carga = fichaSamContract.NumeroCarga,
                Motorista = fichaSamContract.NomeMotorista.Left(30),
                Placa = fichaSamContract.PlacaVeiculo.Left(8),
                TipoOcorrencia = fichaSamContract.OidTipoOcorrencia,
                GeracaoOcorrencia = fichaSamContract.OidGeracaoOcorrencia,
                Diagnostico = 7
            };

            // The header is saved before the products, and Numeroficha is read from it after this
            // save.
            DomainBaseRepository<MuFicha, IMuFichaRepository>.Repository.SaveOrUpdate(muFicha);

            foreach (var produto in fichaSamContract.ProdutosSam)
            {
                var muFichaProduto = new MuFichaProduto()
                {
                    Numeroficha = muFicha.Numeroficha,
                    CodigoProduto = produto.CodigoProduto.Left(10),
                    ItemPedido = produto.ItemPedido,
                    Quantidade = produto.Quantidade != null ?
                                 Convert.ToDecimal(produto.Quantidade) :
                                 DomainBaseRepository<ItemNotaFiscalSaida, IItemNotaFiscalSaidaRepository>.Repository.ObterQuantidadeItemNaNota(notaFiscalSaida.Codigo, produto.CodigoProduto, Convert.ToInt32(produto.ItemPedido))
                };

                DomainBaseRepository<MuFichaProduto, IMuFichaProdutoRepository>.Repository.SaveOrUpdate(muFichaProduto);
            }

            return true;
        }

        #region Métodos auxiliares

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure. For example, an unknown
        /// creating user is reported even if the motivo is also invalid.
        /// </summary>
        private static NotaFiscalSaida ValidarDadosERetornarNota(FichaSamContract fichaSamContract)
        {
            NotaFiscalSaida notaFiscalSaida = DomainBaseRepository<NotaFiscalSaida, INotaFiscalSaidaRepository>.Repository.Get(fichaSamContract.CodigoFilial, fichaSamContract.NumeroNota, fichaSamContract.SerieNota, fichaSamContract.OidCliente);

            if (notaFiscalSaida == null) throw new ServiceLayerException("Nota Fiscal de Saida não encontrada.");

            Usuario usuarioCriadoPor = DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.Get(fichaSamContract.OidUsuarioCriadoPor);

            if (usuarioCriadoPor == null) throw new ServiceLayerException("oidUsuarioCriadoPor não encontrado.");

            Usuario usuarioResponsavel = DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.Get(fichaSamContract.OidUsuarioResponsavel);

            if (usuarioResponsavel == null) throw  new ServiceLayerException("oidUsuarioResponsavel não encontrado.");

            Categoria motivo = DomainBaseRepository<Categoria, ICategoriaRepository>.Repository.GetCategoriaByOidMotivo(fichaSamContract.OidMotivo);

            if (motivo == null) throw new ServiceLayerException("oidMotivo não encontrado.");

            Categoria tipoOcorrencia = DomainBaseRepository<Categoria, ICategoriaRepository>.Repository.GetCategoriaByOidTipoOcorrencia(fichaSamContract.OidTipoOcorrencia);

            if (tipoOcorrencia == null) throw new ServiceLayerException("oidTipoOcorrencia não encontrado.");

            Categoria geracaoOcorrencia = DomainBaseRepository<Categoria, ICategoriaRepository>.Repository.GetCategoriaByOidGeracaoOcorrencia(fichaSamContract.OidGeracaoOcorrencia);

            if (geracaoOcorrencia == null) throw new ServiceLayerException("oidGeracaoOcorrencia não encontrado.");

            foreach (var produto in fichaSamContract.ProdutosSam)
            {
                // The same lookup runs twice. A product is rejected when the result is null, empty
                // or the text "0".
                if (string.IsNullOrEmpty(DomainBaseRepository<ItemNotaFiscalSaida, IItemNotaFiscalSaidaRepository>.Repository.ObterPorCodigoProdutoItemPedido(notaFiscalSaida.Codigo, produto.CodigoProduto, produto.ItemPedido)) ||
                    DomainBaseRepository<ItemNotaFiscalSaida, IItemNotaFiscalSaidaRepository>.Repository.ObterPorCodigoProdutoItemPedido(notaFiscalSaida.Codigo, produto.CodigoProduto, produto.ItemPedido).Equals("0")) throw new ServiceLayerException("Produto " +  produto.CodigoProduto + " não encontrado.");
            }

            return notaFiscalSaida;
        }
        #endregion
    }
}
