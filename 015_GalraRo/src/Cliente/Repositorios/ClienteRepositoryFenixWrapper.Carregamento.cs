/*
 * Builds or refreshes a Cliente entity from a dynamic client object. Every value is read through
 * one invocation context, either as a named method call or as a property read, and address fields
 * are read through the nested "oEndereco" member. State, city and segment are set only for codes
 * other than 0 and 7, and the address list is loaded last with the same context.
 */
using GalraRo.Data;
using GalraRo.Entidades.Cliente;
using Microsoft.CSharp.RuntimeBinder;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Cliente;

namespace GalraRo.Cliente.Repositorios
{
    public partial class ClienteRepositoryFenixWrapper : Spring.Data.NHibernate.RepositoryBase<Entidades.Cliente.Cliente>, IClienteRepository, IRepositoryBase<Entidades.Cliente.Cliente>
    {
        /// <summary>
        /// Returns the same instance it fills: the one passed in, or a new one built from
        /// clienteDynamic.
        /// </summary>
        public Entidades.Cliente.Cliente CarregarCliente(dynamic clienteDynamic, Entidades.Cliente.Cliente cliente = null)
        {
            // The context comes from the current user and is disposed when the using block ends,
            // so every read and the ObterEnderecos call run while it is open.
            using (var ivk = InvokeContext2.GetForCurrentUser())
            {
                // When a cliente is passed in, its existing values are overwritten field by field
                // instead of being replaced.
                cliente = cliente ?? new Entidades.Cliente.Cliente(clienteDynamic);
                cliente.Codigo = ivk.CallInstanceMethod(clienteDynamic, "ObterOid")._();
                cliente.Nome = ivk.CallInstanceMethod(clienteDynamic, "ObterNome")._();
                cliente.RazaoSocial = ivk.GetProperty(clienteDynamic, "cRazaoSocial")._();
                cliente.Email = ivk.GetProperty(clienteDynamic, "cEmailNfe")._();
                cliente.DataNascimento = ivk.GetProperty(clienteDynamic, "dDataNascimento")._();
                cliente.CpfCnpj = ivk.CallInstanceMethod(clienteDynamic, "ObterIdentificador")._();
                cliente.Bairro = ivk.GetProperty(clienteDynamic, "cBairro", "oEndereco")._();
                cliente.CodigoEndereco = ivk.CallInstanceMethod(clienteDynamic, "ObterOIDEndereco", null, "oEndereco")._();
                cliente.Endereco = ivk.GetProperty(clienteDynamic, "cRua", "oEndereco")._();
                // Endereco and Logradouro both read cRua, so both properties hold the same street
                // value.
                cliente.Logradouro = ivk.GetProperty(clienteDynamic, "cRua", "oEndereco")._();
                cliente.NumeroEndereco = ivk.GetProperty(clienteDynamic, "cNumero", "oEndereco")._();
                cliente.ComplementoEndereco = ivk.GetProperty(clienteDynamic, "cComplemento", "oEndereco")._();
                cliente.Referencia = ivk.GetProperty(clienteDynamic, "cReferencia", "oEndereco")._();

                cliente.Contribuinte = ivk.GetProperty(clienteDynamic, "lContribuinte")._();
                cliente.Representante = ivk.GetProperty(clienteDynamic, "lRepresentante")._();
                cliente.Cep = ivk.GetProperty(clienteDynamic, "cCep", "oEndereco")._();
                cliente.Telefone = ivk.GetProperty(clienteDynamic, "cTelefone")._();
                cliente.InscricaoEstadual = ivk.GetProperty(clienteDynamic, "cInscrEstadual")._();
                cliente.InscricaoSuframa = ivk.GetProperty(clienteDynamic, "cInscrSuframa")._();
                cliente.CodigoVendedorRelacionado = ivk.CallInstanceMethod(clienteDynamic, "ObterOIDVendedorRelacionado")._();
                cliente.VendedorRelacionado = ivk.GetProperty(clienteDynamic, "cVendedorRelacionado")._();
                cliente.Contato = ivk.GetProperty(clienteDynamic, "cNomeContato")._();
                cliente.Apelido = ivk.GetProperty(clienteDynamic, "cApelido")._();
                cliente.Celular = ivk.GetProperty(clienteDynamic, "cCelular")._();
                cliente.ClienteMais = ivk.GetProperty(clienteDynamic, "lClienteMais")._();
                // Because clienteDynamic is dynamic, the result is converted to int at runtime,
                // and a value that cannot convert throws there.
                int codigoEstado = ivk.CallInstanceMethod(clienteDynamic, "ObterOidProvincia", null, "oEndereco")._();
                // For code 0 or 7, SetEstado is skipped and cUF is never read, so the estado keeps
                // whatever the entity already held.
                if (codigoEstado != 0 && codigoEstado != 7)
                    cliente.SetEstado(codigoEstado, ivk.GetProperty(clienteDynamic, "cUF", "oEndereco")._());
                int codigoCidade = ivk.CallInstanceMethod(clienteDynamic, "ObterOIDCidade", null, "oEndereco")._();
                if (codigoCidade != 0 && codigoCidade != 7)
                    cliente.SetCidade(codigoCidade, ivk.GetProperty(clienteDynamic, "cCidade", "oEndereco")._());
                // The segment code is kept as a double, and it is filtered on the same 0 and 7
                // values as state and city.
                double codigoSegmento = ivk.CallInstanceMethod(clienteDynamic, "ObterOIDSegmento")._();
                if (codigoSegmento != 0 && codigoSegmento != 7)
                    cliente.SetSegmento(codigoSegmento);
                // Addresses are loaded only after all scalar fields are set, using the same open
                // context.
                ObterEnderecos(ivk, clienteDynamic, cliente);
                return cliente;
            }
        }
    }
}
