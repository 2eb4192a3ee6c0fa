using GalraRo.Repositorios.Transporte;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Transporte
{
    /// <summary>
    /// Transport load grouped by list number, with its carrier, truck plate and driver.
    /// ImprimiuCarga is stored as an int flag, not a bool.
    /// </summary>
    public class CargaTransporte : DomainBaseNoRules<CargaTransporte, ICargaTransporteRepository>
    {

        #region Propriedades

        /// <summary>
        /// Numero da Lista.
        /// </summary>
        public virtual int NumeroLista { get; set; }

        /// <summary>
        /// Código da transportadora.
        /// </summary>
        public virtual string CodigoTransportadora { get; set; }

        /// <summary>
        /// Placa do caminhão.
        /// </summary>
        public virtual string Placa { get; set; }

        /// <summary>
        /// Nome do Motorista.
        /// </summary>
        public virtual string NomeMotorista { get; set; }

        /// <summary>
        /// Se a carga foi impressa.
        /// </summary>
        public virtual int ImprimiuCarga { get; set; }

        /// <summary>
        /// Transportadora.
        /// </summary>
        public virtual Transportadora Transportadora { get; set; }
        #endregion

    }

}
