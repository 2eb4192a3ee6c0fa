/*
 * Answers who is logged on to this machine. WMI gives the interactive user, and the Remote Desktop
 * Services API (wtsapi32) lists the active sessions that have a user and reads per-session data.
 * Every native buffer the API returns is freed in a finally block right after it is read. Native
 * failures surface as a Win32Exception built from the thread's last error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;

namespace GalraRo.Windows
{
    /// <summary>
    /// Usuario interativo da estacao (WMI) e sessoes de terminal service (wtsapi32).
    /// </summary>
    public static class WindowsHelper
    {
        /// <summary>
        /// The value of WTS_SESSION_INFO.State that _SessoesDeUsuario keeps.
        /// </summary>
        private const int WTSActive = 0;
        /// <summary>
        /// Info-class numbers passed to WTSQuerySessionInformation to choose which session field it
        /// returns.
        /// </summary>
        private const int WTSUserName = 5;
        private const int WTSClientName = 10;
        private const int WTSClientAddress = 14;

        /// <summary>
        /// WMI Win32_ComputerSystem.UserName; sem WMI (fora do Windows), o usuario do processo.
        /// </summary>
        public static string GetCurrentUserName()
        {
            try
            {
                // Returns the first non-empty UserName. When there is none, as with no interactive
                // logon, or when WMI throws, the user of the process is used.
                using (var consulta = new ManagementObjectSearcher("SELECT UserName FROM Win32_ComputerSystem"))
                    foreach (var item in consulta.Get())
                        if (item["UserName"] is string usuario && usuario.Length > 0)
                            return usuario;
            }
            catch { }

            return Environment.UserName;
        }

        /// <summary>Ha usuario logado numa sessao que nao e a do console (terminal service).</summary>
        public static bool HasTerminalServiceSessions()
        {
            // A non-console session with a user makes this true: sessions {1, 3} with console 1
            // gives true. An empty list gives false.
            var console = WTSGetActiveConsoleSessionId();
            return _SessoesDeUsuario().Any(sessao => sessao != console);
        }

        public static bool HasMultipleUserSessions()
        {
            // Counts active sessions that have a user name, whether console or remote.
            return _SessoesDeUsuario().Count > 1;
        }

        public static TerminalServiceData GetTerminalServiceData(int sessionId)
        {
            // Each field is a separate native query, and any failing query throws Win32Exception.
            // ClienteIp is null for clients that are not IPv4.
            return new TerminalServiceData
            {
                SessionId = sessionId,
                UserName = _Consultar(sessionId, WTSUserName, Marshal.PtrToStringUni),
                MachineName = _Consultar(sessionId, WTSClientName, Marshal.PtrToStringUni),
                ClienteIp = _Consultar(sessionId, WTSClientAddress, _LerIp)
            };
        }

        private static List<int> _SessoesDeUsuario()
        {
            // IntPtr.Zero is the local server and the version must be 1. The buffer holds
            // quantidade WTS_SESSION_INFO records back to back.
            if (!WTSEnumerateSessions(IntPtr.Zero, 0, 1, out var buffer, out var quantidade))
                throw new Win32Exception();

            try
            {
                // The marshalled size of one record is the stride between records: record i starts
                // at buffer + i * tamanho.
                var tamanho = Marshal.SizeOf(typeof(WTS_SESSION_INFO));

                // Only sessions in state WTSActive with a non-empty user name are kept. ToList
                // runs the query before the finally frees the buffer; a lazy sequence returned
                // from here would read freed memory.
                return Enumerable.Range(0, quantidade)
                    .Select(i => (WTS_SESSION_INFO)Marshal.PtrToStructure(buffer + i * tamanho, typeof(WTS_SESSION_INFO)))
                    .Where(info => info.State == WTSActive && !string.IsNullOrEmpty(_Consultar(info.SessionId, WTSUserName, Marshal.PtrToStringUni)))
                    .Select(info => info.SessionId)
                    .ToList();
            }
            finally
            {
                WTSFreeMemory(buffer);
            }
        }

        private static T _Consultar<T>(int sessionId, int informacao, Func<IntPtr, T> ler)
        {
            if (!WTSQuerySessionInformation(IntPtr.Zero, sessionId, informacao, out var buffer, out _))
                throw new Win32Exception();

            try
            {
                // ler must copy what it needs before it returns, since the buffer is freed right
                // after; PtrToStringUni copies into a managed string.
                return ler(buffer);
            }
            finally
            {
                WTSFreeMemory(buffer);
            }
        }

        // WTS_CLIENT_ADDRESS: AddressFamily (int) e Address[20]; IPv4 (AF_INET = 2) nos bytes 2 a 5.
        private static string _LerIp(IntPtr buffer)
        {
            // Reads the AddressFamily first; any other family gives null.
            if (Marshal.ReadInt32(buffer) != 2)
                return null;

            // Address starts at offset 4, so the IPv4 bytes come from offsets 6 to 9 and are
            // joined with dots.
            return string.Join(".", Enumerable.Range(2, 4).Select(i => Marshal.ReadByte(buffer, 4 + i)));
        }

        /// <summary>
        /// Fields follow the native WTS_SESSION_INFO order, with WinStationName marshalled from a
        /// pointer to a Unicode string, which is why Marshal.SizeOf gives the stride.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WTS_SESSION_INFO
        {
            public int SessionId;
            public string WinStationName;
            public int State;
        }

        /// <summary>
        /// SetLastError keeps the native error for the parameterless Win32Exception thrown on
        /// failure.
        /// </summary>
        [DllImport("wtsapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool WTSEnumerateSessions(IntPtr server, int reserved, int version, out IntPtr sessionInfo, out int count);

        [DllImport("wtsapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool WTSQuerySessionInformation(IntPtr server, int sessionId, int infoClass, out IntPtr buffer, out int bytesReturned);

        [DllImport("wtsapi32.dll")]
        private static extern void WTSFreeMemory(IntPtr memory);

        [DllImport("kernel32.dll")]
        private static extern int WTSGetActiveConsoleSessionId();
    }
}
