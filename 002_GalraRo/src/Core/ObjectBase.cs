using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace GalraRo.Core
{
    /// <summary>
    /// Base of the domain objects: the Fenix instance behind the object (DynamicInstance, or the
    /// name of its class) and the user messages gathered while it was loaded, and the row total of the page it came in.
    /// </summary>
    [Serializable]
    public class ObjectBase : ITransformable
    {
        [NonSerialized] private object _dynamicInstance;
        [NonSerialized] private bool _transforming;
        private List<string> _userMessages;

        [JsonIgnore, XmlIgnore, IgnoreDataMember]
        public virtual dynamic DynamicInstance
        {
            get => _dynamicInstance;
            set => _dynamicInstance = value;
        }

        [JsonIgnore, XmlIgnore, IgnoreDataMember]
        public virtual string DynamicInstanceClass { get; set; }

        [JsonIgnore, XmlIgnore, IgnoreDataMember]
        public virtual bool Transforming
        {
            get => _transforming;
            set => _transforming = value;
        }

        [JsonIgnore, XmlIgnore, IgnoreDataMember]
        public virtual IList<string> UserMessages => _userMessages ?? (_userMessages = new List<string>());

        /// <summary>
        /// Total of rows of the query that loaded this object as part of a page (the Fenix JSON
        /// carries it on each row).
        /// </summary>
        public virtual int RowsCount { get; set; }

        public virtual void AddUserMessage(string message)
        {
            if (!string.IsNullOrEmpty(message))
                UserMessages.Add(message);
        }

        public virtual void CleanUserMessage() => UserMessages.Clear();
    }
}
