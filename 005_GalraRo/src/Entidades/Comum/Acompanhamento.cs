/*
 * Follow-up note attached to an item, with a type, author, date, situation and next-contact date,
 * saved through its repository. SaveOrUpdate first checks the item, the note and the note length.
 * On the first save it also assigns a new Oid from ControlaOID, keyed by the class name, stamps
 * the current time and fills in the author from the logged-in user. It calls Flush right after the
 * base save.
 */
using GalraRo.Spring.Data;
using System;
using GalraRo.Repositorios.Comum;
using GalraRo.Security;
using GalraRo.Data;
using GalraRo.Core.Exceptions;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Comum
{
    /// <summary>
    /// Acompanhamento.
    /// </summary>
    public class Acompanhamento : DomainBaseRepository<Acompanhamento, IAcompanhamentoRepository>
    {
        #region Propriedades
        /// <summary>
        /// Oid do Acompanhamento.
        /// </summary>
        public virtual int Oid { get; protected set; }
        /// <summary>
        /// Data do Acompanhamento.
        /// </summary>
        public virtual DateTime? Data { get; set; }
        /// <summary>
        /// Observação do Acompanhamento.
        /// </summary>
        public virtual string Observacao { get; set; }
        /// <summary>
        /// Nmoe do Acompanhamento.
        /// </summary>
        public virtual string NomeTipo { get; set; }
        /// <summary>
        /// Nome do Usuário
        /// </summary>
        [JsonProperty("usuario")]
        public virtual string NomeUsuario { get; set; }
        /// <summary>
        /// Situação do Acompanhamento.
        /// </summary>
        public virtual int? Situacao { get; set; }
        /// <summary>
        /// Proximo Contato Do Acompanhamento.
        /// </summary>
        public virtual DateTime? ProximoContato { get; set; }
        /// <summary>
        /// Oid do Usuário.
        /// </summary>
        public virtual int OidUsuario { get; set; }
        /// <summary>
        /// Oid do Tipo do Acompanhamento.
        /// </summary>
        [JsonProperty("tipo")]
        public virtual int OidTipo { get; set; }
        /// <summary>
        /// Oid do Item do Acompanhamento.
        /// </summary>
        public virtual int OidItem { get; set; }

        #endregion propriedades

        #region Propriedades de Navegação
        /// <summary>
        /// Usuário do Acompanhamento.
        /// </summary>
        public virtual Item Usuario { get; set; }
        /// <summary>
        /// Tipo do Acompanhamento.
        /// </summary>
        public virtual Categoria TipoAcompanhamento { get; set; }

        #endregion propriedades de navegação

        #region Métodos

        public override void SaveOrUpdate()
        {
            // Rejects an OidItem of zero or below, or equal to 7, before any other check, so
            // nothing is saved without an item.
            if (OidItem <= 0 || OidItem == 7)
                throw new DomainLayerException($"Acompanhamento - Não foi informado o oid do item");

            // The note is required unless OidTipo equals one of the four types set by the
            // ORCAMENTO_OID_ACOMPANHAMENTO_* parameters. For example, the type from the FATURADO
            // parameter may be saved with a blank note, but any other type whose note is only
            // spaces is rejected.
            if (OidTipo != Parametro.Obter<int>("ORCAMENTO_OID_ACOMPANHAMENTO_APROVACAO_MOBILE") &&
                OidTipo != Parametro.Obter<int>("ORCAMENTO_OID_ACOMPANHAMENTO_ORCAMENTO_MOBILE") &&
                OidTipo != Parametro.Obter<int>("ORCAMENTO_OID_ACOMPANHAMENTO_PAGAMENTO") &&
                OidTipo != Parametro.Obter<int>("ORCAMENTO_OID_ACOMPANHAMENTO_FATURADO") &&
                (string.IsNullOrEmpty(Observacao) || string.IsNullOrWhiteSpace(Observacao)))
                throw new DomainLayerException("Acompanhamento - Não foi informado a observação");

            // A note of 255 or more characters is rejected; exactly 254 is accepted.
            if (Observacao != null && Observacao.Length > 254)
                throw new DomainLayerException("Acompanhamento - Tamanho máximo permitido da observação é 254 caracteres");

            // An Oid of zero or below marks a new record; the new Oid comes from ControlaOID using
            // the runtime type's name.
            if (Oid <= 0)
            {
                Oid = ControlaOID.Repository.ObterNovoOID(GetType().Name);
                Data = DateTime.Now;

                if (Data == null || Data == DateTime.MinValue)
                    Data = DateTime.Now;

                // The author falls back to the logged-in user's OidUsuario only when none was
                // given or it equals 7; an author set by the caller is kept.
                if (OidUsuario <= 0 || OidUsuario == 7)
                    OidUsuario = UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario");
            }

            // Any OidTipo below 7 is raised to 7; this runs after the note check, so that check
            // saw the original value.
            if (OidTipo < 7) OidTipo = 7;

            base.SaveOrUpdate();
            this.Flush();
        }

        #endregion
    }

}
