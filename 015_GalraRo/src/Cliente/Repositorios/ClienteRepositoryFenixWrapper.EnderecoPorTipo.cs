/*
 * Builds an Endereco entity for one address classification of a client held as a dynamic object
 * behind the Fenix invoke context. The client's address object is first positioned on the
 * requested type through PosicionarNoTipo. If that succeeds, each field is read from the client
 * along the "oEndereco" path, and the nested Estado and Cidade are filled from the same source.
 */
using System;
using GalraRo.Entidades.Cliente;
using GalraRo.Repositorios.Cliente;
using GalraRo.Repositorios.Comum;
using GalraRo.Comum;
using GalraRo.Integracao.Fenix;
using GalraRo.Entidades.Comum;

namespace GalraRo.Cliente.Repositorios
{
    public partial class ClienteRepositoryFenixWrapper : GalraRo.Spring.Data.NHibernate.RepositoryBase<Entidades.Cliente.Cliente>, IClienteRepository
    {
        private Endereco ObterEndereco(GalraRo.Integracao.Fenix.InvokeContext2 ivk, dynamic clienteDynamic, TipoClassificacaoEndereco tipo)
        {
            bool bPosicionou = false;

            // The address object fetched here is only the target of the positioning calls; the
            // field reads below go through clienteDynamic instead.
            dynamic oEndereco = ivk.GetProperty<Guid>(clienteDynamic, "oEndereco")._();

            // Every case has the same shape: ask the address object for its enum value of that
            // type, then pass it to PosicionarNoTipo. There is no default branch, so any other
            // tipo value leaves bPosicionou false.
            switch (tipo)
            {
                case TipoClassificacaoEndereco.Entrega:
                    bPosicionou = ivk.CallInstanceMethod<bool>(oEndereco, "PosicionarNoTipo", new object[] { ivk.CallInstanceMethod(oEndereco, "Enum_Entrega", null, "oEnum")._() })._();
                    break;

                case TipoClassificacaoEndereco.Faturamento:
                    bPosicionou = ivk.CallInstanceMethod<bool>(oEndereco, "PosicionarNoTipo", new object[] { ivk.CallInstanceMethod(oEndereco, "Enum_Faturamento", null, "oEnum")._() })._();
                    break;

                case TipoClassificacaoEndereco.Comercial:
                    bPosicionou = ivk.CallInstanceMethod<bool>(oEndereco, "PosicionarNoTipo", new object[] { ivk.CallInstanceMethod(oEndereco, "Enum_Comercial", null, "oEnum")._() })._();
                    break;

                case TipoClassificacaoEndereco.Cobranca:
                    bPosicionou = ivk.CallInstanceMethod<bool>(oEndereco, "PosicionarNoTipo", new object[] { ivk.CallInstanceMethod(oEndereco, "Enum_Cobranca", null, "oEnum")._() })._();
                    break;

                case TipoClassificacaoEndereco.Residencial:
                    bPosicionou = ivk.CallInstanceMethod<bool>(oEndereco, "PosicionarNoTipo", new object[] { ivk.CallInstanceMethod(oEndereco, "Enum_Residencial", null, "oEnum")._() })._();
                    break;

                case TipoClassificacaoEndereco.Correspondencia:
                    bPosicionou = ivk.CallInstanceMethod<bool>(oEndereco, "PosicionarNoTipo", new object[] { ivk.CallInstanceMethod(oEndereco, "Enum_Correspondencia", null, "oEnum")._() })._();
                    break;
            }

            // Returns null when the client has no address of that type or the tipo is not handled
            // above, so callers must check for null.
            if (!bPosicionou)
                return null;

            // The reads below run only after positioning returned true, so they describe the
            // address of the requested type.
            Endereco end = new Endereco();
            end.Codigo = ivk.CallInstanceMethod(clienteDynamic, "ObterOIDEndereco", null, "oEndereco")._();
            end.Cep = ivk.GetProperty(clienteDynamic, "cCep", "oEndereco")._();
            end.Logradouro = ivk.GetProperty(clienteDynamic, "cRua", "oEndereco")._();
            end.Numero = ivk.GetProperty(clienteDynamic, "cNumero", "oEndereco")._();
            end.Complemento = ivk.GetProperty(clienteDynamic, "cComplemento", "oEndereco")._();
            end.Bairro = ivk.GetProperty(clienteDynamic, "cBairro", "oEndereco")._();

            Estado estado = new Estado();
            ((ItemBase<Estado, IEstadoRepository>)estado).Codigo = ivk.CallInstanceMethod(clienteDynamic, "ObterOidProvincia", null, "oEndereco")._();
            estado.Sigla = ivk.GetProperty(clienteDynamic, "cUF", "oEndereco")._();
            end.Estado = estado;

            Cidade cidade = new Cidade();
            ((ItemBase<Cidade, ICidadeRepository>)cidade).Codigo = ivk.CallInstanceMethod(clienteDynamic, "ObterOIDCidade", null, "oEndereco")._();
            cidade.Nome = ivk.GetProperty(clienteDynamic, "cCidade", "oEndereco")._();
            end.Cidade = cidade;

            end.Referencia = ivk.GetProperty(clienteDynamic, "cReferencia", "oEndereco")._();

            return end;
        }
    }
}
