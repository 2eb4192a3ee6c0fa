/*
 * Reads address reference data through the Fenix integration: lists of neighbourhoods and address
 * classifications, and an address looked up by postal code. Each list method passes its Fenix call
 * to ApplicationCache.Cachear. Inside that call it opens an InvokeContext on the current
 * FenixSession, using a name held in a constant, and copies the returned page's entities into a
 * list. The postal-code lookup instead drives a dynamic "CEP" instance: it sets the value first,
 * then reads each field into new Endereco, Cidade and Estado objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Integracao.Fenix;
using GalraRo.Web.Cache;

namespace GalraRo.Dominio.Repositorios
{
    public class EnderecoRepository : RepositoryBase, IEnderecoRepository
    {

        #region ListarBairrosPreCadastrados

        private const string EnderecoClasse = "Endereco";

        #region Public Class Members

        public IList<Bairro> ListarBairrosPreCadastrados(string bairro = null)
        {
            // The bairro filter is handed to Cachear and is also used inside the loader.
            return ApplicationCache.Cachear(bairro, () =>
            {
                using (var context = new InvokeContext(FenixSession.GetCurrent(), EnderecoClasse))
                {
                    var page = context.List<Bairro>((o, c) =>
                    {

                        return o.ObterListaBairros(bairro);

                    });

                    // A null page yields null, and so do null Entities through the ?. operator;
                    // otherwise the entities are copied into a new list.
                    return page == null ? null : page.Entities?.ToList();
                }

            });
        }

        #endregion

        #endregion

        #region ListarClassificacoes

        private const string EnderecoClienteClasse = "EnderecoCliente";

        #region Public Class Members

        public IList<ClassificacaoEndereco> ListarClassificacoes()
        {
            return ApplicationCache.Cachear(() =>
            {
                using (var context = new InvokeContext(FenixSession.GetCurrent(), EnderecoClienteClasse))
                {
                    var page = context.List<ClassificacaoEndereco>((o, c) =>
                    {

                        return o.ObterListaClassificacao();

                    });

                    return page == null ? null : page.Entities?.ToList();
                }

            });
        }

        #endregion

        #endregion

        #region ObterEnderecoPorCep

        #region Public Class Members

        public Endereco ObterEnderecoPorCep(String cep)
        {

            // Blank or whitespace-only input returns null before any Fenix call is made.
            if (String.IsNullOrWhiteSpace(cep)) return null;

            // The lookup only runs when this parameter equals "S"; in any other case the method
            // returns null.
            if (!Parametro.Igual("OBTER_ENDERECO_AUTOMATICAMENTE_PELO_CEP", "S", false)) return null;

            // Dots and hyphens are removed, so "01.310-100" becomes "01310100", and this stripped
            // form is what Endereco.Cep keeps.
            cep = cep.Replace(".", String.Empty).Replace("-", String.Empty);

            dynamic fenix = FenixSession.GetCurrent().ObterInstancia("CEP");

            var end = fenix.DefinirValor(cep);

            // The dynamic result counts as "not found" when it is null or boolean false; any other
            // value lets the fields be read.
            if (end == null || end is bool && !(bool)end)
                return null;

            var endereco = new Endereco();

            endereco.Cep = cep;

            // Trim removes the stray space left when either the street type or the street name is
            // empty.
            endereco.Logradouro = String.Format("{0} {1}", fenix.ObterTipoLogradouro(), fenix.ObterLogradouro()).Trim();

            endereco.Cidade = new Cidade();
            endereco.Cidade.Codigo = fenix.ObterOIDCidade();
            endereco.Cidade.Nome = fenix.ObterCidade();

            endereco.Bairro = fenix.ObterBairro();

            endereco.Estado = new Estado();
            endereco.Estado.Codigo = fenix.ObterOIDUF();
            endereco.Estado.Sigla = fenix.ObterUF();

            return endereco;
        }

        #endregion

        #endregion

    }
}
