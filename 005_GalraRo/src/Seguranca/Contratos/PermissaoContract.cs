using GalraRo.Core;

namespace GalraRo.Seguranca.Contratos
{
    /// <summary>
    /// An action of a functionality and whether the user may take it.
    /// </summary>
    public class PermissaoContract : ContractBase
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public string Sigla { get; set; }
        public int CodigoFuncionalidade { get; set; }
        public string DescricaoFuncionalidade { get; set; }
        public string SiglaFuncionalidade { get; set; }
        public bool? Permitido { get; set; }
    }
}
