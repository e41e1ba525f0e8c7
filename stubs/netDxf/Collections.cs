// Replacement for netDxf.Collections (netDxf is not served by the package registry).
using System.Collections.ObjectModel;
using netDxf.Tables;

namespace netDxf.Collections
{
    /// <summary>
    /// The document's layers, by name.
    /// </summary>
    public class Layers : KeyedCollection<string, Layer>
    {
        protected override string GetKeyForItem(Layer item)
        {
            return item.Name;
        }
    }
}
