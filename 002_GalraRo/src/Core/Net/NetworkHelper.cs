using System;
using System.Net;
using System.Runtime.InteropServices;

namespace GalraRo.Core.Net
{
    /// <summary>
    /// The Windows session of the process that owns a TCP connection of this machine, found in
    /// the system's TCP table (iphlpapi) and asked of kernel32. Windows only: elsewhere the calls
    /// throw (DllNotFoundException/EntryPointNotFoundException).
    /// </summary>
    public static class NetworkHelper
    {
        /// <summary>
        /// Session of the process connected to our local port (its connection's remote port).
        /// </summary>
        public static int? GetSessionIdFromConnection(int port) => SessaoDoDono(linha => PortaDe(linha.remotePort) == port);

        /// <summary>
        /// Session of the process whose socket has this local port.
        /// </summary>
        public static int? GetSessionIdFromLocalPort(int port) => SessaoDoDono(linha => PortaDe(linha.localPort) == port);

        private static int? SessaoDoDono(Func<MIB_TCPROW_OWNER_PID, bool> procurada)
        {
            var tamanho = 0;
            GetExtendedTcpTable(IntPtr.Zero, ref tamanho, true, AF_INET, TCP_TABLE_OWNER_PID_ALL, 0);
            var tabela = Marshal.AllocHGlobal(tamanho);
            try
            {
                if (GetExtendedTcpTable(tabela, ref tamanho, true, AF_INET, TCP_TABLE_OWNER_PID_ALL, 0) != 0)
                    return null;

                var linhas = Marshal.ReadInt32(tabela);
                var atual = IntPtr.Add(tabela, 4);
                for (var i = 0; i < linhas; i++)
                {
                    var linha = (MIB_TCPROW_OWNER_PID)Marshal.PtrToStructure(atual, typeof(MIB_TCPROW_OWNER_PID));
                    if (procurada(linha) && ProcessIdToSessionId(linha.owningPid, out var sessao))
                        return (int)sessao;
                    atual = IntPtr.Add(atual, Marshal.SizeOf(typeof(MIB_TCPROW_OWNER_PID)));
                }
                return null;
            }
            finally
            {
                Marshal.FreeHGlobal(tabela);
            }
        }

        /// <summary>
        /// The table keeps ports in network byte order in the low 16 bits.
        /// </summary>
        private static int PortaDe(uint porta) => (ushort)IPAddress.NetworkToHostOrder((short)(porta & 0xFFFF));

        private const int AF_INET = 2;
        private const int TCP_TABLE_OWNER_PID_ALL = 5;

        [StructLayout(LayoutKind.Sequential)]
        private struct MIB_TCPROW_OWNER_PID
        {
            public uint state;
            public uint localAddr;
            public uint localPort;
            public uint remoteAddr;
            public uint remotePort;
            public uint owningPid;
        }

        [DllImport("iphlpapi.dll", SetLastError = true)]
        private static extern uint GetExtendedTcpTable(IntPtr pTcpTable, ref int dwOutBufLen, bool sort, int ipVersion, int tblClass, uint reserved);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool ProcessIdToSessionId(uint dwProcessId, out uint pSessionId);
    }
}
