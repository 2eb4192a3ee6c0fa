using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace GalraRo.Core
{
    /// <summary>
    /// Base of the contracts that Transform fills from domain objects (see MapAttribute).
    /// </summary>
    [Serializable]
    public class ContractBase : ITransformable
    {
        [NonSerialized] private bool _transforming;

        [JsonIgnore, XmlIgnore, IgnoreDataMember]
        public virtual bool Transforming
        {
            get => _transforming;
            set => _transforming = value;
        }
    }
}
