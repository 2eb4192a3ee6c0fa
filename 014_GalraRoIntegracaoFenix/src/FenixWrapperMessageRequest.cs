/*
 * Serializable description of one requested operation: the action, the target class or stored
 * reference, the member and its parameters, and connection and session options.
 */
using System;

namespace GalraRo.Integracao.Fenix
{
    [Serializable]
    public class FenixWrapperMessageRequest
    {
        public FenixWrapperMessageRequestAction Action { get; set; }
        public String ClassNameOrUUIDReference { get; set; }
        public String MethodOrPropertyName { get; set; }
        public Object[] Parameters { get; set; }
        public String ConnectionString { get; set; }
        public Boolean DefinirStringConexao { get; set; }
        public Boolean Inicializar { get; set; }
        public String ChainExpression { get; set; }
        public Boolean StoreResultInSession { get; set; }
        public Int32 SessaoAplicativo { get; set; }
    }
}
