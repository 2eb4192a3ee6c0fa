/*
 * Builds the parts of an email sent to the customer of an Orcamento: subject, message, sender,
 * copy and blind copy lists, recipients and the main PDF attachment. Most texts come first from a
 * Parametro value and fall back to entries of a .resx file stored beside the executing assembly.
 * Resource entries whose key starts with "[" define variables: each value is a property path read
 * from this object, and the resulting dictionary is passed to ReplaceVariables for the subject and
 * message. Resources, variables and attachments are computed once and cached in fields, while the
 * other properties are recomputed on every read. Orcamento must be set before most properties are
 * read, since they dereference it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.IO;
using GalraRo.Core.Reflection;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Vendedor;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Empresa;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Venda.Orcamento
{
    public class EmailCliente : ITransformable
    {
        /// <summary>
        /// Filled on the first call to ObterAnexos and then returned as is, so later changes to the
        /// parameters do not rename the attachment.
        /// </summary>
        private IList<AnexoEmail> _anexos;

        public EmailCliente(Orcamento orcamento)
        {
            Orcamento = orcamento;
        }

        /// <summary>
        /// The path is built from the assembly CodeBase turned into a local path, then
        /// Recursos\Venda\Orcamento\EmailOrcamentoClienteResource.resx under that directory.
        /// </summary>
        private string CaminhoArquivoRecursos
        {
            get
            {
                return Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).
                            LocalPath), "Recursos", "Venda", "Orcamento",
                        "EmailOrcamentoClienteResource.resx");
            }
        }

        private Dictionary<string, string> _recursos;
        private Dictionary<string, string> Recursos
        {
            get
            {
                // The file is read only once; if GerResourceValues returns null, the field stays
                // null and the next read tries to load it again.
                return _recursos ?? (_recursos = ResourceHelper.GerResourceValues(CaminhoArquivoRecursos));
            }
        }

        private Dictionary<string, string> _variaveis;
        private Dictionary<string, string> Variaveis
        {
            get
            {
                // Cached on first use, so variable values reflect this object's state at that
                // moment, and later changes to Orcamento are not picked up.
                return _variaveis ?? (_variaveis = SubstituirValoresVariaveis());
            }
        }

        public virtual bool Transforming { get; set; }

        private IList<AnexoEmail> ObterAnexos()
        {
            if (_anexos != null) return _anexos;

            // The list always starts with one attachment marked both Principal and Anexado, whose
            // name comes from ObterNomeArquivoPrincipal.
            _anexos = new List<AnexoEmail> { new AnexoEmail { NomeArquivo = ObterNomeArquivoPrincipal(),
                Principal = true, Anexado = true } };

            return _anexos;
        }

        public string ObterAssunto()
        {
            var assunto = Parametro.Obter("EMAIL_ORC_PADRAO_ASSUNTO");

            // A non-empty parameter wins; otherwise the resource entry with the same key is used;
            // with neither, the subject is null. In both cases the variables are applied to the
            // chosen text.
            return string.IsNullOrEmpty(assunto) ?
                Recursos == null || !Recursos.Any(r => r.Key == "EMAIL_ORC_PADRAO_ASSUNTO") ? null
                : Recursos.First(r => r.Key == "EMAIL_ORC_PADRAO_ASSUNTO").Value.ReplaceVariables(Variaveis)
                : assunto.ReplaceVariables(Variaveis);
        }

        public string ObterRemetente()
        {
            var remetente = Parametro.Obter("EMAIL_ORC_ENDERECO_REMETENTE");

            if (!string.IsNullOrEmpty(remetente)) return remetente;

            // Obtem o email de uma filial caso o orçamento já esteja associado a uma filial
            if (Orcamento != null && Orcamento.Filial != null)
            {
                // The branch is loaded again from the repository by its code, so its person and
                // communications are read from there rather than from Orcamento.Filial.
                var filial = FilialOrcamento.Repository.ObterFilial(Orcamento.Filial.Codigo);
                // The first communication of type EmailComunicacao is used; with no such entry the
                // method falls through and returns null.
                if (filial != null && filial.Pessoa.Comunicacoes != null && filial.Pessoa.Comunicacoes.Count > 0)
                {
                    var comunicacao = filial.Pessoa.Comunicacoes.FirstOrDefault
                        (i => i.Tipo == TipoComunicacao.EmailComunicacao);

                    if (comunicacao != null) return comunicacao.Valor;
                }
            }

            return null;
        }

        public string ObterEmailsCopia()
        {
            var valor = new StringBuilder();
            var separador = string.Empty;

            // Orcamento and its Vendedor must not be null here. The seller's main email comes
            // first, then the parameter list, joined by a comma only when both exist: seller "a@x"
            // and parameter "b@y,c@z" give "a@x,b@y,c@z"; with neither, the result is an empty
            // string.
            var vendedor = Vendedor.Vendedor.Repository.ObterEmailPrincipal(Orcamento.Vendedor.Codigo);

            // Obtém o email do vendedor
            if (!string.IsNullOrEmpty(vendedor))
            {
                valor.Append(separador + vendedor);
                separador = ",";
            }

            // Obtem os emails em cópia definidos nos parâmetros
            var destClientes = Parametro.Obter(
                    "EMAIL_ORC_ENDERECO_DESTINATARIO_COM_COPIA");

            if (!string.IsNullOrEmpty(destClientes))
                valor.Append(separador + destClientes);

            return valor.ToString();
        }

        /// <summary>
        /// Returned exactly as stored in the parameter, with no fallback and no variable
        /// replacement.
        /// </summary>
        public string ObterEmailsCopiaOculta() => Parametro. Obter(
                    "EMAIL_ORC_ENDERECO_DESTINATARIO_COM_COPIA_OCULTA");

        public string ObterMensagem()
        {
            var mensagem = Parametro.Obter("EMAIL_ORC_PADRAO_MENSAGEM");

            if (!string.IsNullOrEmpty(mensagem))
            {
                return mensagem.ReplaceVariables(Variaveis);
            }
            else
            {
                // Same order as the subject: the parameter first, then the resource entry,
                // otherwise null.
                return Recursos != null && Recursos.Any(r => r.Key == "EMAIL_ORC_PADRAO_MENSAGEM")
                    ? Recursos.First(r => r.Key == "EMAIL_ORC_PADRAO_MENSAGEM").Value.ReplaceVariables(Variaveis)
                    : null;
            }
        }

        private string ObterNomeArquivoPrincipal()
        {
            var nomeArquivo = Parametro.Obter("EMAIL_ORC_NOME_INICIAL_ARQUIVO_ANEXO");
            // The prefix comes from the parameter or else from the resource entry, and may end up
            // null.
            nomeArquivo = string.IsNullOrEmpty(nomeArquivo)
                            ? Recursos != null && Recursos.Any(r => r.Key == "EMAIL_ORC_NOME_INICIAL_ARQUIVO_ANEXO")
                                  ? Recursos.First(r => r.Key == "EMAIL_ORC_NOME_INICIAL_ARQUIVO_ANEXO").Value
                                  : null
                            : nomeArquivo;

            // Prefix "Orcamento_" with Numero 123 gives "Orcamento_123.pdf"; a null prefix is
            // formatted as empty, giving "123.pdf".
            return string.Format("{0}{1}.pdf", nomeArquivo, Orcamento.Numero);
        }

        private Dictionary<string, string> SubstituirValoresVariaveis()
        {
            // With no resources there are no variables, and Variaveis stays null.
            if (Recursos == null || !Recursos.Any()) return null;

            var retorno = new Dictionary<string, string>();

            foreach (var recurso in Recursos)
            {
                // Only keys starting with "[" become variables; the rest are plain texts such as
                // the subject and message.
                if (!recurso.Key.StartsWith("[")) continue;

                // The resource value is treated as a property path on this object, so a variable
                // can point at any property here, such as Orcamento or DataHoraAtual.
                var valor = PropertyHelper.GetPropertyValue(this, recurso.Value);
                // A null property value becomes an empty string, so the variable is still
                // replaced.
                retorno.Add(recurso.Key, valor?.ToString() ?? string.Empty);
            }

            return retorno;
        }

        public IList<AnexoEmail> Anexos
        {
            get { return ObterAnexos(); }
        }

        public string Assunto
        {
            get { return ObterAssunto(); }
        }

        public string Copia
        {
            get { return ObterEmailsCopia(); }
        }

        public string CopiaOculta
        {
            get { return ObterEmailsCopiaOculta(); }
        }

        public DateTime DataHoraAtual
        {
            // Read anew on every access; if a variable points to it, the time is fixed when
            // Variaveis is first built.
            get { return DateTime.Now; }
        }

        public IList<string> Destinatarios
        {
            // Null when there is no Orcamento; Cliente must not be null once Orcamento is set.
            get { return Orcamento?.Cliente.ListarEmails(); }
        }

        public string Remetente
        {
            get { return ObterRemetente(); }
        }

        public string Mensagem
        {
            get { return ObterMensagem(); }
        }

        public string NomeArquivoAnexoPrincipal
        {
            // Returns the name of the first attachment marked Principal, which is the one created
            // in ObterAnexos.
            get { return Anexos != null && Anexos.Any(a => a.Principal) ? Anexos.First(a => a.Principal).NomeArquivo : null; }
        }

        public Orcamento Orcamento { get; set; }
    }
}
