// Stand-in for Owin's IAppBuilder (package Owin): the pipeline a Startup.Configuration builds.
using Microsoft.Owin;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Owin
{
    public interface IAppBuilder
    {
        IAppBuilder Use(Func<IOwinContext, Func<Task>, Task> handler);
    }

    internal class AppBuilder : IAppBuilder
    {
        private readonly List<Func<IOwinContext, Func<Task>, Task>> _handlers = new List<Func<IOwinContext, Func<Task>, Task>>();

        public IAppBuilder Use(Func<IOwinContext, Func<Task>, Task> handler)
        {
            _handlers.Add(handler);
            return this;
        }

        // Each handler gets the rest of the pipeline as its "next"; the end of the pipeline does nothing.
        public Func<IOwinContext, Task> Build()
        {
            Func<IOwinContext, Task> app = _ => Task.FromResult(0);
            for (var i = _handlers.Count - 1; i >= 0; i--)
            {
                var handler = _handlers[i];
                var next = app;
                app = context => handler(context, () => next(context));
            }
            return app;
        }
    }
}
