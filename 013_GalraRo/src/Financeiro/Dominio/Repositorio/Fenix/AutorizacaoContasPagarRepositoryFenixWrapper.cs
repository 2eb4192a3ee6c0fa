/*
 * Reads accounts-payable authorization data for the current user through remote session instances.
 * This covers unauthorized notes and their suppliers, a note's duplicates, its follow-up records,
 * its PDF image, notes due for an e-mail alert, and the SMTP settings. Each method opens its own
 * InvokeContext2 in a using block and creates a session instance of a named remote class. It sets
 * filter properties on that instance through the returned key, then calls a method or reads
 * properties on it. No state is kept between calls; an instance key is only used inside the
 * context that created it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Fornecedor;
using GalraRo.Financeiro.Dominio.Entidades;
using GalraRo.Financeiro.Dominio.Entidades.AutorizacaoContasPagar;
using GalraRo.Financeiro.Dominio.Repositorios;
using GalraRo.Integracao.Fenix;

namespace GalraRo.Financeiro.Dominio.Repositorio.Fenix
{
    /// <summary>
    /// Implements the repository interface with no local storage: every result comes back from the
    /// remote instance or, for the image, from a file the remote call names.
    /// </summary>
    public class AutorizacaoContasPagarRepositoryFenixWrapper : RepositoryBase, IAutorizacaoContasPagarRepository
    {
	    /// <summary>
	    /// Remote class names given to CreateSessionInstance; ConsultarNotaClasse backs both the
	    /// unauthorized-note query and the supplier list.
	    /// </summary>
	    private const string ConsultarNotaClasse = "ctrclassconsultarnotanaoautorizada";
        private const string ConsultarDuplicataNotaClasse = "ctrclassconsultaduplicatadanota";
        private const string ConsultarImagemNotaClasse = "ctrclassconsultaimagemdanota";
        private const string ConsultarAcompanhamentoNotaClasse = "ctrclassconsultaacompanhamentodanota";
        private const string ConsultarConfiguracaoSmtp = "ConfiguracaoSMTP";
        private const string ConsultarNotaEnvioAlertaClasse = "ctrclassconsultanotaparaenviaralertaemail";

        public PageMessage<NotaFiscal> ConsultarNotaNaoAutorizada(DateTime? dataInicial, DateTime? dataFinal, int codigoFornecedor, int pagina, int tamanhoPagina)
        {
	        using (var context = InvokeContext2.GetForCurrentUser())
	        {
	            Guid instanceKey = context.CreateSessionInstance(ConsultarNotaClasse)._();

				// Filters are only set when supplied: a supplier code of zero or less, or a null
				// date, leaves that property unset on the instance.
				if (codigoFornecedor > 0)
                    context.SetProperty(instanceKey, "nOIDFornecedor", codigoFornecedor);
                if (dataInicial != null)
                    context.SetProperty(instanceKey, "dChegadaInicial", dataInicial.Value);
                if (dataFinal != null)
                    context.SetProperty(instanceKey, "dChegadaFinal", dataFinal.Value);

                // The paging arguments go in size-then-page order, the reverse of this method's
                // parameters; for example, pagina 2 and tamanhoPagina 20 are passed as 20, 2.
                var pageMessage = context.CallInstanceMethodGetPageMessage<NotaFiscal>(instanceKey, "Consultar", null, null, tamanhoPagina, pagina)._();

                return pageMessage;
	        }
        }

        public PageMessage<Entidades.Fornecedor> ConsultarFornecedoresNota()
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                Guid instanceKey = context.CreateSessionInstance(ConsultarNotaClasse)._();
                // No filter properties are set, and the fixed values 1 and 0 are passed in the
                // page-size and page positions.
                var pageMessage = context.CallInstanceMethodGetPageMessage<Entidades.Fornecedor>(instanceKey, "ObterFornecedoresDasNotasNaoAutorizadas", null, null, 1, 0)._();
                return pageMessage;
            }
        }

        public PageMessage<Dominio.Entidades.Duplicata> ConsultarDuplicataNota(int idNotaFiscal, int pagina, int tamanhoPagina)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                Guid instanceKey = context.CreateSessionInstance(ConsultarDuplicataNotaClasse)._();
                context.SetProperty(instanceKey, "nOIDNotaFiscal", idNotaFiscal);

                var pageMessage = context.CallInstanceMethodGetPageMessage<Dominio.Entidades.Duplicata>(instanceKey, "Consultar", null, null, tamanhoPagina, pagina)._();

                return pageMessage;
            }
        }

        public byte[] ConsultarImagemNota(int idNotaFiscal)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                // The files folder must exist before the remote Anexo call, which receives it as
                // the target folder and returns the file name that is read below.
                if (!Directory.Exists(FenixConfig.CaminhoArquivos))
                    Directory.CreateDirectory(FenixConfig.CaminhoArquivos);

                Guid instanceKey = context.CreateSessionInstance("Anexo")._();
                string nomeArquivo = context.CallInstanceMethod<string>(instanceKey, "ObterPeloItem", new object[] { idNotaFiscal, "pdf", FenixConfig.CaminhoArquivos })._();

                // An empty file name fails before the log properties are checked, so a missing
                // image is reported with this fixed message.
                if (string.IsNullOrEmpty(nomeArquivo))
                    throw new DomainLayerException("Não foi encontrada uma imagem para essa nota.");

                byte[] result = null;

                // LogUsuario is checked before Log; the first non-empty one becomes the exception
                // message, and each is read a second time to build it.
                if (!string.IsNullOrEmpty(context.GetProperty<string>(instanceKey, "LogUsuario")._()))
                    throw new DomainLayerException(context.GetProperty<string>(instanceKey, "LogUsuario")._());

                if (!string.IsNullOrEmpty(context.GetProperty<string>(instanceKey, "Log")._()))
                    throw new DomainLayerException(context.GetProperty<string>(instanceKey, "Log")._());

                // If the returned file is absent, null is returned instead of an error.
                if (File.Exists(nomeArquivo))
                    result = File.ReadAllBytes(nomeArquivo);

                return result;

            }
        }
        public PageMessage<AcompanhamentoNota> ConsultarAcompanhamentoNota(int idNotaFiscal, int pagina, int tamanhoPagina)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                Guid instanceKey = context.CreateSessionInstance(ConsultarAcompanhamentoNotaClasse)._();
                context.SetProperty(instanceKey, "nOIDNotaFiscal", idNotaFiscal);

                var pageMessage = context.CallInstanceMethodGetPageMessage<AcompanhamentoNota>(instanceKey, "Consultar", null, null, tamanhoPagina, pagina)._();

                return pageMessage;
            }
        }

        public IList<NotaFiscalAlerta> ConsultarNotaEnvioAlerta()
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                Guid instanceKey = context.CreateSessionInstance(ConsultarNotaEnvioAlertaClasse)._();
                var pageMessage = context.CallInstanceMethodGetPageMessage<NotaFiscalAlerta>(instanceKey, "Consultar", null, null, 1, 0)._();
                // A missing page or one with no entities yields null rather than an empty list, so
                // callers must check for null.
                return pageMessage == null || !pageMessage.HasEntities ? null : pageMessage.Entities;
            }
        }

        public ConfiguracaoEmail ConsultarConfiguracaoEmail()
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                Guid instanceKey = context.CreateSessionInstance(ConsultarConfiguracaoSmtp)._();

                // Each setting is a separate remote property read, and the port stays a string as
                // delivered.
                ConfiguracaoEmail email = new ConfiguracaoEmail()
                {
                    Servidor = context.GetProperty<string>(instanceKey, "sServidor")._(),
                    Porta = context.GetProperty<string>(instanceKey, "sPorta")._(),
                    Usuario = context.GetProperty<string>(instanceKey, "sUsuario")._(),
                    Senha = context.GetProperty<string>(instanceKey, "sSenha")._(),
                    Assunto = context.GetProperty<string>(instanceKey, "sAssunto")._(),
                    EmailAdministrador = context.GetProperty<string>(instanceKey, "sEmailAdministrador")._()
                };

                return email;
            }
        }
    }
}
