using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalraRo.Core.Security.Credentials
{
    /// <summary>
    /// Credential of a signed-in user: identity, session and named values (OidUsuario, OidFilial,
    /// CodigoFilial, Estacao ...) added at sign-in. It travels as a WCF message header and as
    /// JSON, so the named values are carried as JSON text.
    /// </summary>
    [DataContract]
    public class UserCredential
    {
        private Dictionary<string, object> _values = new Dictionary<string, object>();

        [DataMember] public int Id { get; set; }
        [DataMember] public string Login { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string Password { get; set; }
        [DataMember] public string Token { get; set; }
        [DataMember] public int SessionId { get; set; }
        [DataMember] public IList<PermissaoCredential> Permissoes { get; set; }

        [IgnoreDataMember]
        public int OidUsuario => GetData<int>("OidUsuario");

        [IgnoreDataMember]
        public bool BarraLateralFixada
        {
            get => GetData<bool>("BarraLateralFixada");
            set => _values["BarraLateralFixada"] = value;
        }

        [IgnoreDataMember]
        public bool MenuTotalFixado
        {
            get => GetData<bool>("MenuTotalFixado");
            set => _values["MenuTotalFixado"] = value;
        }

        /// <summary>
        /// The named values read as members: Data.OidUsuario, Data.CodigoFilial; a missing name
        /// reads as null.
        /// </summary>
        [IgnoreDataMember, JsonIgnore]
        public dynamic Data => new CredentialData(_values);

        [JsonProperty("Data", ObjectCreationHandling = ObjectCreationHandling.Replace), IgnoreDataMember]
        private Dictionary<string, object> Values
        {
            get => _values;
            set => _values = Normalize(value);
        }

        [DataMember(Name = "Data"), JsonIgnore]
        private string ValuesJson
        {
            get => JsonConvert.SerializeObject(_values);
            set => _values = Normalize(JsonConvert.DeserializeObject<Dictionary<string, object>>(value ?? "{}"));
        }

        /// <summary>
        /// The first value stored under a name wins.
        /// </summary>
        public void AddData(string name, object value)
        {
            if (_values == null) _values = new Dictionary<string, object>();
            if (!_values.ContainsKey(name)) _values.Add(name, value);
        }

        public T GetData<T>(string name)
        {
            object value = null;
            if (_values == null || !_values.TryGetValue(name, out value) || value == null)
                return default(T);
            if (value is T typed) return typed;
            if (value is JToken token) return token.ToObject<T>();
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type.IsEnum) return (T)Enum.ToObject(type, value);
            return (T)Convert.ChangeType(value, type);
        }

        [OnDeserializing]
        private void OnDeserializing(StreamingContext context) => _values = new Dictionary<string, object>();

        /// <summary>
        /// JSON gives whole numbers as long; those that fit are kept as int, as they were added.
        /// </summary>
        private static Dictionary<string, object> Normalize(Dictionary<string, object> values) =>
            (values ?? new Dictionary<string, object>()).ToDictionary(
                kv => kv.Key,
                kv => kv.Value is long l && l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : kv.Value);

        private class CredentialData : DynamicObject
        {
            private readonly Dictionary<string, object> _values;

            public CredentialData(Dictionary<string, object> values) => _values = values;

            public override bool TryGetMember(GetMemberBinder binder, out object result)
            {
                _values.TryGetValue(binder.Name, out result);
                return true;
            }

            public override bool TrySetMember(SetMemberBinder binder, object value)
            {
                _values[binder.Name] = value;
                return true;
            }
        }
    }

    /// <summary>
    /// One permission of the user: a feature, an action of it and whether it is allowed.
    /// </summary>
    [DataContract]
    public class PermissaoCredential
    {
        [DataMember] public string SiglaFuncionalidade { get; set; }
        [DataMember] public string SiglaAcao { get; set; }
        [DataMember] public bool? Permitido { get; set; }
    }
}
