/*
 * Loads a client's addresses from an external object reached through an InvokeContext, replacing
 * any addresses the client already held. It walks the address list with first/next calls and
 * copies each address's fields, state and city into a new EnderecoCliente. For each address it
 * then walks that address's classification list the same way before attaching the address to the
 * client.
 */
using Microsoft.CSharp.RuntimeBinder;
using GalraRo.Integracao.Fenix;
using GalraRo.Comum;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Cliente;
using GalraRo.Repositorios.Comum;
using Spring.Transaction.Interceptor;
using GalraRo.Spring.Data.NHibernate;

#pragma warning disable S125,S1135,S1481,S1066,S2068,S2178,S2589

namespace GalraRo.Cliente.Repositorios
{
    using GalraRo.Data.NHibernate;
    using GalraRo.Entidades.Cliente;
    using GalraRo.Repositorios.Cliente;
    using NHibernate;
    using NHibernate.Criterion;

    /// <summary>
    /// Repositório para a entidade Cliente.
    /// </summary>
    public partial class ClienteRepository : GalraRo.Spring.Data.NHibernate.RepositoryBase<GalraRo.Entidades.Cliente.Cliente>, GalraRo.Repositorios.Cliente.IClienteRepository
    {
        /// <summary>
        /// Addresses are cleared first so a repeated load does not append duplicates; if the source
        /// has no addresses, the client ends up with none.
        /// </summary>
        private void ObterEnderecos(InvokeContext context, Cliente cliente)
        {
            // Busca os endereços do cliente
            cliente.LimparEnderecos();

            // Positions on the first address; a false result means the list is empty, so the
            // do-while below runs only when at least one address exists.
            if (context.Call(x => x.Primeiro(), x => x.oEndereco, true, false, null, true))
            {

                // Held as dynamic so the while test below converts the call result to a boolean at
                // run time.
                dynamic dto;
                do
                {
                    var endereco = new EnderecoCliente(cliente)
                    {
                        Codigo = context.Read(i => i.oEndereco.ObterOIDEndereco()),
                        Cep = context.Read(i => i.oEndereco.cCep),
                        Logradouro = context.Read(i => i.oEndereco.cRua),
                        Numero = context.Read(i => i.oEndereco.cNumero),
                        Complemento = context.Read(i => i.oEndereco.cComplemento),
                        Bairro = context.Read(i => i.oEndereco.cBairro),
                        Estado = new Estado
                        {
                            Codigo = context.Read(i => i.oEndereco.ObterOidProvincia()),
                            Sigla = context.Read(i => i.oEndereco.cUF)
                        },
                        Cidade = new Cidade
                        {
                            Codigo = context.Read(i => i.oEndereco.ObterOIDCidade()),
                            Nome = context.Read(i => i.oEndereco.cCidade)
                        },
                        Referencia = context.Read(i => i.oEndereco.cReferencia),
                    };

                    // The classification walk restarts from its first entry for each address,
                    // because the outer loop has moved on to a new address.
                    dto = context.Call(x => x.Primeiro(), x => x.oEndereco.oClassificacao, true, false, null, true);
                    while (dto)
                    {
                        var classificacao = context.Read(i => i.ObterNaPosicaoCorrente(), i => i.oEndereco.oClassificacao);
                        // The numeric nrCategoria is cast to TipoClassificacaoEndereco; in C# a
                        // number with no matching enum member still casts without error.
                        endereco.AdicionarClassificacao((TipoClassificacaoEndereco)context.Read(i => i.nrCategoria, i => classificacao));
                        dto = context.Call(x => x.Proximo(), x => x.oEndereco.oClassificacao, true, false, null, true);
                    }

                    // The address is added only after its classifications are complete; the outer
                    // Proximo then advances until it returns false.
                    cliente.AdicionarEndereco(endereco);
                } while (context.Call(x => x.Proximo(), x => x.oEndereco, true, false, null, true));
            }
        }
    }
}
