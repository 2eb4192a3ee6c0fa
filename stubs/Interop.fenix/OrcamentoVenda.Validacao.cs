// Stand-in for the validation of the Fenix COM library's sales quotation: its inconsistencies (what it lacks, and the pendencies the program adds) and their release by password.
using System.Collections.Generic;
using System.Linq;

namespace fenix
{
    public partial class OrcamentoVenda
    {
        /// <summary>The kinds of inconsistency, as the program's TipoInconsistenciaOrcamento numbers them.</summary>
        private const int Erro = 0, Pendencia = 4;

        private PendenciasOrcamentoVenda Pendencias => Parte<PendenciasOrcamentoVenda>();

        /// <summary>Whether the quotation may go on: no error and no pendency left unreleased.</summary>
        public bool Validar() => !Inconsistencias().Any(i => i.Tipo == Erro || i.Tipo == Pendencia && !i.Autorizado);

        /// <summary>
        /// The inconsistencies as the program's Inconsistencia reads them: the errors of what the quotation lacks (its
        /// customer, its items) and the pendencies the program added, each released or not. Only the whole list (an
        /// empty filter) is answered; a filter is refused in Log.
        /// </summary>
        public string ConsultarInconsistencias(string filtro)
        {
            if (!string.IsNullOrEmpty(filtro))
            {
                Log = "Filtro de inconsistências não suportado: " + filtro;
                return "[]";
            }
            return Json(Inconsistencias().Select(i => new
            {
                idinconsistencia = i.Codigo,
                tipoiconsistencia = i.Tipo,
                mensagemusuario = i.Mensagem,
                mensagemliberacao = i.MensagemLiberacao,
                modulo = i.Modulo,
                cor = i.Cor,
                motivoobrigatorio = i.MotivoObrigatorio,
                autorizado = i.Autorizado
            }));
        }

        /// <summary>
        /// Adds a pendency that a password holding the permission (the category of that internal name) releases (true);
        /// false when the quotation has one of that permission already.
        /// </summary>
        public bool AdicionarPendencia(string tipoPermissao, string mensagemPermissao, string modulo, string mensagem, int cor, bool motivoObrigatorio)
        {
            if (Pendencias.Lista.Any(p => p.Codigo == tipoPermissao)) return false;
            Pendencias.Lista.Add(new InconsistenciaOrcamentoVenda
            {
                Codigo = tipoPermissao, Tipo = Pendencia, Mensagem = mensagem, MensagemLiberacao = mensagemPermissao, Modulo = modulo,
                Cor = cor.ToString(), MotivoObrigatorio = motivoObrigatorio
            });
            return true;
        }

        /// <summary>
        /// Releases the pendencies whose permission the release password (SENHVENCAD.SENHA) holds (PERMISSAOSENHAVENDA,
        /// as the program's PermissaoSenhaVendaRepository reads it) (true when it released any). A password that is not
        /// registered, or one that holds none of the pending permissions, is refused for the user.
        /// </summary>
        public bool LiberarPendencias(string senha, string motivo)
        {
            var autorizador = BancoFenix.Ler(StringConexao, "select codsen, nomeaut from senhvencad where senha = @p0", senha).FirstOrDefault();
            if (autorizador == null)
            {
                LogUsuario = "Senha de liberação inválida.";
                return false;
            }
            var permitidas = BancoFenix.Ler(StringConexao,
                    "select c.nomeinterno from permissaosenhavenda p join categoria_r c on c.oid = p.rpermissao where p.codsen = @p0", autorizador["codsen"])
                .Select(p => (string)p["nomeinterno"]).ToList();
            var liberadas = Pendencias.Lista.Where(p => !p.Autorizado && permitidas.Contains(p.Codigo)).ToList();
            if (liberadas.Count == 0)
            {
                LogUsuario = $"A senha de {autorizador["nomeaut"]} não libera as pendências do orçamento.";
                return false;
            }
            foreach (var pendencia in liberadas)
            {
                pendencia.Autorizado = true;
                pendencia.MensagemLiberacao = $"Liberado por {autorizador["nomeaut"]}" + (string.IsNullOrEmpty(motivo) ? "" : ": " + motivo);
            }
            return true;
        }

        private IEnumerable<InconsistenciaOrcamentoVenda> Inconsistencias()
        {
            if (oCliente.nOid == 0)
                yield return new InconsistenciaOrcamentoVenda { Codigo = "CLIENTE", Tipo = Erro, Modulo = "CLIENTE", Mensagem = "Cliente não informado." };
            if (oItens.Itens.Count == 0)
                yield return new InconsistenciaOrcamentoVenda { Codigo = "ITENS", Tipo = Erro, Modulo = "ITENS", Mensagem = "O orçamento não tem itens." };
            foreach (var pendencia in Pendencias.Lista)
                yield return pendencia;
        }
    }

    /// <summary>One inconsistency of a quotation.</summary>
    internal class InconsistenciaOrcamentoVenda
    {
        public string Codigo, Mensagem, MensagemLiberacao, Modulo, Cor;
        public int Tipo;
        public bool MotivoObrigatorio, Autorizado;
    }

    /// <summary>The pendencies the program added to a quotation (AdicionarPendencia), each released or not.</summary>
    public class PendenciasOrcamentoVenda : ClasseNegocio
    {
        public PendenciasOrcamentoVenda(OrcamentoVenda orcamento)
        {
        }

        internal List<InconsistenciaOrcamentoVenda> Lista { get; } = new List<InconsistenciaOrcamentoVenda>();
    }
}
