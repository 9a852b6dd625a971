using System.ComponentModel;
namespace Keysight.Infiniium.Apps.UsbTypeCIaController.CP2110Driver
{
    /// <summary>
    /// Driver namespace.
    /// </summary>
    [Browsable(false)]
    public class NamespaceDoc
    {
    }
}
