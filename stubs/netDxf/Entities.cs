// Replacement for netDxf.Entities (netDxf is not served by the package registry).
using System.Collections.Generic;
using System.Linq;
using netDxf.Tables;

namespace netDxf.Entities
{
    /// <summary>
    /// In netDxf, Point is an entity derived from EntityObject; here it only holds a position, so
    /// it cannot be written or put in a document's entities.
    /// </summary>
    public class Point
    {
        public Vector3 Position { get; set; }
    }

    public abstract class EntityObject
    {
        /// <summary>
        /// Null by default here and written as layer "0"; netDxf's entities start on its default
        /// layer "0" rather than null.
        /// </summary>
        public Layer Layer { get; set; }

        internal string LayerName => Layer == null ? "0" : Layer.Name;

        /// <summary>
        /// Writes the entity with its handle, layer and subclass markers.
        /// </summary>
        internal abstract void Write(DxfWriter dxf);

        internal void WriteHead(DxfWriter dxf, string type, string subclass)
        {
            dxf.Write(0, type);
            dxf.Write(5, dxf.NextHandle());
            dxf.Write(100, "AcDbEntity");
            dxf.Write(8, LayerName);
            if (subclass != null)
            {
                dxf.Write(100, subclass);
            }
        }
    }

    public class Line : EntityObject
    {
        public Line(Vector3 startPoint, Vector3 endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        public Vector3 StartPoint { get; }
        public Vector3 EndPoint { get; }

        internal override void Write(DxfWriter dxf)
        {
            WriteHead(dxf, "LINE", "AcDbLine");
            dxf.Write(10, StartPoint);
            dxf.Write(11, EndPoint);
        }
    }

    public class Circle : EntityObject
    {
        public Circle(Vector3 center, double radius)
        {
            Center = center;
            Radius = radius;
        }

        public Vector3 Center { get; }
        public double Radius { get; }

        internal override void Write(DxfWriter dxf)
        {
            WriteHead(dxf, "CIRCLE", "AcDbCircle");
            dxf.Write(10, Center);
            dxf.Write(40, Radius);
        }
    }

    public enum MTextAttachmentPoint
    {
        TopLeft = 1,
        TopCenter = 2,
        MiddleLeft = 4,
        MiddleCenter = 5,
        MiddleRight = 6,
        BottomLeft = 7,
        BottomCenter = 8,
        BottomRight = 9,
    }

    public class MText : EntityObject
    {
        public MText(Vector3 position, double height)
        {
            Position = position;
            Height = height;
            AttachmentPoint = MTextAttachmentPoint.TopLeft;
            Normal = new Vector3(0, 0, 1);
            Value = "";
        }

        public Vector3 Position { get; }
        public double Height { get; }
        public MTextAttachmentPoint AttachmentPoint { get; set; }
        public string Value { get; set; }
        public TextStyle Style { get; set; }
        public Vector3 Normal { get; set; }

        /// <summary>
        /// Rotation in degrees.
        /// </summary>
        public double Rotation { get; set; }

        internal override void Write(DxfWriter dxf)
        {
            WriteHead(dxf, "MTEXT", "AcDbMText");
            dxf.Write(10, Position);
            dxf.Write(40, Height);
            dxf.Write(71, (int)AttachmentPoint);
            dxf.Write(1, Value);
            // A null Style is written as "Standard"; netDxf's MText starts with its default
            // Standard style instead of null.
            dxf.Write(7, Style == null ? "Standard" : Style.Name);
            dxf.Write(210, Normal);
            dxf.Write(50, Rotation);
        }
    }

    public class PolylineVertex
    {
        public PolylineVertex(double x, double y, double z)
        {
            Position = new Vector3(x, y, z);
        }

        public Vector3 Position { get; }
    }

    /// <summary>
    /// A 3D polyline.
    /// </summary>
    public class Polyline : EntityObject
    {
        public Polyline(IEnumerable<PolylineVertex> vertexes)
        {
            Vertexes = vertexes.ToList();
        }

        public Polyline(IEnumerable<Vector3> vertexes)
            : this(vertexes.Select(v => new PolylineVertex(v.X, v.Y, v.Z)))
        {
        }

        public List<PolylineVertex> Vertexes { get; }

        internal override void Write(DxfWriter dxf)
        {
            WriteHead(dxf, "POLYLINE", "AcDb3dPolyline");
            dxf.Write(66, 1);
            dxf.Write(10, new Vector3(0, 0, 0));
            dxf.Write(70, 8);
            foreach (var vertex in Vertexes)
            {
                WriteHead(dxf, "VERTEX", "AcDbVertex");
                dxf.Write(100, "AcDb3dPolylineVertex");
                dxf.Write(10, vertex.Position);
                dxf.Write(70, 32);
            }
            WriteHead(dxf, "SEQEND", null);
        }
    }
}
