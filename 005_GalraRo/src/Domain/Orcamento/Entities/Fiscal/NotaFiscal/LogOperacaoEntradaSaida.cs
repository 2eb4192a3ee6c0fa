/*
 * Persistent log of an entry or exit operation on a note, holding the note number, note type,
 * stock effect, filial codes, situation, timestamp and user. SaveOrUpdate is the write step
 * defined here. It first throws DomainLayerException for each required field that is missing. It
 * then fills in a missing timestamp and user, and finally saves and flushes at once.
 */
using GalraRo.Core.Exceptions;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal;
using GalraRo.Fiscal;
using GalraRo.Security;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Domain.Orcamento.Entities.Fiscal.NotaFiscal
{
    public class LogOperacaoEntradaSaida : DomainBaseRepository<LogOperacaoEntradaSaida, ILogOperacaoEntradaSaidaRepository>
    {
        #region Propriedades

        public virtual int NumeroOperacao { get; set; }
        public virtual DateTime DataHora { get; set; }
        public virtual EstoqueNotaLogOperacaoEntradaSaida EstoqueNota { get; set; }
        public virtual string CodigoFilialAdicional { get; set; }
        public virtual string CodigoFilialAtualizada { get; set; }
        public virtual string CodigoFilialNF { get; set; }
        public virtual int NumeroOrdemNota { get; set; }
        public virtual SituacaoConferenciaNotaFiscal SituacaoNota { get; set; }
        public virtual TipoNotaFiscalLogOperacaoEntradaSaida TipoNF { get; set; }
        public virtual int OidUsuario { get; set; }
        #endregion

        #region Métodos Síncronos
        public override void SaveOrUpdate()
        {
            // Checks run in order, and the first one that fails throws, so later fields are not
            // examined. A NumeroOrdemNota of zero, a negative value or 7 is rejected.
            if (NumeroOrdemNota <= 0 || NumeroOrdemNota == 7)
                throw new DomainLayerException("LogOperacaoEntradaSaida.SaveOrUpdate - Campo \"NumeroOrdemNota\" não informado");

            // Enum.IsDefined rejects values with no named member, such as an int cast outside the
            // enum. The field's default value passes only if the enum names it.
            if (!Enum.IsDefined(typeof(TipoNotaFiscalLogOperacaoEntradaSaida), TipoNF))
                throw new DomainLayerException("LogOperacaoEntradaSaida.SaveOrUpdate - Campo \"TipoNF\" não informado");

            if (!Enum.IsDefined(typeof(EstoqueNotaLogOperacaoEntradaSaida), EstoqueNota))
                throw new DomainLayerException("LogOperacaoEntradaSaida.SaveOrUpdate - Campo \"EstoqueNota\" não informado");

            if (String.IsNullOrWhiteSpace(CodigoFilialNF))
                throw new DomainLayerException("LogOperacaoEntradaSaida.SaveOrUpdate - Campo \"CodigoFilialNF\" não informado");

            // Defaults are applied only after every check passes, so a throw leaves the object
            // unchanged. DateTime.MinValue is the unset default of this non-nullable field.
            if (DataHora == DateTime.MinValue)
                DataHora = DateTime.Now;

            // A user id of zero, a negative value or 7 is replaced by the OidUsuario entry of the
            // logged-in user's credential.
            if (OidUsuario <= 0 || OidUsuario == 7)
                OidUsuario = UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario");

            base.SaveOrUpdate();
            base.Flush();
        }
        #endregion

        #region Métodos Assíncronos
        #endregion

        #region Métodos Privados
        #endregion
    }
}
