/*
 * A launch request for RunAsAdministrator: an executable path and its argument string.
 */
namespace TeldaRia.Core.Common.UAC
{
   public struct RoutingServiceParameter
    {
        public string FileFullName { get; set; }
        public string Arguments { get; set; }
    }
}
