/*
 * Checks that AutenticacaoLoginContract.LocalData reads back the decrypted text of an
 * AES-encrypted value and keeps it when later set to an empty string. LocalDataObject parses that
 * text as JSON and is null on a contract with nothing set.
 */
using GalraRo.Core.Security.Cryptography;
using GalraRo.Security;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalraRo.Tests.Security
{
    public class AutenticacaoLoginContractTests
    {
        [Fact]
        public void LocalDataGuardaOTextoDecifradoEIgnoraValorVazio()
        {
            var contrato = new AutenticacaoLoginContract
            {
                LocalData = AESCryptor.Encrypt("{\"estacao\":\"CAIXA01\"}", "<LOCAL_DATA_AES_KEY>")
            };
            contrato.LocalData = "";

            Assert.Equal("{\"estacao\":\"CAIXA01\"}", contrato.LocalData);
            Assert.Equal("CAIXA01", (string)((JObject)contrato.LocalDataObject)["estacao"]);
            Assert.Null(new AutenticacaoLoginContract().LocalDataObject);
        }
    }
}
