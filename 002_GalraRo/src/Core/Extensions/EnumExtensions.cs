using System;
using GalraRo.Core.Enums;

namespace GalraRo.Core.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Stored code of the member (its StringValue), as EnumHelper.GetItemValue gives it.
        /// </summary>
        public static string GetItemValue(this Enum value) => EnumHelper.GetItemValue(value);
    }
}
