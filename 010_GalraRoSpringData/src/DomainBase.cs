/*
 * Abstract domain bases give entities static access to a repository, and in one variant a rules
 * object, resolved lazily from ObjectFactory on first read or assigned through the setter. Static
 * fields of a generic class exist once per closed type, so each set of type arguments caches its
 * own repository. DomainBaseGeneric forwards persistence calls to the repository, casting this to
 * T, and flushes right after Delete and SaveOrUpdate. DomainBaseRepository hides Repository with
 * its own field, while the inherited methods keep using the base field.
 */
using System;
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;

namespace GalraRo.Spring.Data
{
    [Serializable]
    public abstract class DomainBaseGeneric<T, R, Key> : ObjectBase
        where R : class, IRepositoryBase<T>
    {

        [NonSerialized]
        private static R _repository;

        public static R Repository
        {
            // If GetObject returns null, nothing is cached and the lookup repeats on the next
            // read.
            get { return _repository ?? (_repository = ObjectFactory.GetObject<R>()); }
            set { _repository = value; }
        }

        public virtual object As(Type type)
        {
            // Convert.ChangeType returns this unchanged when type is already its runtime type;
            // other targets need IConvertible or throw InvalidCastException.
            return Convert.ChangeType(this, type);
        }

        public virtual void Delete()
        {
            // The cast through object is required because this cannot convert to T directly; it
            // throws InvalidCastException when the instance is not a T.
            Repository.Delete((T)(object)this);
            Repository.Flush();
        }

        public virtual void Flush()
        {
            Repository.Flush();
        }

        public virtual T Get(Key codigo)
        {
            return Repository.Get(this.GetType(), codigo);
        }

        public virtual bool Is(Type type)
        {
            // Exact runtime type match: a subclass of type returns false.
            return (this.GetType() == type);
        }

        public virtual void Load(Key codigo)
        {
            Repository.Load((T)(object)this, codigo);
        }

        public virtual IList<T> LoadAll()
        {
            return Repository.LoadAll();
        }

        public virtual void SaveOrUpdate()
        {
            Repository.SaveOrUpdate((T)(object)this);
            Repository.Flush();
        }
    }

    [Serializable]
    public abstract class DomainBaseRepository<T, R> : DomainBaseGeneric<T, R, int>
        where R : class, IRepositoryBase<T>
    {

        [NonSerialized]
        private static R _repository;

        /// <summary>
        /// Hides the base property, so a repository set here is not seen by Delete, Get, Load or
        /// SaveOrUpdate, which read the base class's field.
        /// </summary>
        public static new R Repository
        {
            get { return _repository ?? (_repository = ObjectFactory.GetObject<R>()); }
            set { _repository = value; }
        }

    }

    [Serializable]
    public abstract class DomainBase<T, R, RE> : ObjectBase
        where R : class
        where RE : class
    {
        [NonSerialized]
        private static RE _rules;
        [NonSerialized]
        private static R _repository;

        public static R Repository
        {
            get { return _repository ?? (_repository = ObjectFactory.GetObject<R>()); }
            set { _repository = value; }
        }

        public static RE Rules
        {
            // Resolved independently of Repository, so either can be replaced through its setter
            // without affecting the other.
            get { return _rules ?? (_rules = ObjectFactory.GetObject<RE>()); }
            set { _rules = value; }
        }

        protected DomainBase()
        {
        }

        protected DomainBase(object dynamicInstance)
        {
            this.DynamicInstance = dynamicInstance;
        }

        protected DomainBase(string dynamicInstanceClass)
        {
            this.DynamicInstanceClass = dynamicInstanceClass;
        }

    }

    [Serializable]
    public abstract class DomainBaseNoRules<T, R> : ObjectBase
        where R : class
    {
        [NonSerialized]
        private static R _repository;

        public static R Repository
        {
            get { return _repository ?? (_repository = ObjectFactory.GetObject<R>()); }
            set { _repository = value; }
        }

        protected DomainBaseNoRules()
        {
        }

        protected DomainBaseNoRules(object dynamicInstance)
        {
            this.DynamicInstance = dynamicInstance;
        }
    }

    /// <summary>
    /// CreateConnection in DBProviderAdapter passes its configured string through this and connects
    /// with whatever is returned.
    /// </summary>
    public interface IConnectionStringAdapter
    {
        string GetConnectionString(string cs);
    }
}
