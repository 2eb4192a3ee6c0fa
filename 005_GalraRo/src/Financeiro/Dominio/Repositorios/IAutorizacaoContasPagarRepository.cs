using System;
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Fornecedor;
using GalraRo.Financeiro.Dominio.Entidades;
using GalraRo.Financeiro.Dominio.Entidades.AutorizacaoContasPagar;

namespace GalraRo.Financeiro.Dominio.Repositorios
{
    [ObjectMap("AutorizacaoContasPagarRepository")]
    [FenixWrapperDependent]
    public interface IAutorizacaoContasPagarRepository
    {
        /// <summary>
        /// Consulta as notas não autorizadas dos fornecedores.
        /// </summary>
        PageMessage<NotaFiscal> ConsultarNotaNaoAutorizada(DateTime? dataInicial, DateTime? dataFinal, int codigoFornecedor, int pagina, int tamanhoPagina);

        /// <summary>
        /// Lista os fornecedores do fixo de fornecedor.
        /// </summary>
        PageMessage<Entidades.Fornecedor> ConsultarFornecedoresNota();

        /// <summary>
        /// Lista a duplicata da nota
        /// </summary>
        PageMessage<Duplicata> ConsultarDuplicataNota(int idNotaFiscal, int pagina, int tamanhoPagina);

        /// <summary>
        /// Obtém a imagem da nota
        /// </summary>
        byte[] ConsultarImagemNota(int idNotaFiscal);

        /// <summary>
        /// Lista os acompanhamentos da nota
        /// </summary>
        PageMessage<AcompanhamentoNota> ConsultarAcompanhamentoNota(int idNotaFiscal, int pagina, int tamanhoPagina);

        /// <summary>
        /// Lista as notas para envio de alerta.
        /// </summary>
        IList<NotaFiscalAlerta> ConsultarNotaEnvioAlerta();

        /// <summary>
        /// Obtém a configuração de e-mail.
        /// </summary>
        ConfiguracaoEmail ConsultarConfiguracaoEmail();
    }
}
