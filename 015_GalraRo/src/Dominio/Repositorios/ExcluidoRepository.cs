/*
 * Records an exclusion for a given code in one read-uncommitted transaction. It saves an Excluido
 * row with fixed application and user codes, then deletes it and flushes.
 */
using System;
using System.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data.NHibernate;
using Spring.Transaction.Interceptor;

namespace GalraRo.Dominio.Repositorios
{
    public class ExcluidoRepository : RepositoryBase<Excluido>, IExcluidoRepository
    {
        [Transaction(IsolationLevel.ReadUncommitted)]
        public void ExcluirDependenciasMasterEn(int codigoExclusao)
        {
            // Codes from 0 through 100000 inclusive are refused before anything is written;
            // negative codes and codes above 100000 go ahead. For example, 100000 throws and
            // 100001 proceeds.
            if (codigoExclusao >= 0 && codigoExclusao <= 100000)
                throw new Exception("OID interno não pode ser excluído.");

            Excluido excluido = new Excluido();

            excluido.Codigo = codigoExclusao;
            excluido.CodigoAplicativo = 7;
            excluido.CodigoUsuario = 1;
            excluido.SaveOrUpdate();

            excluido.Delete();
            excluido.Flush();
        }
    }
}
