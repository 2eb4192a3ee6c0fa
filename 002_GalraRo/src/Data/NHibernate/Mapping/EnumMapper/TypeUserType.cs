/*
 * Maps text columns to immutable values for NHibernate. The base class reads and writes one string
 * column and leaves only the text conversion to subclasses: TypeUserType stores enum codes through
 * EnumHelper, and SimNaoType stores booleans.
 */
using System;
using System.Data;
using System.Data.Common;
using GalraRo.Core.Enums;
using NHibernate.Engine;
using NHibernate.SqlTypes;
using NHibernate.UserTypes;

namespace GalraRo.Data.NHibernate.Mapping.EnumMapper
{
    /// <summary>
    /// Base of the NHibernate types that store an immutable value as text.
    /// </summary>
    public abstract class TextUserType : IUserType
    {
        public SqlType[] SqlTypes => new SqlType[] { new StringSqlType() };
        public abstract Type ReturnedType { get; }
        /// <summary>
        /// Values are immutable, so the cache and copy members below return the same instance
        /// instead of copying it.
        /// </summary>
        public bool IsMutable => false;

        protected abstract object FromText(string text);
        protected abstract string ToText(object value);

        public object NullSafeGet(DbDataReader rs, string[] names, ISessionImplementor session, object owner)
        {
            var valor = rs[names[0]];
            // Padded text from a fixed-width column is trimmed first, so "S " reads as "S". Null
            // and DBNull give null without calling FromText.
            return valor == null || valor is DBNull ? null : FromText(valor.ToString().Trim());
        }

        public void NullSafeSet(DbCommand cmd, object value, int index, ISessionImplementor session) =>
            cmd.Parameters[index].Value = value == null ? (object)DBNull.Value : ToText(value);

        public new bool Equals(object x, object y) => object.Equals(x, y);
        public int GetHashCode(object x) => x?.GetHashCode() ?? 0;
        public object DeepCopy(object value) => value;
        public object Replace(object original, object target, object owner) => original;
        public object Assemble(object cached, object owner) => cached;
        public object Disassemble(object value) => value;
    }

    /// <summary>
    /// Stores an enum as its StringValue code.
    /// </summary>
    public class TypeUserType<TEnum> : TextUserType where TEnum : struct
    {
        public override Type ReturnedType => typeof(TEnum);
        protected override object FromText(string text) => EnumHelper.GetItemByValue(typeof(TEnum), text);
        protected override string ToText(object value) => EnumHelper.GetItemValue(value);
    }

    /// <summary>
    /// Stores a bool as "S" or "N".
    /// </summary>
    public class SimNaoType : TextUserType
    {
        public override Type ReturnedType => typeof(bool);
        /// <summary>
        /// Any text but S, including N, an empty string or any other letter, reads as false.
        /// </summary>
        protected override object FromText(string text) => string.Equals(text, "S", StringComparison.OrdinalIgnoreCase);
        protected override string ToText(object value) => (bool)value ? "S" : "N";
    }
}
