namespace GalraRo.Windows
{
    /// <summary>
    /// Dados de uma sessao de terminal service: usuario, maquina e IP do cliente remoto.
    /// </summary>
    public class TerminalServiceData
    {
        public int? SessionId { get; set; }
        public string UserName { get; set; }
        public string MachineName { get; set; }
        public string ClienteIp { get; set; }
    }
}
