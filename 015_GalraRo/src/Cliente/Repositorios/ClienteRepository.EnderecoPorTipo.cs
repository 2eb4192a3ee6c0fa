/*
 * Reads one address of a requested classification through an invoke context and maps it into an
 * Endereco entity, or returns null when none is found. The method first positions the context's
 * address object on the requested type, then reads each field from that same positioned record, so
 * positioning must happen before any field read.
 */
using System.Data.SqlClient;
using GalraRo.Entidades;
using GalraRo.Data;
using GalraRo.Comum;
using GalraRo.Infrastructure.Data.NH;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Cliente;
using GalraRo.Repositorios.Compra;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.SqlCommand;
using NHibernate.Dialect;
using GalraRo.Integracao.Fenix;
using GalraRo.Infrastructure.Data.Integracao.Fenix;
using Newtonsoft.Json;
using FluentNHibernate;

using GalraRo.Entidades.Comum;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Entidades.Cliente;


namespace GalraRo.Cliente.Repositorios
{
    public partial class ClienteRepository : RepositoryBase<Entidades.Cliente.Cliente>, IClienteRepository
    {
        #region Funcoes Privadas

        /// <summary>
        /// Returns null for a classification with no matching address; otherwise returns a new
        /// Endereco filled from the positioned address record.
        /// </summary>
        private Entidades.Comum.Endereco ObterEndereco(InvokeContext context, TipoClassificacaoEndereco tipo)
        {
            // Stays false for any tipo value outside the six cases below, so such a value also
            // yields null.
            bool achou = false;
            switch (tipo)
            {
                case TipoClassificacaoEndereco.Entrega:
                    // Each case differs only in which enum value is passed to PosicionarNoTipo;
                    // its boolean result reports whether a matching address was found.
                    achou = context.Read(i => i.oEndereco.PosicionarNoTipo(i.oEndereco.oEnum.Enum_Entrega()));
                    break;
                case TipoClassificacaoEndereco.Faturamento:
                    achou = context.Read(i => i.oEndereco.PosicionarNoTipo(i.oEndereco.oEnum.Enum_Faturamento()));
                    break;
                case TipoClassificacaoEndereco.Comercial:
                    achou = context.Read(i => i.oEndereco.PosicionarNoTipo(i.oEndereco.oEnum.Enum_Comercial()));
                    break;
                case TipoClassificacaoEndereco.Cobranca:
                    achou = context.Read(i => i.oEndereco.PosicionarNoTipo(i.oEndereco.oEnum.Enum_Cobranca()));
                    break;
                case TipoClassificacaoEndereco.Residencial:
                    achou = context.Read(i => i.oEndereco.PosicionarNoTipo(i.oEndereco.oEnum.Enum_Residencial()));
                    break;
                case TipoClassificacaoEndereco.Correspondencia:
                    achou = context.Read(i => i.oEndereco.PosicionarNoTipo(i.oEndereco.oEnum.Enum_Correspondencia()));
                    break;
            }

            // Without this early return, the reads below would map whatever address record was
            // current, not one of the requested type.
            if (!achou)
                return null;

            // Estado and Cidade are filled only with their code plus abbreviation or name, not
            // full entities.
            return new Entidades.Comum.Endereco()
            {
                Codigo = context.Read(i => i.oEndereco.ObterOIDEndereco()),
                Cep = context.Read(i => i.oEndereco.cCep),
                Logradouro = context.Read(i => i.oEndereco.cRua),
                Numero = context.Read(i => i.oEndereco.cNumero),
                Complemento = context.Read(i => i.oEndereco.cComplemento),
                Bairro = context.Read(i => i.oEndereco.cBairro),
                Estado = new Entidades.Comum.Estado
                {
                    Codigo = context.Read(i => i.oEndereco.ObterOidProvincia()),
                    Sigla = context.Read(i => i.oEndereco.cUF)
                },
                Cidade = new Entidades.Comum.Cidade()
                {
                    Codigo = context.Read(i => i.oEndereco.ObterOIDCidade()),
                    Nome = context.Read(i => i.oEndereco.cCidade)
                },
                Referencia = context.Read(i => i.oEndereco.cReferencia)
            };
        }

        #endregion
    }
}
