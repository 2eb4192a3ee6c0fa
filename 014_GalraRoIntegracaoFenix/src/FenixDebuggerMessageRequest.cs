/*
 * Serializable message sent over a named pipe asking a debugger process to start a FenixWrapper
 * for one session and suffix.
 */
using System;

namespace GalraRo.Integracao.Fenix
{
    [Serializable]
    public class FenixDebuggerMessageRequest
    {
        public FenixDebuggerMessageRequestAction Action { get; set; }
        public int SessionId { get; set; }
        public string FenixWrapperExePath { get; set; }
        public string Suffix { get; set; }
    }
}
