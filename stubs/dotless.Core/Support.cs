// Stand-in for dotless (the Less to CSS compiler), which no registry here serves: the importer, file reader, path
// resolver, logger and HTTP abstraction that GalraRo.Web's LessTransform sets up around the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using dotless.Core.Input;

namespace dotless.Core.Input
{
    /// <summary>Turns an @import path into a file path.</summary>
    public interface IPathResolver
    {
        string GetFullPath(string path);
    }

    /// <summary>Resolves a path against the process's current directory.</summary>
    public class RelativePathResolver : IPathResolver
    {
        public string GetFullPath(string path) => Path.GetFullPath(path);
    }

    public interface IFileReader
    {
        string GetFileContents(string fileName);
    }

    /// <summary>Reads an imported file from disk through its path resolver.</summary>
    public class FileReader : IFileReader
    {
        public FileReader() : this(new RelativePathResolver()) { }

        public FileReader(IPathResolver pathResolver)
        {
            PathResolver = pathResolver;
        }

        public IPathResolver PathResolver { get; set; }

        public string GetFileContents(string fileName) => File.ReadAllText(PathResolver.GetFullPath(fileName));
    }
}

namespace dotless.Core.Importers
{
    public interface IImporter
    {
        /// <summary>The @import paths met since the list was last cleared, as written in the source.</summary>
        List<string> Imports { get; }

        string Import(string path);
    }

    public class Importer : IImporter
    {
        public Importer() : this(new FileReader()) { }

        public Importer(IFileReader fileReader)
        {
            FileReader = fileReader;
        }

        public IFileReader FileReader { get; set; }

        public List<string> Imports { get; } = new List<string>();

        /// <summary>Reads the imported Less source and records the import.</summary>
        public string Import(string path)
        {
            Imports.Add(path);
            return FileReader.GetFileContents(path);
        }
    }
}

namespace dotless.Core.Abstractions
{
    /// <summary>Access to the current ASP.NET request, when there is one.</summary>
    public class Http
    {
        public HttpContextBase Context => HttpContext.Current == null ? null : new HttpContextWrapper(HttpContext.Current);
    }
}

namespace dotless.Core.Loggers
{
    using dotless.Core.Abstractions;

    public enum LogLevel { Debug = 1, Info = 2, Warn = 3, Error = 4 }

    public interface ILogger
    {
        void Log(LogLevel level, string message);
    }

    /// <summary>Writes messages at or above its level to the ASP.NET request trace.</summary>
    public class AspNetTraceLogger : ILogger
    {
        private readonly LogLevel _level;
        private readonly Http _http;

        public AspNetTraceLogger(LogLevel level, Http http)
        {
            _level = level;
            _http = http;
        }

        public void Log(LogLevel level, string message)
        {
            var trace = _http.Context?.Trace;
            if (level < _level || trace == null)
                return;
            if (level >= LogLevel.Warn)
                trace.Warn("dotless", message);
            else
                trace.Write("dotless", message);
        }
    }
}
