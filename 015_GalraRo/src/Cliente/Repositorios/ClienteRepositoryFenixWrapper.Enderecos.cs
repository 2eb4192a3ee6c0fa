/*
 * Copies a client's addresses out of a Fenix object into the Cliente entity, reading every value
 * through InvokeContext2 calls on paths under oEndereco. The Fenix side is walked like a cursor:
 * Primeiro moves to the first item and Proximo to the next, and each returns whether an item is
 * there. The reads for each address depend on the cursor's current position. The classifications
 * of each address are walked the same way on the nested oEndereco.oClassificacao cursor.
 */
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Repositorios.Cliente;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Comum;
using GalraRo.Integracao.Fenix;

namespace GalraRo.Cliente.Repositorios
{
    /// <summary>
    ///     Classe para implementações customizadas na interface <see cref="IClienteRepository"/>.
    /// </summary>
    public partial class ClienteRepositoryFenixWrapper : RepositoryBase<Entidades.Cliente.Cliente>, IClienteRepository
    {
        // Preenche os endereços do cliente que foram recuperados do fenix
        private void ObterEnderecos(InvokeContext2 ivk, dynamic clienteDynamic, Entidades.Cliente.Cliente cliente)
		{
			// Clearing first makes a repeated call replace the entity's addresses instead of
			// appending to them.
			cliente.LimparEnderecos();

			// Primeiro returns false when the client has no addresses, and the entity then keeps
			// the list emptied above.
			bool bExiste = ivk.CallInstanceMethod(clienteDynamic, "Primeiro", null, "oEndereco")._();
			if (!bExiste)
				return;

			while (bExiste)
			{
				dynamic oEnderecoFenix;

				EnderecoCliente oEndereco = new EnderecoCliente(cliente);
				
				// Every read in this block refers to the address at the cursor's current position,
				// so it must run before Proximo moves the cursor.
				oEndereco.Codigo = ivk.CallInstanceMethod(clienteDynamic, "ObterOIDEndereco", null, "oEndereco")._();
				oEndereco.Cep = ivk.GetProperty(clienteDynamic, "cCep", "oEndereco")._();
				oEndereco.Logradouro = ivk.GetProperty(clienteDynamic, "cRua", "oEndereco")._();
				oEndereco.Numero = ivk.GetProperty(clienteDynamic, "cNumero", "oEndereco")._();
				oEndereco.Complemento = ivk.GetProperty(clienteDynamic, "cComplemento", "oEndereco")._();
				oEndereco.Bairro = ivk.GetProperty(clienteDynamic, "cBairro", "oEndereco")._();
				
				Entidades.Comum.Estado estado = new Entidades.Comum.Estado();
				estado.Codigo = ivk.CallInstanceMethod(clienteDynamic, "ObterOidProvincia", null, "oEndereco")._();
				estado.Sigla = ivk.GetProperty(clienteDynamic, "cUF", "oEndereco")._();
				oEndereco.Estado = estado;
				
				Cidade cidade = new Cidade();
				cidade.Codigo = ivk.CallInstanceMethod(clienteDynamic, "ObterOIDCidade", null, "oEndereco")._();
				cidade.Nome = ivk.GetProperty(clienteDynamic, "cCidade", "oEndereco")._();
				oEndereco.Cidade = cidade;
				
				oEndereco.Referencia = ivk.GetProperty(clienteDynamic, "cReferencia", "oEndereco")._();
				
				oEnderecoFenix = ivk.CallInstanceMethod(clienteDynamic, "Primeiro", null, "oEndereco.oClassificacao")._();
				// oEnderecoFenix is dynamic, so this loop condition is resolved at run time; it
				// holds the result of Primeiro first, then each result of Proximo, and the
				// loop runs until that value converts to false.
				while (oEnderecoFenix)
				{
					dynamic classificacao = ivk.CallInstanceMethod(clienteDynamic, "ObterNaPosicaoCorrente", null, "oEndereco.oClassificacao")._();
					// The category number is cast directly to TipoClassificacaoEndereco, and the
					// cast does not check that the value is a defined member.
					oEndereco.AdicionarClassificacao((TipoClassificacaoEndereco)ivk.GetProperty(clienteDynamic, "nrCategoria", "classificacao")._());
					
					oEnderecoFenix = ivk.CallInstanceMethod(clienteDynamic, "Proximo", null, "oEndereco.oClassificacao")._();
				}

				cliente.AdicionarEndereco(oEndereco);
				// The cursor moves on only after the address is added, and a false result ends the
				// outer loop.
				bExiste = ivk.CallInstanceMethod(clienteDynamic, "Proximo", null, "oEndereco")._();
			}
		}
	 }
}
