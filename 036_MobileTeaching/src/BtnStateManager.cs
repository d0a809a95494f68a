using StateManager.Interface;
using System;
using System.ComponentModel.Composition;
using System.Reflection;

namespace MobileTeaching
{
    public class BtnStateManager
    {
        /// <summary>
        /// Lazy builds the single instance on first access to Instance, so the plug-in assembly is
        /// loaded only then.
        /// </summary>
        private static Lazy<BtnStateManager> _instance = new Lazy<BtnStateManager>();
        public static BtnStateManager Instance { get { return _instance.Value; } }

        [Import(typeof(IButtonState))]
        private Lazy<IButtonState> _stateManager;
        public Lazy<IButtonState> StateManager { get { return _stateManager; } }
        public BtnStateManager()
        {
            // The catalog must be registered before composing, since ComposeParts builds its
            // container from the catalogs added so far.
            ComponentLoader.AddAssemblyCatalog(Assembly.Load("StateManager.Impl"));
            ComponentLoader.ComposeParts(this);
        }
    }
}
