/*
 * Security feature entity that groups Acao items under a Modulo. AcoesCadastro merges its own
 * actions with repository lists into one list without duplicates. AdicionarPermissaoAcoes writes a
 * user's allow or deny values to UsuarioFuncionalidadeAcao records, creating a record only when a
 * value is supplied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Repositorios.Seguranca;
using GalraRo.Spring.Data;
using GalraRo.Seguranca.Contratos;

namespace GalraRo.Entidades.Seguranca
{
    public class Funcionalidade : DomainBaseNoRules<Funcionalidade, IFuncionalidadeRepository>
    {
        public virtual IList<Acao> Acoes { get; set; }

        /// <summary>
        /// Built fresh on each read. It takes its own Acoes first, then every action from Listar(),
        /// then those from Listar(Codigo), skipping any action whose Codigo is already present. On
        /// a duplicate, the earlier source wins.
        /// </summary>
        public virtual IList<Acao> AcoesCadastro
        {
            get
            {
                var acoes = new List<Acao>();

                if (Acoes != null && Acoes.Any())
                    acoes.AddRange(Acoes);

                var acoesRepository = Acao.Repository.Listar();

                if (acoesRepository != null && acoesRepository.Any())
                    acoes.AddRange(acoesRepository.Where(ad => acoes.All(a => a.Codigo != ad.Codigo)));

                var acoesUsuario = Acao.Repository.Listar(Codigo);

                if (acoesUsuario != null && acoesUsuario.Any())
                    acoes.AddRange(acoesUsuario.Where(ad => acoes.All(a => a.Codigo != ad.Codigo)));


                return acoes;
            }
        }

        public virtual int Codigo { get; set; }

        public virtual string Descricao { get; set; }

        public virtual Modulo Modulo { get; set; }

        public virtual string Sigla { get; set; }


        public virtual void AdicionarPermissaoAcoes(int codigoUsuario, IList<AcaoContract> acoes)
        {
            if (acoes == null || !acoes.Any()) return;

            foreach (var acao in acoes)
            {
                var usuarioFuncionalidadeAcao = UsuarioFuncionalidadeAcao.Repository.Obter(codigoUsuario, Codigo, acao.Codigo);

                // A missing record is created only when the contract carries a value. An existing
                // record is still saved when Permitido is null, which clears it.
                if (usuarioFuncionalidadeAcao == null && acao.Permitido.HasValue)
                {
                    var acaoModel = Acao.Repository.Get(acao.Codigo);

                    usuarioFuncionalidadeAcao = new UsuarioFuncionalidadeAcao(codigoUsuario, this, acaoModel);
                }

                if (usuarioFuncionalidadeAcao != null)
                {
                    usuarioFuncionalidadeAcao.Permitido = acao.Permitido;

                    usuarioFuncionalidadeAcao.SaveOrUpdate();
                }
            }
        }

        /// <summary>
        /// Throws instead of returning null when no row has this codigo.
        /// </summary>
        public static Funcionalidade Obter(int codigo)
        {
            var obj = Repository.Get(codigo);

            if (obj == null)
                throw new Exception($"Funcionalidade {codigo} não encontrada.");

            return obj;
        }
    }
}
