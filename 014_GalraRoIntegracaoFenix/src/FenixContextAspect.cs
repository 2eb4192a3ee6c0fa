/*
 * Wraps an intercepted method call so that the Fenix session is cleared after every call, whether
 * the call returns or throws: Clear2 in wrapper mode, Clear otherwise.
 */
using System;
using AopAlliance.Intercept;
using GalraRo.Core;
using GalraRo.Spring;

namespace GalraRo.Integracao.Fenix
{
    public class FenixContextAspect : Spring.ObjectBase, IMethodInterceptor
    {
        #region IMethodInterceptor Members

        public object Invoke(IMethodInvocation invocation)
        {
            try
            {
                object result = invocation.Proceed();
                return result;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // This runs in finally, so the session is also cleared when Proceed throws.
                if (FenixConfig.UsarFenixWrapper)
                {
                    FenixSession.Clear2();
                }
                else
                {
                    FenixSession.Clear();
                }
            }
        }

        #endregion
    }
}
