/*
 * Implements Spring.NET's IDbProvider on top of the SqlClient types. The first construction in the
 * process writes an XML object definition that registers this class under the given id. It then
 * points DbProviderFactory's additional resource name at that file, and a static flag keeps later
 * instances from repeating this. CreateConnection builds a SqlConnection from ConnectionString,
 * optionally rewritten by a shared static adapter, and keeps it. CreateCommand draws commands from
 * that kept connection, so CreateConnection must run first on the same instance.
 */
using System;
using System.IO;
using Spring.Data.Common;
using System.Data;
using System.Data.SqlClient;


namespace GalraRo.Spring.Data
{
    public class DBProviderAdapter : IDbProvider
    {

        /// <summary>
        /// {0} receives this class's full type name and {1} the object id; singleton="false" makes
        /// the container create a new provider on each request.
        /// </summary>
        private const string dbConfig = @"<?xml version=""1.0"" encoding=""utf-8"" ?><objects xmlns=""http://www.springframework.net""> <object id=""{1}"" type=""{0}"" singleton=""false"" /></objects>";
        
        /// <summary>
        /// Static, so the file is written once per process, by whichever instance is constructed
        /// first; later ids passed to the constructor are ignored.
        /// </summary>
        private static bool Loaded = false;
        
        /// <summary>
        /// Uses "dbAdditionalProvider" as the object id when none is given.
        /// </summary>
        public DBProviderAdapter()
            :this("dbAdditionalProvider")
        {
        }

        public DBProviderAdapter(string dbProviderFactory)
        {
            if (!Loaded)
            {
                // The relative path resolves against the current working directory, which is where
                // the file URI set below also looks.
                if (File.Exists(".\\dbAdditionalProvider.xml"))
                    File.Delete(".\\dbAdditionalProvider.xml");
                
                File.WriteAllText(".\\dbAdditionalProvider.xml", string.Format(dbConfig, typeof(DBProviderAdapter).FullName, dbProviderFactory));
                DbProviderFactory.DBPROVIDER_ADDITIONAL_RESOURCE_NAME = "file://dbAdditionalProvider.xml";
                Loaded = true;
            }
        }

        /// <summary>
        /// Static backing field: assigning Adapter on any instance changes the connection strings
        /// produced by every instance.
        /// </summary>
        private static IConnectionStringAdapter adapter;
        public IConnectionStringAdapter Adapter
        {
            get { return DBProviderAdapter.adapter; }
            set { DBProviderAdapter.adapter = value; }
        }

        /// <summary>
        /// Per-instance, holding the connection most recently returned by CreateConnection; it
        /// stays null until that call, and CreateCommand fails before then.
        /// </summary>
        private IDbConnection connection;
        public IDbCommand CreateCommand()
        {
            var c = connection.CreateCommand();
            return c;
        }

        public object CreateCommandBuilder()
        {
            return new SqlCommandBuilder();
        }

        public IDbConnection CreateConnection()
        {
            string cs = this.ConnectionString;
            // Without an adapter the configured ConnectionString is used unchanged.
            if (Adapter != null)
                cs = Adapter.GetConnectionString(cs);
            connection = new SqlConnection(cs);
            return connection;
        }

        public IDbDataAdapter CreateDataAdapter()
        {
            return new SqlDataAdapter();
        }

        public IDbDataParameter CreateParameter()
        {
            return new SqlParameter();
        }

        /// <summary>
        /// For example, "id" becomes "@id", matching the parameter prefix declared in the
        /// metadata below.
        /// </summary>
        public string CreateParameterName(string name)
        {
            return String.Format("@{0}", name);
        }

        /// <summary>
        /// For example, "ids" becomes "__list_ids".
        /// </summary>
        public string CreateParameterNameForCollection(string name)
        {
            return String.Format("__list_{0}", name);
        }

        public IDbMetadata DbMetadata
        {
            get {
                // Describes SqlClient to Spring: the concrete ADO.NET types, "@" as parameter
                // prefix, SqlException as the error type, and an expression reading the number of
                // the first error.
                return new DbMetadata(
                        "AdditionalSqlClientMetaData",
                        GetType().Assembly.FullName,
                        typeof(SqlConnection),
                        typeof(SqlCommand),
                        typeof(SqlParameter),
                        typeof(SqlDataAdapter),
                        typeof(SqlCommandBuilder),
                        "DeriveParameters",
                        typeof(SqlParameter),
                        "DBType",
                        "IsNullable",
                        "@",
                        typeof(SqlException),
                        true,
                        true,
                        true,
                        "Errors[0].Number.ToString()");
            }
        }

        public string ExtractError(Exception e)
        {
            return e.Message;
        }

        /// <summary>
        /// Only SqlException counts; any other exception type returns false.
        /// </summary>
        public bool IsDataAccessException(Exception e)
        {
            return e is SqlException;
        }

        public string ConnectionString { get; set; }
    }
}
