/*
 * Describes a quote whose branch is to be changed. It holds the client, the current branch's
 * description, code and Oid, the seller name, number, creation date and value. It also holds the
 * code of the new branch and a password for authorizing the change.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;
using System;
using System.Runtime.Serialization;

namespace GalraRo.Venda.Contratos.Orcamento.Cancelamento
{
    [DataContract]
    public class OrcamentoTrocarFilialContract : ContractBase
    {
        #region Properties

        [DataMember]
        [Map("Cliente.Codigo")]
        public int CodigoCliente { get; set; }

        [DataMember]
        public string DescricaoSituacao { get; set; }

        [DataMember]
        [Map("Filial.Descricao")]
        public string Filial { get; set; }

        /// <summary>
        /// Filial, CodigoFilialPedido and OidFilialPedido all read from the same Filial object,
        /// taking its description, code and Oid respectively.
        /// </summary>
        [DataMember]
        [Map("Filial.Codigo")]
        public string CodigoFilialPedido { get; set; }

        [DataMember]
        [Map("Filial.Oid")]
        public int OidFilialPedido { get; set; }

        [DataMember]
        public string NomeCliente { get; set; }

        [DataMember]
        [Map("Vendedor.Nome")]
        public string NomeVendedor { get; set; }

        [DataMember]
        public int Numero { get; set; }

        [DataMember]
        public virtual DateTime DataCriacao { get; set; }

        [DataMember]
        public virtual double Valor { get; set; }

        [DataMember]
        public string CodigoNovaFilial { get; set; }

        [DataMember]
        public string SenhaAutorizarTrocaFilial { get; set; }

        #endregion
    }
}
