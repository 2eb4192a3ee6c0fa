using System;

namespace GalraRo.Core.Enums
{
    /// <summary>
    /// On an enum member: Value is the code stored for it (database, text), Description the text
    /// shown to users.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class StringValueAttribute : Attribute
    {
        public StringValueAttribute()
        {
        }

        public StringValueAttribute(string value)
        {
            Value = value;
        }

        public StringValueAttribute(string value, string description)
        {
            Value = value;
            Description = description;
        }

        public string Value { get; set; }
        public string Description { get; set; }
    }
}
