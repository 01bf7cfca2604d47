using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Fenrevel.Core.App
{
    /// <summary>
    /// A part of an application, initialized once all parts added before it are.
    /// </summary>
    public interface IAppComponent
    {
        void Initialize() { }
    }

    /// <summary>
    /// Builds application components in the order they are added: each constructor takes the host
    /// services and components added before it, by type; Add initializes the new component at once.
    /// </summary>
    public sealed class AppComponents
    {
        private readonly List<object> _instances = new List<object>();

        /// <param name="services">Objects that constructors may ask for besides the components (the controller).</param>
        public AppComponents(params object[] services)
        {
            _instances.AddRange(services);
        }

        public T Add<T>() where T : IAppComponent
        {
            var constructor = typeof(T).GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                                       .OrderByDescending(c => c.GetParameters().Length)
                                       .First();
            var arguments = constructor.GetParameters().Select(p => Resolve(typeof(T), p.ParameterType)).ToArray();
            var component = (T)constructor.Invoke(arguments);
            _instances.Add(component);
            component.Initialize();
            return component;
        }

        private object Resolve(Type component, Type parameter) =>
            _instances.LastOrDefault(parameter.IsInstanceOfType)
            ?? throw new InvalidOperationException($"{component.Name} needs a {parameter.Name}, which no component added before it provides.");
    }

    /// <summary>
    /// Actions kept to be run together, in the order they were added.
    /// </summary>
    public sealed class ActionList
    {
        private readonly List<Action> _actions = new List<Action>();

        public void Add(Action action) => _actions.Add(action);

        public void InvokeAll() => _actions.ForEach(a => a());
    }

    /// <summary>
    /// Disposables kept to be disposed together, the last added first.
    /// </summary>
    public sealed class DisposeList : IDisposable
    {
        private readonly List<IDisposable> _disposables = new List<IDisposable>();

        public void Add(IDisposable disposable) => _disposables.Add(disposable);

        public void Dispose()
        {
            for (var i = _disposables.Count - 1; i >= 0; i--)
            {
                _disposables[i]?.Dispose();
            }

            _disposables.Clear();
        }
    }
}
