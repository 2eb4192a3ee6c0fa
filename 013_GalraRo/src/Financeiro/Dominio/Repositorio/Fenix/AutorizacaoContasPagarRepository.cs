/*
 * Reads accounts-payable authorization data from Fenix session classes: unauthorized invoices and
 * their suppliers, an invoice's installments and tracking entries, invoices due for alert emails,
 * an invoice's PDF attachment and the SMTP settings. Most queries open an InvokeContext on the
 * current session for a named class. Inside the List callback they set filter fields on the
 * dynamic object, then call its query method. Page size and page number go to List in that order.
 * The attachment and SMTP methods instead take an instance straight from the session and read its
 * members.
 */
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Integracao.Fenix;
using GalraRo.Financeiro.Dominio.Entidades;
using GalraRo.Financeiro.Dominio.Entidades.AutorizacaoContasPagar;
using GalraRo.Entidades.Fornecedor;
using GalraRo.Financeiro.Dominio.Repositorios;
using GalraRo.Core;
using System;
using System.Collections.Generic;
using System.IO;

namespace GalraRo.Financeiro.Dominio.Repositorio.Fenix
{
    public class AutorizacaoContasPagarRepository : RepositoryBase, IAutorizacaoContasPagarRepository
    {
        private const string ConsultarNotaClasse = "ctrclassconsultarnotanaoautorizada";
        private const string ConsultarDuplicataNotaClasse = "ctrclassconsultaduplicatadanota";
        private const string ConsultarImagemNotaClasse = "ctrclassconsultaimagemdanota";
        private const string ConsultarAcompanhamentoNotaClasse = "ctrclassconsultaacompanhamentodanota";
        private const string ConsultarConfiguracaoSmtp = "ConfiguracaoSMTP";
        private const string ConsultarNotaEnvioAlertaClasse = "ctrclassconsultanotaparaenviaralertaemail";


        public PageMessage<NotaFiscal> ConsultarNotaNaoAutorizada(DateTime? dataInicial, DateTime? dataFinal, int codigoFornecedor, int pagina, int tamanhoPagina)
        {

            using (var context = new InvokeContext(FenixSession.GetCurrent(true), ConsultarNotaClasse))
            {

                return context.List<NotaFiscal>((o, c) =>
                {
                    // A supplier code of zero or below means no supplier filter, and a null date
                    // leaves that end of the arrival range open; unset fields keep the remote
                    // object's defaults.
                    if (codigoFornecedor > 0)
                        o.nOIDFornecedor = codigoFornecedor;

                    if (dataInicial != null)
                        o.dChegadaInicial = dataInicial.Value;

                    if (dataFinal != null)
                        o.dChegadaFinal = dataFinal.Value;

                    return o.Consultar();
                }, tamanhoPagina, pagina);
            }
        }

        /// <summary>
        /// Runs on the same class as the unauthorized-invoice query but calls a different method;
        /// it passes a fixed page size of 1 and page 0, like ConsultarNotaEnvioAlerta.
        /// </summary>
        public PageMessage<Entidades.Fornecedor> ConsultarFornecedoresNota()
        {
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), ConsultarNotaClasse))
            {

                return context.List<Entidades.Fornecedor>((o, c) =>
                {
                    return o.ObterFornecedoresDasNotasNaoAutorizadas();
                },1,0);
            }
        }

        public PageMessage<Duplicata> ConsultarDuplicataNota(int idNotaFiscal, int pagina, int tamanhoPagina)
        {
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), ConsultarDuplicataNotaClasse))
            {

                return context.List<Duplicata>((o, c) =>
                {
                    o.nOIDNotaFiscal = idNotaFiscal;

                    return o.Consultar();
                }, tamanhoPagina, pagina);
            }
        }


        public byte[] ConsultarImagemNota(int idNotaFiscal)
        {
            // The configured files directory is created first because its path is handed to the
            // attachment lookup below.
            if (!Directory.Exists(GalraRo.Core.FenixConfig.CaminhoArquivos))
                Directory.CreateDirectory(GalraRo.Core.FenixConfig.CaminhoArquivos);

            var session = FenixSession.GetCurrent(true);
            dynamic anexo = session.ObterInstancia("Anexo");

            string caminho =  anexo.ObterPeloItem(idNotaFiscal, "pdf", GalraRo.Core.FenixConfig.CaminhoArquivos);

            // An empty path means no PDF is attached to this invoice. That check comes before the
            // two log fields.
            if (string.IsNullOrEmpty(caminho))
                throw new DomainLayerException("Não foi encontrada uma imagem para essa nota.");


            // LogUsuario is checked before Log, so when both are set the exception carries
            // LogUsuario's message.
            if (!string.IsNullOrEmpty(anexo.LogUsuario))
                throw new DomainLayerException(anexo.LogUsuario);

            if (!string.IsNullOrEmpty(anexo.Log))
                throw new DomainLayerException(anexo.Log);

            // A path was returned but may not exist on disk; in that case the caller gets null
            // rather than an exception.
            return File.Exists(caminho) ? File.ReadAllBytes(caminho) : null;
        }


        public PageMessage<AcompanhamentoNota> ConsultarAcompanhamentoNota(int idNotaFiscal, int pagina, int tamanhoPagina)
        {
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), ConsultarAcompanhamentoNotaClasse))
            {

                return context.List<AcompanhamentoNota>((o, c) =>
                {
                    o.nOIDNotaFiscal = idNotaFiscal;

                    return o.Consultar();
                }, tamanhoPagina, pagina);
            }
        }

        public IList<Dominio.Entidades.NotaFiscalAlerta> ConsultarNotaEnvioAlerta()
        {
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), ConsultarNotaEnvioAlertaClasse))
            {

                var page = context.List<GalraRo.Financeiro.Dominio.Entidades.NotaFiscalAlerta>((o, c) =>
                {
                    return o.Consultar();

                }, 1, 0);

                // A null page or a page without entities yields null, not an empty list, so
                // callers must check for null.
                var resultado = page != null && page.HasEntities ? page.Entities : null;

                return resultado;
            }
        }

        public ConfiguracaoEmail ConsultarConfiguracaoEmail()
        {
            var session = FenixSession.GetCurrent(true);
            // Members are read through dynamic binding, so a missing member or a value that can't
            // convert to the target property type fails only at run time when the object is built.
            dynamic configuracao = session.ObterInstancia(ConsultarConfiguracaoSmtp);

            var result = new ConfiguracaoEmail()
            {
                Servidor = configuracao.sServidor,
                Porta = configuracao.sPorta,
                Usuario = configuracao.sUsuario,
                Senha = configuracao.sSenha,
                Assunto = configuracao.sAssunto,
                EmailAdministrador = configuracao.sEmailAdministrador,
            };

            return result;
        }
    }
}
