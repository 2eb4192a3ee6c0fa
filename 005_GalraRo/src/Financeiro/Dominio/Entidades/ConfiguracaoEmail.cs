/*
 * Holds e-mail settings as six string properties: server, port, user, password, subject and an
 * administrator address. The port is kept as text, not a number. The class plugs into the domain
 * base typed with the accounts-payable authorization repository and rules.
 */
using Common.Logging;
using GalraRo.Financeiro.Dominio.MotorRegras;
using GalraRo.Financeiro.Dominio.Repositorios;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Financeiro.Dominio.Entidades
{
    public class ConfiguracaoEmail : DomainBase<ConfiguracaoEmail, IAutorizacaoContasPagarRepository, IAutorizacaoContasPagarRules>
    {
        public String Servidor { get; set; }

        public String Porta { get; set; }

        public String Usuario { get; set; }

        public String Senha { get; set; }

        public String Assunto { get; set; }

        public String EmailAdministrador { get; set; }
    }
}
