/*
 * Fills a client entity from a dynamic source object, with every read going through one
 * InvokeContext opened on the current Fenix session. Each property is copied through context.Read
 * using a selector over the dynamic value. State, city and segment are set through their own
 * setters, and only when their identifiers pass a check. ObterEnderecos then runs with the same
 * context and client before the context is disposed and the client is returned.
 */
using GalraRo.Entidades.Cliente;
using GalraRo.Repositorios.Cliente;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Integracao.Fenix;

namespace GalraRo.Cliente.Repositorios
{
    public partial class ClienteRepository : RepositoryBase<GalraRo.Entidades.Cliente.Cliente>, IClienteRepository

    {

        /// <summary>
        /// When an existing client is passed, it is updated in place and returned; otherwise a new
        /// one is built from clienteDynamic, so one method serves both reuse and creation.
        /// </summary>
        public Entidades.Cliente.Cliente CarregarCliente(dynamic clienteDynamic, Entidades.Cliente.Cliente cliente = null)
        {
            // The context wraps the dynamic source for all reads below and is disposed when the
            // block ends, so every read, including ObterEnderecos, must happen inside it.
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), clienteDynamic))
            {
                cliente = cliente ?? new Entidades.Cliente.Cliente(clienteDynamic);

                cliente.Codigo = context.Read(i => i.ObterOid(), i => clienteDynamic);
                cliente.Nome = context.Read(i => i.ObterNome(), i => clienteDynamic);
                cliente.RazaoSocial = context.Read(i => i.cRazaoSocial, i => clienteDynamic);
                cliente.Email = context.Read(i => i.cEmailNfe, i => clienteDynamic);
                cliente.DataNascimento = context.Read(i => i.dDataNascimento, i => clienteDynamic);
                cliente.CpfCnpj = context.Read(i => i.ObterIdentificador(), i => clienteDynamic);
                cliente.Bairro = context.Read(i => i.oEndereco.cBairro, i => clienteDynamic);
                // Unlike the neighbouring reads, this one passes only the selector, with no second
                // lambda returning clienteDynamic.
                cliente.CodigoEndereco = context.Read(i => i.oEndereco.ObterOIDEndereco());
                cliente.Endereco = context.Read(i => i.oEndereco.cRua, i => clienteDynamic);
                // Endereco and Logradouro both receive the same street value.
                cliente.Logradouro = context.Read(i => i.oEndereco.cRua, i => clienteDynamic);
                cliente.NumeroEndereco = context.Read(i => i.oEndereco.cNumero, i => clienteDynamic);
                cliente.ComplementoEndereco = context.Read(i => i.oEndereco.cComplemento, i => clienteDynamic);
                cliente.Referencia = context.Read(i => i.oEndereco.cReferencia, i => clienteDynamic);
                cliente.Contribuinte = context.Read(i => i.lContribuinte, i => clienteDynamic);
                cliente.Representante = context.Read(i => i.lRepresentante, i => clienteDynamic);
                cliente.Cep = context.Read(i => i.oEndereco.cCep, i => clienteDynamic);
                cliente.Telefone = context.Read(i => i.cTelefone, i => clienteDynamic);
                cliente.InscricaoEstadual = context.Read(i => i.cInscrEstadual, i => clienteDynamic);
                cliente.InscricaoSuframa = context.Read(i => i.cInscrSuframa, i => clienteDynamic);
                cliente.CodigoVendedorRelacionado = context.Read(i => i.ObterOIDVendedorRelacionado(), i => clienteDynamic);
                cliente.VendedorRelacionado = context.Read(i => i.cVendedorRelacionado, i => clienteDynamic);
                cliente.Contato = context.Read(i => i.cNomeContato, i => clienteDynamic);
                cliente.Apelido = context.Read(i => i.cApelido, i => clienteDynamic);
                cliente.Celular = context.Read(i => i.cCelular, i => clienteDynamic);
                cliente.ClienteMais = context.Read(i => i.lClienteMais, i => clienteDynamic);


                int estado = context.Read(i => i.oEndereco.ObterOidProvincia(), i => clienteDynamic);

                // An identifier of 0 or 7 skips SetEstado, so a state already present on a reused
                // client stays unchanged.
                if (estado != 0 && estado != 7)
                    cliente.SetEstado(estado, context.Read(i => i.oEndereco.cUF, i => clienteDynamic));

                int cidade = context.Read(i => i.oEndereco.ObterOIDCidade(), i => clienteDynamic);

                // The same 0 and 7 exclusion applies to the city before SetCidade.
                if (cidade != 0 && cidade != 7)
                    cliente.SetCidade(cidade, context.Read(i => i.oEndereco.cCidade, i => clienteDynamic));

                // The segment identifier is held as a double, and the 0 and 7 exclusion still
                // applies before SetSegmento.
                double codigoSegmento = context.Read(i => i.ObterOIDSegmento(), i => clienteDynamic);
                if (codigoSegmento != 0 && codigoSegmento != 7) cliente.SetSegmento(codigoSegmento);


                // Runs after all scalar fields are set, while the context is still open.
                ObterEnderecos(context, cliente);


                return cliente;

            }
        }

    }
}
