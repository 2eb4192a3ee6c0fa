// Stand-in for fenix.Vendedor and fenix.VendedorRelacionado, the Fenix system's seller classes: the sellers of VENDEDOCAD by code, name, branch and manager, a seller's login by password, and the related sellers.
namespace fenix
{
    public class Vendedor : ClasseNegocio
    {
        protected const string Colunas = "select v.codvend as \"Codigo\", v.codvend as \"codigovendedor\", v.nome as \"nome\", v.filial as \"CodigoFilial\", " +
                                       "v.rpessoa as \"OidFuncionarioAssociado\", v.rpessoa as \"Pessoa.Codigo\", v.codger as \"Codger\", " +
                                       "v.ult_numped as \"UltimoNumeroPedido\" from vendedocad v";

        /// <summary>The code of the seller logged in by EfetuarLogin.</summary>
        public string cCodigoVendedor { get; private set; }

        protected override string ConsultaLista => Colunas;

        protected override string OrdemLista => "q.\"nome\", q.\"Codigo\"";

        protected override string CondicaoFiltro(string filtro)
        {
            switch (filtro)
            {
                case nameof(EnumFenix.Enum_CodigoFilial): return "q.\"CodigoFilial\" = {0}";
                case nameof(EnumFenix.Enum_CodigoVendedorGerente): return "q.\"Codger\" = {0}";
                case nameof(EnumFenix.Enum_CodigoVendedor): return "q.\"Codigo\" = {0}";
                case nameof(EnumFenix.Enum_NomeVendedor): return "q.\"nome\" ilike '%' || {0} || '%'";
                default: return null;
            }
        }

        public object LimparPropriedades() => cCodigoVendedor = null;

        /// <summary>The seller whose password this is: its code; a password no seller has is refused as a wrong password.</summary>
        public object EfetuarLogin(string senha)
        {
            cCodigoVendedor = BancoFenix.Valor(StringConexao, "select codvend from vendedocad where senhaven = @p0 order by codvend limit 1", senha) as string;
            return cCodigoVendedor ?? throw Recusar(501, "Senha de vendedor inválida.");
        }

        /// <summary>The logged seller in JSON; empty when no one is logged.</summary>
        public string ObterVendedor() => cCodigoVendedor == null ? "" : LerObjeto(Colunas + " where v.codvend = @p0", cCodigoVendedor);
    }

    /// <summary>The related sellers: those VENDEDOCAD marks as related (RELACIONA 'S').</summary>
    public class VendedorRelacionado : Vendedor
    {
        protected override string ConsultaLista => Colunas + " where v.relaciona = 'S'";
    }

    public partial class EnumFenix
    {
        public string Enum_CodigoFilial() => nameof(Enum_CodigoFilial);
        public string Enum_CodigoVendedorGerente() => nameof(Enum_CodigoVendedorGerente);
        public string Enum_CodigoVendedor() => nameof(Enum_CodigoVendedor);
        public string Enum_NomeVendedor() => nameof(Enum_NomeVendedor);
    }
}
