/*
 * Keeps layers keyed by name. AddLayer creates a colored layer and, like Dictionary.Add, throws on
 * a duplicate name.
 */
using System.Collections.Generic;
using netDxf.Tables;
using netDxf;

namespace Dorlevel.GGDxfDrawerLib {
    public class LayerBook : Dictionary<string, Layer> {
        public void AddLayer(string layerName, AciColor layerColor) {
            var layer = new Layer(layerName);
            layer.Color = layerColor;
            this.Add(layerName, layer);
        }
    }
}
