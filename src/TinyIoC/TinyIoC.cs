/*
 * Provides a small dependency-injection container. Types are registered against an implementation,
 * and Resolve builds instances by reflection: it picks a constructor whose parameters are all
 * registered and resolves those parameters recursively. Singleton registrations keep the first
 * instance built and return it afterwards. Constructor lists and closed generic types are cached
 * in lock-guarded dictionaries owned by TinyIoCReflectionCache.
 */
namespace TinyIoC
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Reflection.Emit;

    //Disable StyleCop warnings
#pragma warning disable 1591
#pragma warning disable 1587
#pragma warning disable 1574
#pragma warning disable 1570
#pragma warning disable 1584
#pragma warning disable 1658
    #region TinyIoCAttributes
    /// <summary>
    /// Marks the constructor to be used for an automatic dependancy injection
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor, Inherited = false, AllowMultiple = false)]
    public sealed class TinyIoCConstructorAttribute : Attribute
    { }
    #endregion

    #region SafeDictionary
    /// <summary>
    /// Wraps a Dictionary so that each write and lookup runs under a lock on the inner dictionary;
    /// it offers only an indexer setter and TryGetValue, with no removal or enumeration.
    /// </summary>
    public class SafeDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _Dictionary = new Dictionary<TKey, TValue>();

        public TValue this[TKey key] { set { lock (_Dictionary) _Dictionary[key] = value; } }

        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (_Dictionary) return _Dictionary.TryGetValue(key, out value);
        }
    }
    #endregion

    #region TinyIoCResolutionException
    public class TinyIoCResolutionException : Exception
    {
        public TinyIoCResolutionException(Type type) : base("Unable to resolve type: " + type.FullName) { }
    }
    #endregion

    #region TinyIoCContainer
    public sealed class TinyIoCContainer
    {
        public static TinyIoCContainer Current { get; } = new TinyIoCContainer();

        private readonly SafeDictionary<Type, RegisterOptions> _RegisteredTypes = new SafeDictionary<Type, RegisterOptions>();

        public sealed class RegisterOptions
        {
            internal Type ImplementationType;
            internal bool Singleton;
            internal object Instance;

            /// <summary>
            /// Sets the flag on the options that Register just stored and returns them, so this
            /// call chains straight onto Register.
            /// </summary>
            public RegisterOptions AsSingleton()
            {
                Singleton = true;
                return this;
            }
        }

        public RegisterOptions Register<TRegisterType, TRegisterImplementation>()
        {
            // Registering the same service type again replaces the earlier options, including any
            // singleton instance already cached on them.
            return _RegisteredTypes[typeof(TRegisterType)] = new RegisterOptions { ImplementationType = typeof(TRegisterImplementation) };
        }

        public RegisterOptions Register<TRegisterType>() => Register<TRegisterType, TRegisterType>();

        public ResolveType Resolve<ResolveType>() => (ResolveType)Resolve(typeof(ResolveType));

        private object Resolve(Type type)
        {
            // Fails for any type that was never registered, including a concrete type passed to
            // Resolve directly.
            if (!_RegisteredTypes.TryGetValue(type, out var registration))
                throw new TinyIoCResolutionException(type);
            if (registration.Instance != null)
                return registration.Instance;

            // Constructors arrive ordered by parameter count, largest first, so the first one
            // whose parameter types are all registered wins. For example, with constructors
            // (IApiService, IDialer) and (), and only IApiService registered, the two-parameter
            // constructor is skipped and the parameterless one is used. The check only asks
            // whether a registration exists, not whether it can itself be resolved.
            var constructor = TinyIoCReflectionCache.GetUsableConstructors(registration.ImplementationType)
                .FirstOrDefault(ctor => ctor.GetParameters().All(parameter => _RegisteredTypes.TryGetValue(parameter.ParameterType, out _)))
                ?? throw new TinyIoCResolutionException(type);
            var instance = constructor.Invoke(constructor.GetParameters().Select(parameter => Resolve(parameter.ParameterType)).ToArray());
            // The assignment both caches and returns the new instance for singletons; other
            // registrations get a fresh instance on every call.
            return registration.Singleton ? registration.Instance = instance : instance;
        }
    }
    #endregion

    #region TinyIoCReflectionCache
    /// <summary>
    /// Now separated into a static class to facilitate setting default reflection constructor per type.
    /// </summary>
    public static class TinyIoCReflectionCache
    {
        private static readonly SafeDictionary<Type, ConstructorInfo[]> _UsableConstructors = new SafeDictionary<Type, ConstructorInfo[]>();

        private static readonly SafeDictionary<string, Type> _GenericTypes = new SafeDictionary<string, Type>();

        /// <summary>
        /// Determine the constructors for a type.  Constructors flagged with TinyIoCConstructorAttribute will
        /// return a collection containing only those constructors.  Otherwise the constructors with the
        /// most parameters are returned.
        /// </summary>
        /// <param name="type">Type to return contructors for.</param>
        public static IEnumerable<ConstructorInfo> GetUsableConstructors(Type type)
        {
            var ctor = default(ConstructorInfo[]);

            if (_UsableConstructors.TryGetValue(type, out ctor))
            {
                //If we've found constructors load it up.
                return ctor;
            }
            else
            {
                // Keeps public, internal and protected internal constructors; private and
                // protected ones are left out.
                var constructors = from ctorItem in type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                                   where !ctorItem.IsPrivate
                                   where !ctorItem.IsFamily
                                   select ctorItem;

                // When any constructor carries TinyIoCConstructorAttribute, only those
                // constructors remain candidates.
                var ctorWithAttrs = constructors.Where(x => x.GetCustomAttributes(typeof(TinyIoCConstructorAttribute), false).Length > 0).ToList();
                if(ctorWithAttrs.Any())
                {
                    constructors = ctorWithAttrs;
                }

                ctor = constructors.OrderByDescending(ctorItem => ctorItem.GetParameters().Length).ToArray();

                // The result is cached per type, so later calls reuse it. An empty array is cached
                // as well, and Resolve then throws.
                _UsableConstructors[type] = ctor;
                return ctor;
            }
        }

        #region Utility
        internal static Type GetGenericImplementationType(Type typeToConstruct, Type requestedType)
        {
            // The cache key joins both full names. With a null requestedType the key ends in a
            // bare colon, but nothing is ever cached under it because that case throws below.
            string key = typeToConstruct.FullName + ":" + requestedType?.FullName;
            var result = default(Type);

            if (_GenericTypes.TryGetValue(key, out result)) return result;

            Type[] arguments;

            if (requestedType == null || !requestedType.IsGenericType || (arguments = requestedType.GetGenericArguments()).Length == 0)
                throw new TinyIoCResolutionException(typeToConstruct);

            // Closes the open generic typeToConstruct over the requested type's arguments; a
            // requested type with the single argument int yields typeToConstruct closed over int.
            result = typeToConstruct.MakeGenericType(arguments);
            _GenericTypes[key] = result;

            return result;

        }
        #endregion
    }
    #endregion
}
#pragma warning restore 1591
#pragma warning restore 1587
#pragma warning restore 1574
#pragma warning restore 1570
#pragma warning restore 1584
