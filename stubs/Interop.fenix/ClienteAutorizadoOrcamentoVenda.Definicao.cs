// Stand-in for the Fenix COM library's authorised buyer of a sales quotation (OrcamentoVenda.oClienteAutorizado): choosing one, by code or by password, and its note.
using System.Linq;

namespace fenix
{
    public partial class ClienteAutorizadoOrcamentoVenda
    {
        private int _cliente;

        /// <summary>The customer whose authorised people are chosen from (true).</summary>
        public bool DefinirCliente(int codigo)
        {
            _cliente = codigo;
            return true;
        }

        /// <summary>
        /// Takes the person of that code authorised by the customer (ITEMAUTORIZADO: the customer RITEM, the person RPESSOA
        /// of CLIENTE_R, not cancelled) (true); one the customer did not authorise is refused for the user.
        /// </summary>
        public bool DefinirAutorizado(int codigo) => Definir("p.oid = @p1", codigo, $"A pessoa {codigo} não é autorizada pelo cliente.");

        /// <summary>Takes the customer's authorised person of that password (ITEMAUTORIZADO.SENHA) (true); a wrong one is refused for the user.</summary>
        public bool Autorizar(string senha) => Definir("a.senha = @p1", senha, "Senha do autorizado inválida.");

        public bool DefinirObservacao(string observacao)
        {
            Observacao = observacao;
            return true;
        }

        private bool Definir(string condicao, object valor, string recusa)
        {
            var autorizado = BancoFenix.Ler(StringConexao, "select p.nome from itemautorizado a join cliente_r p on p.oid = a.rpessoa " +
                "where a.ritem = @p0 and coalesce(a.rcanceladopor, 0) <= 7 and " + condicao, _cliente, valor).FirstOrDefault();
            if (autorizado == null)
            {
                LogUsuario = recusa;
                return false;
            }
            Nome = (string)autorizado["nome"];
            return true;
        }
    }
}
