/*
 * Message shapes exchanged over the event channel. The lowercase property names are meant to match
 * JSON keys through Newtonsoft's default mapping. The base class carries type, error and result.
 * Each subclass except NavigatePresenter pins type to a fixed name by overriding its getter.
 */
using Newtonsoft.Json;

namespace TeldaRia.App.WhiteBoard
{
    public class SSEMsg
    {
        public virtual string type
        {
            get;
            set;
        }

        public string error
        {
            get;
            set;
        }

        public string result
        {
            get;
            set;
        }
    }

    public class SetRemoteKey : SSEMsg
    {
        /// <summary>
        /// Only the getter is overridden. Assigning type still stores into the base setter, but
        /// reading it always yields "SetRemoteKey".
        /// </summary>
        public override string type { get => "SetRemoteKey"; }

        public string value
        {
            get; set;
        }
    }

    public class Presenter:SSEMsg
    {
        public override string type { get => "Presenter"; }

        public string id
        {
            get;
            set;
        }

        public string fileName
        {
            get;
            set;
        }

        /// <summary>
        /// These are nullable, so counts or pages missing from the message stay null instead of
        /// becoming 0.
        /// </summary>
        public int? pageCount
        {
            get;
            set;
        }

        public int? currentPage
        {
            get;
            set;
        }

        public string changed
        {
            get;
            set;
        }
    }

    public class NavigatePresenter:SSEMsg
    {
        /// <summary>
        /// type is not overridden here, so it reads null unless it is set explicitly.
        /// </summary>
        public string id
        {
            get;
            set;
        }

        public int? targetPage
        {
            get;
            set;
        }

        public string direction
        {
            get;
            set;
        }
    }
}
