using System;
using GalraRo.Core.Exceptions;
using GalraRo.Spring.Services;
using GalraRo.Venda.Orcamento.Host.Manager;
using GalraRo.Venda.Orcamento.Host.Manager.Wcf;
using Xunit;

namespace GalraRo.Tests.Data
{
    public class HostTests
    {
        [Fact]
        public void HostManagerBuildsTheServiceAddressOfTheContextsContract()
        {
            var servico = HostManager.GetServiceNameFromFullNameRuntimeType(typeof(ServiceContext<IComumService>).FullName);
            var host = new Host { Address = "net.tcp://localhost/", WcfPort = 8600, WcfMexPort = 8601 }.ValidatePorts();
            Assert.Equal("net.tcp://localhost:8600/ComumService", host.GetWcfFullAddress() + servico);
            Assert.Equal("net.tcp://localhost:8601/", host.GetWcMexfFullAddress());
        }

        [Theory]
        [InlineData(8600, 8600)]
        [InlineData(0, 8601)]
        [InlineData(8600, 70000)]
        public void ValidatePortsRefusesEqualOrOutOfRangePorts(int wcf, int mex)
        {
            Assert.Throws<DomainLayerException>(() => new Host { WcfPort = wcf, WcfMexPort = mex }.ValidatePorts());
        }

        [Fact]
        public void HostIsIdleOnceItsTimeoutPassed()
        {
            var host = new Host { MinutesToTimeOut = 20, LastAccess = DateTime.Now.AddMinutes(-21) };
            Assert.True(host.IsIdle(1));
        }
    }
}
