/*
 * Client registration data sent across the service boundary: identity, contact, address, tax
 * fields, nested city, state and segment, and lists of addresses, credit-file items and extra
 * data. Several flat properties carry Map paths into the nested Cidade, Estado and Segmento
 * objects, so the same value can appear both flat and nested. Members marked SwaggerExclude hold
 * form rules such as the *Obrigatorio flags, status flags and related-salesperson data. The
 * constructor makes three of the lists non-null from the start.
 */
namespace GalraRo.Cliente.Contratos
{
    using Comum.Contratos;
    using Core;
    using Core.Reflection;
    using Core.Serialization;
    using System;
    using System.Collections.Generic;

    public class ClienteContract : ContractBase
    {
        #region Constructors

        /// <summary>
        /// Creates ItensFichaCrediario, Enderecos and DadosAdicionais as empty lists so callers can
        /// add items to a new instance straight away; Classificacoes is not created here and starts
        /// null.
        /// </summary>
        public ClienteContract()
        {
            ItensFichaCrediario = new List<FichaCrediarioContract>();
            Enderecos = new List<EnderecoContract>();
            DadosAdicionais = new List<DadoAdicionalContract>();
        }

        #endregion Constructors

        #region Properties

        public string Apelido { get; set; }
        public string Bairro { get; set; }
        public string Celular { get; set; }

        [SwaggerExclude]
        public bool CelularObrigatorio { get; set; }

        public string Cep { get; set; }
        public CidadeContract Cidade { get; set; }
        public int Codigo { get; set; }

        /// <summary>
        /// CodigoCidade, CodigoEstado, CodigoSegmento, NomeCidade and SiglaUf each carry a Map path
        /// into Cidade, Estado or Segmento, tying the flat copy to the nested object's member.
        /// </summary>
        [Map("Cidade.Codigo")]
        public int CodigoCidade { get; set; }

        public int CodigoEndereco { get; set; }

        [Map("Estado.Codigo")]
        public int CodigoEstado { get; set; }

        [Map("Segmento.Codigo")]
        public int CodigoSegmento { get; set; }

        [SwaggerExclude]
        public int CodigoTipoPessoa { get; set; }

        /// <summary>
        /// The related salesperson is held in three shapes: this double code, the string
        /// CodVendRelacionado and NomeVendedorRelacionado, with VendedorRelacionado as a further
        /// string; nothing in this type keeps them consistent.
        /// </summary>
        [SwaggerExclude]
        public double CodigoVendedorRelacionado { get; set; }

        [SwaggerExclude]
        public string CodVendRelacionado { get; set; }

        [SwaggerExclude]
        public string NomeVendedorRelacionado { get; set; }

        /// <summary>
        /// The three Possui flags are virtual, unlike most members here, so a subclass may compute
        /// them instead of storing them.
        /// </summary>
        [SwaggerExclude]
        public virtual bool PossuiAtendimentoNaoLido { get; set; }

        [SwaggerExclude]
        public virtual bool PossuiAcompanhamento { get; set; }

        [SwaggerExclude]
        public virtual bool PossuiCreditos { get; set; }

        public string ComplementoEndereco { get; set; }
        public string Contato { get; set; }
        /// <summary>
        /// Nullable, so an unknown taxpayer status is distinct from false.
        /// </summary>
        public bool? Contribuinte { get; set; }
        public string CpfCnpj { get; set; }
        public DateTime? DataNascimento { get; set; }
        public string Email { get; set; }

        [SwaggerExclude]
        public bool EmailObrigatorio { get; set; }

        public string Endereco { get; set; }
        public IList<EnderecoContract> Enderecos { get; set; }
        public EstadoContract Estado { get; set; }
        public string InscricaoEstadual { get; set; }
        public string InscricaoSuframa { get; set; }

        [SwaggerExclude]
        public IList<FichaCrediarioContract> ItensFichaCrediario { get; set; }

        public string Nome { get; set; }

        [Map("Cidade.Nome")]
        public string NomeCidade { get; set; }

        public string NumeroEndereco { get; set; }

        [SwaggerExclude]
        public bool PermitirEditarEndereco { get; set; }

        public string RazaoSocial { get; set; }
        public string Referencia { get; set; }
        public bool Representante { get; set; }
        public SegmentoContract Segmento { get; set; }

        [SwaggerExclude]
        public bool SegmentoObrigatorio { get; set; }

        [Map("Estado.Sigla")]
        public string SiglaUf { get; set; }

        public string Telefone { get; set; }

        [SwaggerExclude]
        public bool TelefoneObrigatorio { get; set; }

        public string TipoPessoa { get; set; }

        [SwaggerExclude]
        public string VendedorRelacionado { get; set; }

        [SwaggerExclude]
        public bool VendedorRelacionadoObrigatorio { get; set; }

        public IList<int> Classificacoes { get; set; }

        [SwaggerExclude]
        public int CodigoClassificacao { get; set; }

        [SwaggerExclude]
        public string NomeProfissao { get; set; }

        [SwaggerExclude]
        public string TipoNumeroRegistroProfissional{ get; set; }

        [SwaggerExclude]
        public string NumeroNitPisPasep { get; set; }

        [SwaggerExclude]
        public IList<DadoAdicionalContract> DadosAdicionais { get; set; }

        [SwaggerExclude]
        public bool? ClienteMais { get; set; }

        [SwaggerExclude]
        public string NomeDadoAdicionalClienteMais { get; set; }

        #endregion Properties
    }
}
