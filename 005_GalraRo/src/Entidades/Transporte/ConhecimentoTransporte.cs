using GalraRo.Entidades.Empresa;
using GalraRo.Repositorios.Transporte;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Entidades.Transporte
{
    /// <summary>
    /// Entidade ConhecimentoTransporte.
    /// </summary>
    public class ConhecimentoTransporte : DomainBaseNoRules<ConhecimentoTransporte, ITransporteRepository>
    {

        #region Properties

        /// <summary>
        /// Código.
        /// </summary>
        public virtual int Codigo { get; set; }

        /// <summary>
        /// FilialOrcamento.
        /// </summary>
        public virtual FilialOrcamento Filial { get; set; }

        /// <summary>
        /// DataCadastro.
        /// </summary>
        public virtual DateTime DataCadastro { get; set; }

        /// <summary>
        /// Transportadora.
        /// </summary>
        public virtual Transportadora Transportadora { get; set; }

        /// <summary>
        /// Observaçao.
        /// </summary>
        public virtual string Observacao { get; set; }

        /// <summary>
        /// ItemConhecimentoTransporte.
        /// </summary>
        public virtual ItemConhecimentoTransporte ItemConhecimentoTransporte { get; set; }

        #endregion
    }
}
