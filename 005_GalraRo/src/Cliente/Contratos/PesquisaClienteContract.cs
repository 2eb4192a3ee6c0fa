/*
 * Client search filters on the standard search contract, with data annotations limiting each text
 * field's length.
 */
namespace GalraRo.Cliente.Contratos
{
    using Comum.Contratos;
    using System.ComponentModel.DataAnnotations;

    public class PesquisaClienteContract : PesquisaPadraoContract
    {
        #region Properties

        /// <summary>
        /// StringLength caps input at 100 characters here, at 20 for Cidade and InscricaoEstadual,
        /// 14 for CpfCnpj and 2 for Uf.
        /// </summary>
        [StringLength(100)]
        public string Apelido { get; set; }

        [StringLength(20)]
        public string Cidade { get; set; }

        /// <summary>
        /// Retorna ou seta o Codigo do Pessoa
        /// </summary>
        [MaxLength(30)]
        public string Codigo { get; set; }

        [Display(Name = "CNPF / CPF")]
        [StringLength(14)]
        public string CpfCnpj { get; set; }

        [StringLength(20)]
        public string InscricaoEstadual { get; set; }

        [StringLength(100)]
        public string Nome { get; set; }

        [Display(Name = "Estado")]
        [StringLength(2)]
        public string Uf { get; set; }

        /// <summary>
        /// The only filter without a length rule; nullable, so leaving it unset applies no
        /// restriction from this field.
        /// </summary>
        public int? OIdVendedorRelacionado { get; set; }

        #endregion Properties
    }
}
