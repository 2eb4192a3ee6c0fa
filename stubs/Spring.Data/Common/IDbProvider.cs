// Stand-in for Spring.NET's Spring.Data.Common.IDbProvider, IDbMetadata, DbMetadata and DbProviderFactory:
// the members GalraRo.Spring.Data.DBProviderAdapter implements and sets.
using System;
using System.Data;

namespace Spring.Data.Common
{
    public interface IDbProvider
    {
        IDbCommand CreateCommand();
        object CreateCommandBuilder();
        IDbConnection CreateConnection();
        IDbDataAdapter CreateDataAdapter();
        IDbDataParameter CreateParameter();
        string CreateParameterName(string name);
        string CreateParameterNameForCollection(string name);
        IDbMetadata DbMetadata { get; }
        string ExtractError(Exception e);
        bool IsDataAccessException(Exception e);
        string ConnectionString { get; set; }
    }

    public interface IDbMetadata
    {
        string ProductName { get; }
    }

    /// <summary>Describes an ADO.NET provider: its name, assembly, types and naming conventions.</summary>
    public class DbMetadata : IDbMetadata
    {
        public DbMetadata(string productName, string assemblyName, Type connectionType, Type commandType,
                          Type parameterType, Type dataAdapterType, Type commandBuilderType,
                          string commandBuilderDeriveParametersMethod, Type parameterDbType,
                          string parameterDbTypeProperty, string parameterIsNullableProperty,
                          string parameterNamePrefix, Type exceptionType, bool useParameterNamePrefixInParameterCollection,
                          bool useParameterPrefixInSql, bool bindByName, string errorCodeExceptionExpression)
        {
            // Every argument but productName is discarded, and IDbMetadata exposes only
            // ProductName, whereas Spring.NET's DbMetadata keeps and exposes the provider types,
            // parameter prefix and other settings.
            ProductName = productName;
        }

        public string ProductName { get; }
    }

    public static class DbProviderFactory
    {
        /// <summary>Resource (e.g. "file://x.xml") with additional provider object definitions.</summary>
        public static string DBPROVIDER_ADDITIONAL_RESOURCE_NAME;
    }
}
