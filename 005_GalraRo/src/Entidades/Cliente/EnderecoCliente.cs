/*
 * Extends the common address type with a link back to its customer and a flag for addresses
 * imported through REST. It narrows the inherited edit permission: an address without a customer
 * is never editable. For a legal-entity customer, a commercial or delivery address is also locked
 * when ORCAMENTO_ALTERACAO_ENDERECO_CLIENTE equals S.
 */
using GalraRo.Comum;
using GalraRo.Repositorios.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Regras.Cliente;
using System.Collections.Generic;
using System.Linq;

namespace GalraRo.Entidades.Cliente
{
    public class EnderecoCliente : Entidades.Comum.Endereco
    {
        #region Propriedades
        public virtual bool EnderecoImportadoPeloRest { get; set; }
        #endregion

        #region Construtor
        public EnderecoCliente() { }
        public EnderecoCliente(Cliente cliente)
        {
            Cliente = cliente;
        }
        #endregion Construtor

        #region Propriedades de Navegação
        public virtual Cliente Cliente { get; set; }
        public override bool PermitirEditar
        {
            get
            {
                if (Cliente == null) return false;

                // Example: a Juridica customer, parameter S and classifications containing Entrega
                // give false; for a customer of any other type, the base rule decides.
                if (Cliente.TipoPessoa == TipoPessoa.Juridica && (Parametro.Igual("ORCAMENTO_ALTERACAO_ENDERECO_CLIENTE", "S")) && Classificacoes.Any(c => c == TipoClassificacaoEndereco.Comercial || c == TipoClassificacaoEndereco.Entrega))
                    return false;

                return base.PermitirEditar;
            }
        }
        public virtual IList<Classificacao> ClassificacoesNh { get; set; }
        #endregion
    }
}
