/*
 * Draws a set of timestamped point profiles as a 3D DXF drawing, using the layers, origin and
 * scale settings of the DxfDrawer base. Draw first builds the axis frame, sized from the farthest
 * horizontal point distance: a top and a bottom circle with cross lines, eight vertical edges and
 * depth labels. It then adds each datum. Depth is drawn downward by negating Z, horizontal values
 * are multiplied by ScaleXY and vertical ones by ScaleZ.
 */
using netDxf;
using netDxf.Entities;
using netDxf.Header;
using netDxf.Tables;
using netDxf.Units;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;

namespace Dorlevel.GGDxfDrawerLib.Dist
{
    public class DistDxfDrawer : DxfDrawer
    {
        public AciColor DefaultLineColor { get; set; }
        public AciColor ReferenceDataLineColor { get; set; }
        public AciColor AxisLineColor { get; set; }
        public AciColor AxisTextColor { get; set; }
        public Length AxisTextHeight { get; set; }
        public DistDataSet DataSet { get; set; }
        public Length DrawDepth { get; set; }
        public DistDxfDrawer(DistDataSet dataSet) : base(new Point())
        {
            DataSet = dataSet;
        }

        /// <summary>
        /// DrawAxis looks up the text and axis layers by name, so they must exist before it runs.
        /// The axis layer is made partly transparent.
        /// </summary>
        protected override void Init()
        {
            DefaultLineColor = AciColor.Default;
            ReferenceDataLineColor = AciColor.Cyan;
            AxisLineColor = AciColor.Yellow;
            AxisTextColor = AciColor.Default;

            AxisTextHeight = Length.FromMM(100);

            // Layer
            Layers.AddLayer("テキスト", AciColor.Yellow);
            Layers.AddLayer("軸", AciColor.DarkGray);
            Layers["軸"].Transparency = Transparency.FromCadIndex(40);
        }

        protected override void Draw(DxfDocument doc)
        {
            // Axis
            DrawAxis(doc);

            DrawData(doc);
        }

        /// <summary>
        /// Each datum gets a layer named from its timestamp to the minute, and data within the same
        /// minute share the first one's layer. A layer is visible only when the last datum creates
        /// it, so normally just the newest measurement shows. Each point adds a horizontal line out
        /// from the depth axis at its own depth, and a polyline joins the points in order.
        /// </summary>
        private void DrawData(DxfDocument doc)
        {
            int i = 0;
            foreach (DistMeasureDatum datum in DataSet.DataSource)
            {
                string layerName = datum.TimeStamp.ToString("yyyy年MM月dd日 HH時mm分");
                if (!doc.Layers.Contains(layerName))
                {
                    Layer layer = new Layer(layerName);
                    layer.IsVisible = (i == DataSet.DataSource.Count - 1);
                    doc.Layers.Add(layer);
                }

                List<PolylineVertex> vertexes = new List<PolylineVertex>();
                foreach (var point in datum.Points)
                {
                    var z = -point.Z * ScaleZ;
                    var x = point.X * ScaleXY;
                    var y = point.Y * ScaleXY;
                    Line line = new Line(new Vector3(0, 0, z), new Vector3(x, y, z));
                    line.Layer = doc.Layers[layerName];
                    doc.Entities.Add(line);

                    vertexes.Add(new PolylineVertex(x, y, z));
                }

                Polyline polyline = new Polyline(vertexes);
                polyline.Layer = doc.Layers[layerName];
                doc.Entities.Add(polyline);
                i++;
            }
        }

        protected void DrawAxis(DxfDocument doc)
        {          
            // DrawDepth is taken in millimetres, and the depth axis runs from 0 down to −d·ScaleZ.
            var d = DrawDepth.MM;

            // Z軸
            Line zAxis = new Line(new Vector3(0, 0, 0), new Vector3(0, 0, -d * ScaleZ));
            zAxis.Layer = Layers["軸"];
            doc.Entities.Add(zAxis);

            // maxDistance is the largest horizontal distance of any point from the Z axis; it
            // stays 0 when there are no points.
            double maxDistance = 0;
            foreach (var datum in DataSet.DataSource)
            {
                foreach (var point in datum.Points)
                {
                    maxDistance = Math.Max(maxDistance, Math.Sqrt(point.X * point.X + point.Y * point.Y));
                }
            }

            TextStyle textStyle = new TextStyle("Arial", "Arial.ttf");
            doc.TextStyles.Add(textStyle);

            var radMajorUnit = 10.0;
            // The circle radius rounds maxDistance up to a multiple of 10 (23.4 becomes 30) and is
            // then multiplied by ScaleXY.
            var r = Math.Ceiling(maxDistance / radMajorUnit) * radMajorUnit;
            var r2 = r * ScaleXY;

            var textHeight1 = r2 / 5;
            var textHeight2 = MajorUnitZ.MM * ScaleZ / 6;
            // Text uses the smaller of a fifth of the scaled radius and a sixth of one scaled
            // depth major unit, so it fits both the circle and the gap between depth labels.
            var textHeight = Math.Min(textHeight1, textHeight2);
            // ii = 0 draws the frame at the surface and ii = 1 at full depth; axis labels go only
            // on the bottom frame.
            for (int ii = 0; ii < 2; ii++)
            {
                var z = -d * ii * ScaleZ;

                // X方向
                var xAxisLine = new Line(new Vector3(-r2, 0, z), new Vector3(r2, 0, z));
                xAxisLine.Layer = Layers["軸"];
                doc.Entities.Add(xAxisLine);

                // Y方向
                var yAxisLine = new Line(new Vector3(0, -r2, z), new Vector3(0, r2, z));
                yAxisLine.Layer = Layers["軸"];
                doc.Entities.Add(yAxisLine);

                // XY方向円
                var xyCircle = new Circle(Origin.Position + new Vector3(0, 0, z), r2);
                xyCircle.Layer = Layers["軸"];
                doc.Entities.Add(xyCircle);

                // テキスト
                if (ii != 0)
                {
                    var axisTextStrings = new string[] { "XN", "YN", "XR", "YR" };
                    var attachmentPoints = new MTextAttachmentPoint[] { MTextAttachmentPoint.MiddleLeft, MTextAttachmentPoint.BottomCenter, MTextAttachmentPoint.MiddleRight, MTextAttachmentPoint.TopCenter };
                    for (int i = 0; i < axisTextStrings.Length; i++)
                    {
                        // Labels sit a tenth of a text height outside the circle, turned 0°, 90°,
                        // 180° and 270°: XN on +X, YN on +Y, XR on −X and YR on −Y.
                        var offsetInit = new Vector3D(r2 + textHeight * 0.1, 0, 0);
                        var qua = new Quaternion(new Vector3D(0, 0, 1), i * 90);
                        var trans = new Matrix3D();
                        trans.Rotate(qua);
                        var offset = trans.Transform(offsetInit);
                        MText axisText = new MText(new Vector3(offset.X, offset.Y, z), textHeight);
                        axisText.AttachmentPoint = attachmentPoints[i];
                        axisText.Value = axisTextStrings[i];
                        axisText.Layer = Layers["テキスト"];
                        axisText.Style = textStyle;
                        doc.Entities.Add(axisText);
                    }
                }
            }
            // Eight vertical lines at 45° steps around the circle join the surface frame to the
            // bottom frame.
            for (int i = 0; i < 8; i++)
            {
                var z = -d * ScaleZ;
                var offsetInit = new Vector3D(r2, 0, 0);
                var qua = new Quaternion(new Vector3D(0, 0, 1), i * 45);
                var mat = new Matrix3D();
                mat.Rotate(qua);
                var offset = mat.Transform(offsetInit);
                Line zAxis2 = new Line(new Vector3(offset.X, offset.Y, 0), new Vector3(offset.X, offset.Y, z));
                zAxis2.Layer = Layers["軸"];
                doc.Entities.Add(zAxis2);
            }
            for (int i = 0; i < 2; i++)
            {
                // Labels go at each whole major unit strictly above the bottom. A depth of 10.5 m
                // with a 2 m unit gives zMajor = 6 and labels 2.0M to 10.0M.
                var zMajor = Math.Ceiling(DrawDepth.M / MajorUnitZ.M);
                for (int ii = 1; ii < zMajor; ii++)
                {
                    var z = -ii * MajorUnitZ.MM * ScaleZ;
                    // One label column stands at −X, facing the −Y normal and right-aligned; the
                    // other stands at +Y, facing +X and left-aligned, so the depth scale reads
                    // from two sides.
                    MText axisText = new MText(i == 0 ? new Vector3(-r2, 0, z) : new Vector3(0, r2, z), textHeight);
                    axisText.Normal= i == 0 ? new Vector3(0, -1, 0) : new Vector3(1, 0, 0);
                    axisText.AttachmentPoint = i == 0 ? MTextAttachmentPoint.MiddleRight : MTextAttachmentPoint.MiddleLeft;
                    axisText.Value = $"{ii * MajorUnitZ.M:0.0}M";
                    axisText.Layer = Layers["テキスト"];
                    axisText.Style = textStyle;
                    doc.Entities.Add(axisText);
                }
            }
        }
    }
}
