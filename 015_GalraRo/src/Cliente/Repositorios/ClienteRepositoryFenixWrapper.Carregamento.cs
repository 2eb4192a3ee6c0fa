using GalraRo.Data;
using GalraRo.Entidades.Cliente;
using Microsoft.CSharp.RuntimeBinder;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Cliente;

namespace GalraRo.Cliente.Repositorios
{
    public partial class ClienteRepositoryFenixWrapper : Spring.Data.NHibernate.RepositoryBase<Entidades.Cliente.Cliente>, IClienteRepository, IRepositoryBase<Entidades.Cliente.Cliente>
    {
        public Entidades.Cliente.Cliente CarregarCliente(dynamic clienteDynamic, Entidades.Cliente.Cliente cliente = null)
        {
            // All reads share one context created for the current user and released when the
            // method returns.
            using (var t2 = InvokeContext2.GetForCurrentUser())
            {
                // When an existing customer is passed, its fields are overwritten in place and the
                // same instance is returned. Otherwise a new one is built from the source object.
                cliente = cliente ?? new Entidades.Cliente.Cliente(clienteDynamic);
                cliente.Codigo = t2.CallInstanceMethod(clienteDynamic, "ObterOid")._();
                cliente.Nome = t2.CallInstanceMethod(clienteDynamic, "ObterNome")._();
                cliente.RazaoSocial = t2.GetProperty(clienteDynamic, "cRazaoSocial")._();
                cliente.Email = t2.GetProperty(clienteDynamic, "cEmailNfe")._();
                cliente.DataNascimento = t2.GetProperty(clienteDynamic, "dDataNascimento")._();
                cliente.CpfCnpj = t2.CallInstanceMethod(clienteDynamic, "ObterIdentificador")._();
                cliente.Bairro = t2.GetProperty(clienteDynamic, "cBairro", "oEndereco")._();
                cliente.CodigoEndereco = t2.CallInstanceMethod(clienteDynamic, "ObterOIDEndereco", null, "oEndereco")._();
                // Endereco and Logradouro both take the street value cRua.
                cliente.Endereco = t2.GetProperty(clienteDynamic, "cRua", "oEndereco")._();
                cliente.Logradouro = t2.GetProperty(clienteDynamic, "cRua", "oEndereco")._();
                cliente.NumeroEndereco = t2.GetProperty(clienteDynamic, "cNumero", "oEndereco")._();
                cliente.ComplementoEndereco = t2.GetProperty(clienteDynamic, "cComplemento", "oEndereco")._();
                cliente.Referencia = t2.GetProperty(clienteDynamic, "cReferencia", "oEndereco")._();

                cliente.Contribuinte = t2.GetProperty(clienteDynamic, "lContribuinte")._();
                cliente.Representante = t2.GetProperty(clienteDynamic, "lRepresentante")._();
                cliente.Cep = t2.GetProperty(clienteDynamic, "cCep", "oEndereco")._();
                cliente.Telefone = t2.GetProperty(clienteDynamic, "cTelefone")._();
                cliente.InscricaoEstadual = t2.GetProperty(clienteDynamic, "cInscrEstadual")._();
                cliente.InscricaoSuframa = t2.GetProperty(clienteDynamic, "cInscrSuframa")._();
                cliente.CodigoVendedorRelacionado = t2.CallInstanceMethod(clienteDynamic, "ObterOIDVendedorRelacionado")._();
                cliente.VendedorRelacionado = t2.GetProperty(clienteDynamic, "cVendedorRelacionado")._();
                cliente.Contato = t2.GetProperty(clienteDynamic, "cNomeContato")._();
                cliente.Apelido = t2.GetProperty(clienteDynamic, "cApelido")._();
                cliente.Celular = t2.GetProperty(clienteDynamic, "cCelular")._();
                cliente.ClienteMais = t2.GetProperty(clienteDynamic, "lClienteMais")._();
                int codigoEstado = t2.CallInstanceMethod(clienteDynamic, "ObterOidProvincia", null, "oEndereco")._();
                // Province codes 0 and 7 are skipped, so the state stays as it was: unset on a new
                // customer, or left unchanged when an existing one is passed in.
                if (codigoEstado != 0 && codigoEstado != 7)
                    cliente.SetEstado(codigoEstado, t2.GetProperty(clienteDynamic, "cUF", "oEndereco")._());
                int codigoCidade = t2.CallInstanceMethod(clienteDynamic, "ObterOIDCidade", null, "oEndereco")._();
                // Uses the same 0 and 7 exclusion as the state, and the city is set independently
                // of it, so a customer can end up with a city but no state or the reverse.
                if (codigoCidade != 0 && codigoCidade != 7)
                    cliente.SetCidade(codigoCidade, t2.GetProperty(clienteDynamic, "cCidade", "oEndereco")._());
                // The segment code is read as a double and compared against 0 and 7. An excluded
                // value leaves the segment as it was.
                double x = t2.CallInstanceMethod(clienteDynamic, "ObterOIDSegmento")._();
                if (x != 0 && x != 7)
                    cliente.SetSegmento(x);
                // Addresses load last, inside the same context, after the main fields have been
                // set.
                ObterEnderecos(t2, clienteDynamic, cliente);
                return cliente;
            }
        }
    }
}
