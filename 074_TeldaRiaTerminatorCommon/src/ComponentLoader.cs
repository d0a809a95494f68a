/*
 * Collects MEF catalogs given directly, read from a directory or loaded from an assembly file.
 * ComposeServiceParts then merges them into one container and fills the imports of the objects
 * passed in, so catalogs must be added before that call.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;

namespace TeldaRia.Terminator.Common {
    public class ComponentLoader {
        private List<ComposablePartCatalog> _composableParts;

        public ComponentLoader() {
            _composableParts = new List<ComposablePartCatalog>();
        }

        /// <summary>
        /// Each catalog is appended, and duplicates are kept.
        /// </summary>
        public void AddCatalog(System.ComponentModel.Composition.Primitives.ComposablePartCatalog catalog) {
            _composableParts.Add(catalog);
        }

        public void AddDirectoryCatalog(string directory) {
            AddCatalog(new DirectoryCatalog(directory));
        }

        public void AddAssemblyCatalog(string assembly) {
            AddCatalog(new AssemblyCatalog(assembly));
        }

        /// <summary>
        /// The aggregate is built from the catalogs held at call time, so catalogs added later only
        /// apply to the next call, which makes a new container.
        /// </summary>
        public void ComposeServiceParts(params object[] attributedParts) {
            var aggre = new AggregateCatalog(_composableParts);
            var container = new CompositionContainer(aggre);
            AttributedModelServices.ComposeParts(container, attributedParts);
        }
    }//C
}//Ns
