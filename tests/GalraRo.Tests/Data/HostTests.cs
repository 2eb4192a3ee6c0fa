/*
 * Covers HostManager and the Host model. One test opens a TCP listener on the port the manager
 * probes and expects the net.tcp address of the service named after a ServiceContext type. The
 * others check port validation and idle detection.
 */
using System;
using System.Net;
using System.Net.Sockets;
using GalraRo.Core.Exceptions;
using GalraRo.Spring.Services;
using GalraRo.Tests.Spring;
using GalraRo.Venda.Orcamento.Host.Manager;
using GalraRo.Venda.Orcamento.Host.Manager.Wcf;
using Xunit;

namespace GalraRo.Tests.Data
{
    public class HostTests
    {
        [Fact]
        public void HostManagerFindsTheHostRunningOnItsPortAndGivesTheServiceAddress() =>
            Assert.Equal("net.tcp://localhost:18523/ComumService", SpringDomain.Run(() =>
            {
                // The listener occupies the port so that the manager finds something answering
                // there. It is stopped in finally so the port is freed for later runs.
                var host = TcpListener.Create(18523);
                host.Start();
                try
                {
                    // Derives the service name from the full runtime type name, which the expected
                    // address shows as ComumService.
                    var servico = HostManager.GetServiceNameFromFullNameRuntimeType(typeof(ServiceContext<IComumService>).FullName);
                    return HostManager.GetOrCreateHostForMultipleClients(7, servico);
                }
                finally
                {
                    host.Stop();
                }
            }, "Data/data-test.config"));

        [Theory]
        [InlineData(8600, 8600)]
        [InlineData(0, 8601)]
        [InlineData(8600, 70000)]
        public void ValidatePortsRefusesEqualOrOutOfRangePorts(int wcf, int mex)
        {
            // Each case must be refused: equal WCF and MEX ports, a zero port, and a MEX port
            // above 65535.
            Assert.Throws<DomainLayerException>(() => new Host { WcfPort = wcf, WcfMexPort = mex }.ValidatePorts());
        }

        [Fact]
        public void HostIsIdleOnceItsTimeoutPassed()
        {
            // A last access 21 minutes ago, with a 20-minute timeout, makes the host idle.
            var host = new Host { MinutesToTimeOut = 20, LastAccess = DateTime.Now.AddMinutes(-21) };
            Assert.True(host.IsIdle(1));
        }
    }
}
