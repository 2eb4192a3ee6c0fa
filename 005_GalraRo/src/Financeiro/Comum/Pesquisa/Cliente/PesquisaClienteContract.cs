/*
 * Customer search filter whose DataAnnotations limit lengths: code up to 30, name and nickname
 * 100, tax id 14, state registration and city 20, state 2.
 */
using GalraRo.Comum.Contratos;
using System.ComponentModel.DataAnnotations;

namespace GalraRo.Financeiro.Comum.Pesquisa.Cliente
{
    public class PesquisaClienteContract : PesquisaPadraoContract
    {
        [MaxLength(30)]
        public string Codigo { get; set; }

        [StringLength(100)]
        public string Nome { get; set; }

        [StringLength(100)]
        public string Apelido { get; set; }

        /// <summary>
        /// Fourteen characters fits a digits-only CNPJ, but a punctuated one (18 characters) fails
        /// this length check.
        /// </summary>
        [StringLength(14)]
        [Display(Name = "CNPF / CPF")]
        public string CpfCnpj { get; set; }

        [StringLength(20)]
        public string InscricaoEstadual { get; set; }

        [StringLength(20)]
        public string Cidade { get; set; }

        [Display(Name = "Estado")]
        [StringLength(2)]
        public string Uf { get; set; }
    }
}
