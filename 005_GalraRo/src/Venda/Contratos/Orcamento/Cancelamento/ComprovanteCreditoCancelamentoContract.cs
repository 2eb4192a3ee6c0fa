/*
 * Builds a credit receipt for cancelled items. Order number, branch, client name, address and
 * phone are mapped from paths under Pedido, and the seller name comes from Vendedor.Nome.
 * TotalCancelado sums the cancelled details in ItensCancelados.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;
using GalraRo.Comum.Contratos;
using GalraRo.Empresa.Contratos;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalraRo.Venda.Contratos.Orcamento.Cancelamento
{
    public class ComprovanteCreditoCancelamentoContract : ContractBase
    {
        [DataMember]
        [Map("Pedido.Numero")]
        public int NumeroPedido { get; set; }

        [DataMember]
        [Map("Pedido.Filial")]
        public FilialContract Filial { get; set; }

        [DataMember]
        [Map("Vendedor.Nome")]
        public string NomeVendedor { get; set; }

        [DataMember]
        [Map("Pedido.Cliente.Nome")]
        public string NomeCliente { get; set; }

        [DataMember]
        public IList<ComprovanteCreditoCancelamentoDetalheContract> ItensCancelados { get; set; }

        [DataMember, Map("Pedido.Cliente.EnderecoComercial")]
        public EnderecoPessoaContract EnderecoComercial { get; set; }

        [DataMember]
        [Map("Pedido.Cliente.Telefone")]
        public string TelefoneCliente { get; set; }

        /// <summary>
        /// TotalCancelado has only a getter and is recomputed on each read by adding the
        /// TotalComDescontos of every entry in ItensCancelados. A null or empty list gives 0. For
        /// example, items of 30.5 and 19.5 give 50.
        /// </summary>
        [DataMember]
        public double TotalCancelado
        {
            get
            {
                double totalCancelado = 0;

                if (ItensCancelados != null)
                {
                    foreach (var item in ItensCancelados)
                    {
                        totalCancelado += item.TotalComDescontos;
                    }
                }

                return totalCancelado;
            }
        }
    }
}
