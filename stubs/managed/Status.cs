// Stands in for Microsoft.WindowsMobile.Status (the device's system state notifications). The code
// names only the namespace, in using directives; a namespace needs a type to exist, so the stand-in
// declares the namespace's state class and nothing of it.
namespace Microsoft.WindowsMobile.Status
{
    public sealed class SystemState
    {
    }
}
