using System;
using System.Linq;
using System.Reflection;

namespace GalraRo.Core.Enums
{
    /// <summary>
    /// Reads the StringValue of enum members. A member without a Value is stored as its number.
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// Description of the named member; its name when it has none.
        /// </summary>
        public static string GetItemDescription(Type enumType, string memberName)
        {
            var campo = enumType.GetField(memberName, BindingFlags.Public | BindingFlags.Static);
            return campo?.GetCustomAttribute<StringValueAttribute>()?.Description ?? memberName;
        }

        /// <summary>
        /// Stored code of the member (a boxed nullable enum too); null for null.
        /// </summary>
        public static string GetItemValue(object value)
        {
            if (value == null) return null;
            var campo = value.GetType().GetField(value.ToString(), BindingFlags.Public | BindingFlags.Static);
            return campo?.GetCustomAttribute<StringValueAttribute>()?.Value
                   ?? Convert.ToInt64(value).ToString();
        }

        /// <summary>
        /// The member (boxed) whose stored code is value; null when none is.
        /// </summary>
        public static object GetItemByValue(Type enumType, string value)
        {
            enumType = Nullable.GetUnderlyingType(enumType) ?? enumType;
            return Enum.GetValues(enumType).Cast<object>().FirstOrDefault(item => GetItemValue(item) == value);
        }

        public static char GetCharValue(Enum value) => GetItemValue(value)[0];
    }
}
