/*
 * Looks up Cliente records by CPF/CNPJ whether the stored value is masked or unmasked. Both
 * methods strip punctuation from the input and rebuild the masked form for 11-digit (CPF) or
 * 14-digit (CNPJ) values. They then query the inherited NHibernate Session for either form. One
 * reports whether any match exists; the other returns the code of the single match.
 */
using GalraRo.Cliente.Contratos;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Validators;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Fiscal.NotaFiscal;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Financeiro.Contratos;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Cliente;
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;

namespace GalraRo.Cliente.Repositorios
{
    public partial class ClienteRepository : RepositoryBase<Entidades.Cliente.Cliente>, IClienteRepository
    {
        public bool CpfCnpjCadastrado(string cpfCnpj)
        {
            Entidades.Cliente.Cliente clienteAlias = null;

            // Removing every mask character lets input typed with or without punctuation compare
            // equally, e.g. "111.222.333-44" becomes the 11 digits "11122233344".
            var cpfCnpjSemMascara = cpfCnpj
                .Replace(".", string.Empty)
                .Replace("-", string.Empty)
                .Replace("_", string.Empty)
                .Replace("/", string.Empty);

            string cpfCnpjComMascara;

            // The digit count picks the mask: 11 digits are formatted as a CPF, 14 as a CNPJ.
            if (cpfCnpjSemMascara.Length == 11)
            {
                cpfCnpjComMascara = CPFValidator.FormatarCpf(cpfCnpjSemMascara);
            }
            else if (cpfCnpjSemMascara.Length == 14)
            {
                cpfCnpjComMascara = CNPJValidator.FormatarCnpj(cpfCnpjSemMascara);
            }
            else
            {
                // Any other length keeps the raw input as the "masked" value, so the query
                // compares the original text and its stripped digits.
                cpfCnpjComMascara = cpfCnpj;
            }

            // Matching either form finds clients saved under either convention; one or more rows
            // gives true.
            var result = Session
                .QueryOver(() => clienteAlias)
                .Where(() => clienteAlias.CpfCnpj == cpfCnpjComMascara || clienteAlias.CpfCnpj == cpfCnpjSemMascara)
                .RowCount();

            return result > 0;
        }

        public int ObterCodigoClientePorCpfCnpj(string cpfCnpj)
        {
            Entidades.Cliente.Cliente clienteAlias = null;

            var cpfCnpjSemMascara = cpfCnpj
                .Replace(".", string.Empty)
                .Replace("-", string.Empty)
                .Replace("_", string.Empty)
                .Replace("/", string.Empty);

            string cpfCnpjComMascara;

            if (cpfCnpjSemMascara.Length == 11)
            {
                cpfCnpjComMascara = CPFValidator.FormatarCpf(cpfCnpjSemMascara);
            }
            else if (cpfCnpjSemMascara.Length == 14)
            {
                cpfCnpjComMascara = CNPJValidator.FormatarCnpj(cpfCnpjSemMascara);
            }
            else
            {
                cpfCnpjComMascara = cpfCnpj;
            }

            var result = Session
                .QueryOver(() => clienteAlias)
                .Where(() => clienteAlias.CpfCnpj == cpfCnpjComMascara || clienteAlias.CpfCnpj == cpfCnpjSemMascara)
                .List();

            // Exactly one match is required: none raises a not-found error and duplicates raise a
            // domain error, so the caller never gets an ambiguous code.
            if (result.Count == 0)
                throw new RegisterNotFoundException("Nenhum cliente foi encontrado com o Cpf/Cnpj informado");
            if (result.Count > 1)
                throw new DomainLayerException(
                    "Mais de um cliente encontrado com o mesmo Cpf/Cnpj. Não será possível prosseguir com o cadastro.");

            return result.First().Codigo;
        }
    }
}
