/*
 * Records one API request in an audit queue and checks it before saving. The TipoRequisicao setter
 * upper-cases its input and accepts it only when it is empty or approved by
 * HttpValidator.ValidarTipoRequisicao. ValidarParaSalvar checks the required fields in a fixed
 * order and keeps the first failure in a private message that ObterMensagemErro returns. Callers
 * therefore run ValidarParaSalvar first and read the message afterwards.
 */
using GalraRo.Infrastructure.CC.Core.Validators;
using GalraRo.Repositorios.Integracao;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Domain.Orcamento.Entities.Integracao
{
    public class FilaAuditoria : DomainBaseRepository<FilaAuditoria, IFilaAuditoriaRepository>
    {
        #region Propriedades

        public virtual int Id { get; set; }

        private string _tipoRequisicao;

        public virtual string TipoRequisicao
        {
            get => _tipoRequisicao;
            set
            {
                // The null-conditional call keeps null as null. A value such as "post" is checked
                // as "POST" and, if accepted, stored that way.
                string requisicao = value?.ToUpper();

                // Null or empty is let through here, so an unset type is reported only later, by
                // ValidarParaSalvar.
                if (ValidarTipoRequisicao(requisicao) || string.IsNullOrEmpty(requisicao))
                {
                    _tipoRequisicao = requisicao;
                }
                else
                {
                    throw new ArgumentException("Tipo de requisição inválida.");
                }
            }
        }

        public virtual string Rota { get; set; }

        public virtual int IdentificadorNumerico { get; set; }

        public virtual string IdentificadorAlfaNumerico { get; set; }

        public virtual string IpCliente { get; set; }

        public virtual string IpServidorApi { get; set; }

        public virtual DateTime DataRequisicao { get; set; }

        /// <summary>
        /// 1 -> Sucesso
        /// 2 -> Excessão
        /// 3 -> Erro HTTP
        /// </summary>
        public virtual int UltimoCodigoResposta { get; set; }

        public virtual int Status { get; set; }

        public virtual string Erro { get; set; }

        /// <summary>
        /// This stays null until ValidarParaSalvar first runs and resets it to empty.
        /// </summary>
        private string MensagemErro { get; set; }

        #endregion Propriedades

        #region Métodos de Negócio

        public virtual string ObterMensagemErro()
        {
            return MensagemErro;
        }

        public virtual bool ValidarParaSalvar()
        {
            MensagemErro = string.Empty;

            // Checks stop at the first failure, so a record missing both Rota and IpCliente
            // reports only the Rota message.
            if (!ValidarTipoRequisicao(TipoRequisicao))
            {
                MensagemErro = string.IsNullOrEmpty(TipoRequisicao) ? "Tipo de requisição é obrigatório." : "Tipo de requisição inválida.";
            }
            else if (string.IsNullOrEmpty(Rota))
            {
                MensagemErro = "Rota é obrigatório.";
            }
            else if (string.IsNullOrEmpty(IpCliente))
            {
                MensagemErro = "Código IP do Cliente é obrigatório.";
            }
            else if (string.IsNullOrEmpty(IpServidorApi))
            {
                MensagemErro = "Código IP do Servidor é obrigatório.";
            }
            else if (Status < 0)
            {
                MensagemErro = "Status inválido.";
            }
            else if (DataRequisicao == DateTime.MinValue)
            {
                MensagemErro = "Data da requisição é obrigatória.";
            }

            return String.IsNullOrEmpty(MensagemErro);
        }

        private bool ValidarTipoRequisicao(string value) => HttpValidator.ValidarTipoRequisicao(value);

        #endregion Métodos de Negócio
    }
}
