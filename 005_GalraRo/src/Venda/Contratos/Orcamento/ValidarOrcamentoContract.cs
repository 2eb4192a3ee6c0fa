namespace GalraRo.Venda.Contratos.Orcamento
{
    using System;
    using System.Collections.Generic;

    using GalraRo.Core;
    using GalraRo.Comum;
    using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.CapacidadeCarga;

    /// <summary>
    /// Result of validating a quote and input for clearing its pending issues. Issues arrive
    /// grouped by type in Inconsistencias, while PossuiErros, PossuiPendencias and PossuiPerguntas
    /// summarise whether errors, pending items or question-type issues exist. When
    /// ObrigatorioInformarMotivoLiberacaoPendencias is set, the caller must send
    /// MotivoLiberacaoPendencia along with the release password. SequencialAlteracao carries the
    /// change sequence number of the quote being validated. DataPrevista and
    /// NovaDataPrevisaoEntrega are strings, while the other delivery dates are nullable DateTime
    /// values. CalendarioCapacidadeCarga chooses whether load availability is shown by calendar or
    /// by load, and DataEncaixeCapacidadeCarga holds the slots for that view.
    /// </summary>
    public class ValidarOrcamentoContract : ContractBase
    {
        /// <summary>
        /// Filial
        /// </summary>
        public string FilialCapacidadeCarga { get; set; }

        /// <summary>
        /// Roteiro Entrega Id
        /// </summary>
        public string Roteiro { get; set; }

        /// <summary>
        /// Data Prevista
        /// </summary>
        public string DataPrevista { get; set; }

        /// <summary>
        /// Data com base no Calendario (Fortes)  -  Retorna caso coluna SIT_CALENDARIO_FONIX da TBT_ROTEIRO_FIL estiver marcada, 
        /// exibir essa data devido a ja trabalhar com o calendario da integracao.
        /// </summary>
        public DateTime? DataPrevisaoEntregaCalendario { get; set; }

        /// <summary>
        /// Data definida   -  Utilizado para sobreescrever a data gerada pela soma do incremento dias do roteiro com a Data do dia
        /// </summary>
        public DateTime? DataMarcadaEntrega { get; set; }

        /// <summary>
        /// Data Prevista da Entrega
        /// </summary>
        public DateTime? DataPrevisaoEntrega { get; set; }

        /// <summary>
        /// Data definida   -  Utilizado para sobreescrever a data gerada pela soma do incremento dias do roteiro com a Data do dia
        /// </summary>
        public string NovaDataPrevisaoEntrega { get; set; }

        /// <summary>
        /// Identificador do orçamento.
        /// </summary>
        public string IdentificadorOrcamento { get; set; }

        /// <summary>
        /// Lista de Inconsistências.
        /// </summary>
        public IList<TipoInconsistenciaContract> Inconsistencias { get; set; }

        /// <summary>
        /// Motivo da liberação da pendência.
        /// </summary>
        public string MotivoLiberacaoPendencia { get; set; }

        /// <summary>
        /// Informa que o usuário que está no orçamento é obrigado a inserir o motivo da liberação de pendencia.
        /// </summary>
        public bool ObrigatorioInformarMotivoLiberacaoPendencias { get; set; }

        /// <summary>
        /// Erros no orçamento.
        /// </summary>
        public bool PossuiErros { get; set; }

        /// <summary>
        /// Pendencias no orçamento.
        /// </summary>
        public bool PossuiPendencias { get; set; }

        /// <summary>
        /// Valida se existe algpum tipo de inconsistencia do tipo Pergunta.
        /// </summary>
        public bool PossuiPerguntas { get; set; }

        /// <summary>
        /// Senha de liberação da pendência.
        /// </summary>
        public string SenhaLiberacaoPendencia { get; set; }

        /// <summary>
        /// Informa o sequencial de alteração.
        /// </summary>
        public double SequencialAlteracao { get; set; }

        /// <summary>
        /// Situação do orçamento.
        /// </summary>
        public SituacaoVenda? Situacao { get; set; }

        /// <summary>
        /// Lista de situações.
        /// </summary>
        public IList<SituacaoOrcamentoContract> Situacoes { get; set; }

        /// <summary>
        /// Carrega se a regra deve exibir Disponibilidade Carga via Calendário ou Carga
        /// </summary>
        public bool CalendarioCapacidadeCarga { get; set; }

        /// <summary>
        /// Contrato para exibição da capacidade de carga.
        /// </summary>
        public IList<DataEncaixeCapacidadeCarga> DataEncaixeCapacidadeCarga { get; set; }
    }
}
