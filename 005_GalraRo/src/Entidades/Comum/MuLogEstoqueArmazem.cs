/*
 * Stock log row with product, reference and SKU identifiers, a decimal Quantidade with optional
 * Data, platform and warehouse codes, station, web-service user, and the quantities available and
 * reserved in the ERP.
 */
using System;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using Spring.Util;

namespace GalraRo.Entidades.Comum
{
    public class MuLogEstoqueArmazem : DomainBaseRepository<MuLogEstoqueArmazem, IMuLogEstoqueArmazemRepository>
	{
		#region Atributo

        public virtual int Id { get; set; }
        public virtual string CodigoProduto { get; set; }
        public virtual string CodigoReferencia { get; set; }
        public virtual string IdSku { get; set; }
        public virtual decimal Quantidade { get; set; }
        public virtual DateTime? Data { get; set; }
        public virtual int OidPlataforma { get; set; }
        public virtual string CodigoArmazem { get; set; }
        public virtual string Estacao { get; set; }
        public virtual string UsuarioWS { get; set; }
        /// <summary>
        /// Decimal like Quantidade, so fractional amounts are kept as they are.
        /// </summary>
        public virtual decimal QuantidadeDisponivelERP { get; set; }
        public virtual decimal QuantidadeReservadaERP { get; set; }
        #endregion
    }
}
