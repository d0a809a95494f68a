/*
 * Lazily created singleton that registers the StateManager.Impl assembly with the shared
 * PartLoader and composes itself. It exposes the imported IButtonState as a Lazy, so the
 * implementation is created only when Value is first read.
 */
using StateManager.Interface;
using System;
using System.ComponentModel.Composition;
using System.Reflection;

namespace TeldaRia.Core.Common
{
    public class ButtonStateManager
    {
        private static Lazy<ButtonStateManager> _instance = new Lazy<ButtonStateManager>();
        public static ButtonStateManager Instance { get { return _instance.Value; } }

        [Import(typeof(IButtonState))]
        private Lazy<IButtonState> _stateManager;
        public Lazy<IButtonState> StateManager { get { return _stateManager; } }
        public ButtonStateManager()
        {
            PartLoader.AddAssemblyCatalog(Assembly.Load("StateManager.Impl"));
            PartLoader.ComposeParts(this);
        }
    }
}
