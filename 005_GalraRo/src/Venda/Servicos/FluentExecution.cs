using System;
using GalraRo.Core;

namespace GalraRo.Venda.Servicos
{
    /// <summary>
    /// Runs a service step and hands back what it returns as the contract T (Transform, by names).
    /// </summary>
    public static class FluentExecution<T>
    {
        public static T Execute(Func<ITransformable> funcao) => funcao().Transform<T>();
    }
}
