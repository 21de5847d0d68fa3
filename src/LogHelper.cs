using log4net;

namespace SymbolLookup
{
    public static class LogHelper
    {
        /// <summary>
        /// The logger named after the owner's type.
        /// </summary>
        public static ILog For(object owner)
        {
            return LogManager.GetLogger(owner.GetType());
        }
    }
}
