/*
 * API service entry for an application, with a request type, route, monetization type and
 * Franquia. TipoRequisicao is normalised and checked when assigned. ValidarParaSalvar checks all
 * fields before saving and keeps the first failure in a private message that ObterMensagemErro
 * reads back. Both the setter and ValidarParaSalvar rely on HttpValidator through the private
 * ValidarTipoRequisicao.
 */
using GalraRo.Integracao.Repositorios;
using GalraRo.Infrastructure.CC.Core.Validators;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Domain.Orcamento.Entities.Integracao
{
    public class ServicoApi : DomainBaseRepository<ServicoApi, IServicoApiRepository>
    {
        #region Atributos

        private string _tipoRequisicao;
        #endregion

        #region Propriedades

        public virtual int Id { get; set; }
        public virtual int OidAplicativo { get; set; }
        /// <summary>
        /// The setter upper-cases the value and stores it when it is null, empty or accepted by the
        /// validator. Otherwise it throws ArgumentException and keeps the previous value, so
        /// lower-case input is stored upper-cased and an empty string stays empty.
        /// </summary>
        public virtual string TipoRequisicao
        {
            get => _tipoRequisicao;
            set
            {
                var result = value?.ToUpper();
                if (ValidarTipoRequisicao(result) || string.IsNullOrEmpty(result))
                    _tipoRequisicao = result;
                else
                    throw new ArgumentException("Tipo de requisição inválida.");
            }
        }
        public virtual string Rota { get; set; }
        public virtual int TipoMonetizacao { get; set; }
        public virtual int Franquia { get; set; }

        private string MensagemErro { get; set; }
        #endregion

        #region Métodos Síncronos
        /// <summary>
        /// Returns the message from the last ValidarParaSalvar call: empty after a pass, and null
        /// if validation never ran.
        /// </summary>
        public virtual string ObterMensagemErro() => MensagemErro;

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, so only one message is kept.
        /// The method returns true only when no message was set.
        /// </summary>
        public virtual bool ValidarParaSalvar()
        {
            MensagemErro = string.Empty;

            // OidAplicativo must exceed 7, so 7 fails and 8 passes.
            if (!(OidAplicativo > 7))
            {
                MensagemErro = "Código do aplicativo é obrigatório e precisa ser maior que sete.";
            }
            else if (!ValidarTipoRequisicao(TipoRequisicao))
            {
                // The setter lets null and empty through, so a missing request type is caught here
                // instead.
                if (string.IsNullOrEmpty(TipoRequisicao))
                    MensagemErro = "Tipo de requisição é obrigatório.";
                else
                    MensagemErro = "Tipo de requisição inválida.";                
            }else if (string.IsNullOrEmpty(Rota))
            {
                MensagemErro = "Rota é obrigatório.";
            }else if (!(TipoMonetizacao > 0))
            {
                // TipoMonetizacao must be at least 1.
                MensagemErro = "Tipo de monetização é obrigatório e deve ser maior que zero.";
            }else if (Franquia < 0)
            {
                // Zero is an accepted Franquia; only negative values fail.
                MensagemErro = "Franquia inválida.";
            }

            return string.IsNullOrEmpty(MensagemErro);
        }


        #endregion

        #region Métodos Assíncronos
        
        #endregion

        #region Métodos Privados

        private bool ValidarTipoRequisicao(string value)
            => HttpValidator.ValidarTipoRequisicao(value);
        #endregion
    }
}
