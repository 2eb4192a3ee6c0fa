// Stands in for SQL Server's T-SQL: NHibernate's Npgsql driver, rewriting each command's T-SQL into PostgreSQL.
using System.Data;
using System.Data.Common;
using NHibernate.SqlCommand;
using NHibernate.SqlTypes;

namespace TSqlDriver
{
    /// <summary>
    /// The program's database driver (the <c>driver</c> setting): NHibernate's <see cref="NHibernate.Driver.NpgsqlDriver"/>
    /// whose commands have their T-SQL forms turned into PostgreSQL by <see cref="TSqlRewriter"/> before they run.
    /// </summary>
    public class TSqlNpgsqlDriver : NHibernate.Driver.NpgsqlDriver
    {
        public override DbCommand GenerateCommand(CommandType type, SqlString sqlString, SqlType[] parameterTypes)
        {
            var command = base.GenerateCommand(type, sqlString, parameterTypes);
            command.CommandText = TSqlRewriter.Rewrite(command.CommandText);
            return command;
        }
    }
}
