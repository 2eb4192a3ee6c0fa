/*
 * Looks up clients by CPF/CNPJ, whether the document is typed with or without mask characters.
 * Both methods strip dots, hyphens, underscores and slashes, rebuild a masked form when 11 or 14
 * characters remain, and query Cliente through the inherited NHibernate Session for either form.
 * One reports whether any row exists; the other requires exactly one match and returns its Codigo.
 */
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Comum;
using NHibernate.Criterion;
using NHibernate.SqlCommand;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using GalraRo.Core.Exceptions;
using System;
using NHibernate.Transform;
using GalraRo.Core.Validators;
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Cliente;
using NHibernate;

namespace GalraRo.Cliente.Repositorios {
    public partial class ClienteRepositoryFenixWrapper : RepositoryBase<Entidades.Cliente.Cliente>, GalraRo.Repositorios.Cliente.IClienteRepository {

        /// <summary>
        /// Returns true when at least one client stores the document in either form; a null
        /// argument fails at the first Replace call.
        /// </summary>
        public bool CpfCnpjCadastrado(string cpfCnpj) {

            // Limpa mascara para procurar o cpfcnpj tanto com mascara como sem mascara
            string cpfCnpjSemMascara = cpfCnpj.Replace(".", string.Empty)
                                              .Replace("-", string.Empty)
                                              .Replace("_", string.Empty)
                                              .Replace("/", string.Empty);
            string cpfCnpjComMascara;

            // For example "123.456.789-09" strips to 11 characters and is reformatted by
            // CPFValidator.FormatarCpf, while 14 characters go to CNPJValidator.FormatarCnpj.
            if (cpfCnpjSemMascara.Length == 11) {
                cpfCnpjComMascara = CPFValidator.FormatarCpf(cpfCnpjSemMascara);
            }
            else if (cpfCnpjSemMascara.Length == 14) {
                cpfCnpjComMascara = CNPJValidator.FormatarCnpj(cpfCnpjSemMascara);
            }
            else {
                // Any other length keeps the input unchanged, so the query still tries it
                // alongside the stripped text.
                cpfCnpjComMascara = cpfCnpj;
            }

            // The null alias only names the entity inside the QueryOver lambdas and is never
            // dereferenced.
            Entidades.Cliente.Cliente clienteAlias = null;
            var result = Session.QueryOver(() => clienteAlias)
                                .Where(() => clienteAlias.CpfCnpj == cpfCnpjComMascara ||
                                             clienteAlias.CpfCnpj == cpfCnpjSemMascara);
            // RowCount runs a count query instead of loading the matching entities.
            int count = result.RowCount();
            return count > 0;
        }

        public int ObterCodigoClientePorCpfCnpj(string cpfCnpj) {
            // Limpa mascara para procurar o cpfcnpj tanto com mascara como sem mascara
            string cpfCnpjSemMascara = cpfCnpj.Replace(".", string.Empty)
                                              .Replace("-", string.Empty)
                                              .Replace("_", string.Empty)
                                              .Replace("/", string.Empty);
            string cpfCnpjComMascara;

            if (cpfCnpjSemMascara.Length == 11) {
                cpfCnpjComMascara = CPFValidator.FormatarCpf(cpfCnpjSemMascara);
            }
            else if (cpfCnpjSemMascara.Length == 14) {
                cpfCnpjComMascara = CNPJValidator.FormatarCnpj(cpfCnpjSemMascara);
            }
            else {
                cpfCnpjComMascara = cpfCnpj;
            }

            Entidades.Cliente.Cliente clienteAlias = null;
            var result = Session.QueryOver(() => clienteAlias)
                                .Where(() => clienteAlias.CpfCnpj == cpfCnpjComMascara ||
                                             clienteAlias.CpfCnpj == cpfCnpjSemMascara);
            // The full match list is loaded so duplicates can be detected: zero matches raise
            // RegisterNotFoundException, more than one raise DomainLayerException, leaving First
            // to read the single client.
            var clientes = result.List();
            if (clientes.Count == 0)
                throw new RegisterNotFoundException("Nenhum cliente foi encontrado com o Cpf/Cnpj informado");
            if (clientes.Count > 1)
                throw new DomainLayerException("Mais de um cliente encontrado com o mesmo Cpf/Cnpj. Não será possível prosseguir com o cadastro.");

            return clientes.First().Codigo;
        }
    }
}
