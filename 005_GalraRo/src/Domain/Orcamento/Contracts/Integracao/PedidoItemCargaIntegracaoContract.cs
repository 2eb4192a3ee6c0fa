/*
 * Order data attached to a load item: branch, number, operation type, creation date, value,
 * operation and warehouse codes and names, client id, tax IDs, names, phone, registrations,
 * contact, route code and two addresses.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;
using System;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public partial class PedidoItemCargaIntegracaoContract
    {
        public int OidFilial { get; set; }
        public int Numero { get; set; }
        public string TipoOperacao { get; set; }
        public DateTime DataCriacao { get; set; }
        public double Valor { get; set; }
        public string CodigoTpo { get; set; }
        public string NomeTpo { get; set; }
        public string DepositoOrigem { get; set; }
        public string NomeDepositoOrigem { get; set; }
        public string DepositoDestino { get; set; }
        public string NomeDepositoDestino { get; set; }
        public int OidCliente { get; set; }
        /// <summary>
        /// CpfCnpj is plain text, and this type applies no format to it.
        /// </summary>
        public string CpfCnpj { get; set; }
        public string Nome { get; set; }
        public string RazaoSocial { get; set; }
        public string Telefone { get; set; }
        public string InscricaoEstadual { get; set; }
        public string InscricaoSuframa { get; set; }
        public string Contato { get; set; }
        public string CodigoRoteiro { get; set; }
        /// <summary>
        /// The delivery and commercial addresses both use EnderecoClientePedidoIntegracaoContract.
        /// </summary>
        public EnderecoClientePedidoIntegracaoContract EnderecoEntrega { get; set; }
        public EnderecoClientePedidoIntegracaoContract EnderecoComercial { get; set; }
    }
}
