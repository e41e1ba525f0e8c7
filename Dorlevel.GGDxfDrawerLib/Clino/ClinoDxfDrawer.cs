/*
 * Renders one ClinoData as a DXF drawing with netDxf: a cross of pole-length axes, a reference
 * circle, optional compass lines, and a polyline of tilt readings with a guide line from the
 * station to each reading. DrawAxis and GetDataPoints each build the same placement matrix, which
 * rotates by the negated azimuth about Z and then translates to the station's X, Y and elevation,
 * so axes and data line up. Scale stretches lengths and ScaleAngle multiplies tilt angles; the
 * constructor sets one of them from the data's draw-scale type. Draw(string) wraps the drawing in
 * an AutoCAD 2004 document with units taken from LengthUnit and saves it.
 */
using netDxf;
using netDxf.Entities;
using netDxf.Tables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;

namespace Dorlevel.GGDxfDrawerLib.Clino
{
    public class ClinoDxfDrawer
    {
        public ClinoData ClinoData { get; set; }
        public double Scale { get; set; }
        public LengthUnit LengthUnit { get; set; }
        public double ScaleAngle { get; set; }
        /// <summary>
        /// True only when the azimuth in degrees exceeds -9999. Otherwise no azimuth rotation is
        /// applied, the compass lines are omitted and the axis labels stay unrotated. A null
        /// ClinoData gives false.
        /// </summary>
        public bool IsCanDrawAzumisAxis => ClinoData == null ? false : -9999 < ClinoData.Azimuth.Degrees;
        /// <summary>
        /// DrawScale feeds only one of the two scales: Pole type sets the length Scale, any other
        /// type sets ScaleAngle, and the unused one stays 1. data must not be null, since
        /// DrawScaleType is read from it.
        /// </summary>
        public ClinoDxfDrawer(ClinoData data)
        {
            ClinoData = data;
            Scale = 1;
            ScaleAngle = 1;
            if (data.DrawScaleType == DrawScaleType.Pole)
            {
                Scale = data.DrawScale;
            }
            else
            {
                ScaleAngle = data.DrawScale;
            }
            LengthUnit = LengthUnit.M;
        }
        /// <summary>
        /// Covers 0° to 360°; the end point repeats the start, so a polyline through the points
        /// closes.
        /// </summary>
        public static Point3D[] GetCircleVertexes(double radius, Angle pitch)
        {
            return GetArcVertexes(radius, Angle.FromDegrees(0), Angle.FromDegrees(360), pitch);
        }

        /// <summary>
        /// Steps from rStart by pitch while the step index is below the span divided by pitch, then
        /// always appends rEnd exactly. For a 90° span at 40° pitch, rStep is 2.25 and the points
        /// fall at 0°, 40°, 80° and 90°. A 360° span at 1° gives 360 points plus the end, 361 in
        /// all. All points lie in the XY plane at z = 0, centred on the origin.
        /// </summary>
        public static Point3D[] GetArcVertexes(double radius, Angle rStart, Angle rEnd, Angle pitch)
        {
            var rStep = (rEnd - rStart).Degrees / pitch.Degrees;
            var vertexes = new List<Point3D>();
            for (int step = 0; step < rStep; step++)
            {
                var x = (radius * Math.Cos(rStart.Radians + pitch.Radians * step));
                var y = (radius * Math.Sin(rStart.Radians + pitch.Radians * step));
                vertexes.Add(new Point3D(x, y, 0));
            }
            vertexes.Add(new Point3D(radius * Math.Cos(rEnd.Radians), radius * Math.Sin(rEnd.Radians), 0));

            return vertexes.ToArray();
        }

        /// <summary>
        /// Maps LengthUnit to the DXF insertion units; any unlisted unit falls back to meters.
        /// </summary>
        private netDxf.Units.DrawingUnits GetDrawingUnits()
        {
            switch (LengthUnit)
            {
                case LengthUnit.MM:
                    return netDxf.Units.DrawingUnits.Millimeters;
                case LengthUnit.CM:
                    return netDxf.Units.DrawingUnits.Centimeters;
                case LengthUnit.M:
                    return netDxf.Units.DrawingUnits.Meters;
                default:
                    return netDxf.Units.DrawingUnits.Meters;
            }
        }

        public void Draw(string filePath)
        {
            DxfDocument doc = new DxfDocument(netDxf.Header.DxfVersion.AutoCad2004);
            doc.DrawingVariables.InsUnits = GetDrawingUnits();

            Draw(doc);

            doc.Save(filePath);
        }

        /// <summary>
        /// Only DrawAxis runs; it draws the axes, circle and compass together with the measured
        /// data.
        /// </summary>
        public void Draw(DxfDocument doc)
        {
            DrawAxis(doc);
        }

        public void DrawAxis(DxfDocument doc)
        {
            // Text height is 100 mm converted into LengthUnit and multiplied by Scale. The pole
            // length is scaled the same way, so labels stay in proportion to the axes.
            Length holeLength = Length.FromMM(100);
            var textHeight = holeLength.GetValue(LengthUnit) * Scale;
            var poleLength = ClinoData.PoleLength.GetValue(LengthUnit) * Scale;
            var location = ClinoData.Location;
            var alt = Length.FromM(location.Elevation).GetValue(LengthUnit);

            #region ENGLISH

            // Layer
            // 軸用のレイヤーを用意
            Layer axisLayer = new Layer("軸");
            axisLayer.Color = AciColor.Yellow;

            doc.Layers.Add(axisLayer);

            Layer axisLayer2 = new Layer("円周");
            axisLayer2.Color = AciColor.Yellow;

            doc.Layers.Add(axisLayer2);


            // 計測値を描くレイヤーを用意
            Layer dataLayer = new Layer("計測値");
            dataLayer.Color = AciColor.Red;

            doc.Layers.Add(dataLayer);

            // 円グリッドを描くレイヤーを用意
            Layer gridLayer = new Layer("ガイド線");
            gridLayer.Color = AciColor.FromCadIndex(16);

            doc.Layers.Add(gridLayer);

            // 方位用のレイヤーを用意
            Layer azimuthLayer = new Layer("方位");
            azimuthLayer.Color = AciColor.DarkGray;

            doc.Layers.Add(azimuthLayer);

            // 基準計測値用のレイヤーを用意
            Layer originRecordLayer = new Layer("基準計測値");
            originRecordLayer.Color = AciColor.FromCadIndex(11);

            // 見出し用のStyleを用意
            TextStyle englishStyle = new TextStyle("Arial", "Arial.ttf");
            doc.TextStyles.Add(englishStyle);

            // 回転用基準点
            var m = Matrix3D.Identity;
            // Matrix3D.Rotate and Translate append in call order, so points are first turned by
            // the negated azimuth about Z and then moved to the station. The Quaternion angle is
            // given in degrees.
            if (IsCanDrawAzumisAxis)
            {
                m.Rotate(new Quaternion(new Vector3D(0, 0, 1), -ClinoData.Azimuth.Degrees));
            }
            m.Translate(new Vector3D(location.X, location.Y, alt));

            // Axisを描画する
            var pitch = 90.0;
            var axisCount = (int)(360 / pitch);
            var originVertex = m.Transform(new Point3D(0, 0, 0));

            #region Azimuth Axis

            if (IsCanDrawAzumisAxis)
            {
                // The two arrays are indexed together. N sits above its line end, E to its right,
                // S below and W to its left, so each label faces outward.
                var azimuthTextStr = new string[] { "N", "E", "S", "W" };
                MTextAttachmentPoint[] attachmentPoints = { MTextAttachmentPoint.BottomCenter, MTextAttachmentPoint.MiddleLeft, MTextAttachmentPoint.TopCenter, MTextAttachmentPoint.MiddleRight };

                for (int i = 0; i < axisCount; i++)
                {
                    var azimuthVertexInit = new Vector3D(1, 0, 0);
                    // Adding the azimuth here cancels the −azimuth rotation in m, giving a net
                    // turn of 90 − 90·i degrees. i = 0 gives +Y (N), 1 gives +X (E), 2 gives −Y
                    // (S) and 3 gives −X (W), whatever the station's azimuth.
                    var qua = new Quaternion(new Vector3D(0, 0, 1), 90 - pitch * i + ClinoData.Azimuth.Degrees);
                    var trans = Matrix3D.Identity;
                    trans.Rotate(qua);
                    var azimuthVertex = trans.Transform(azimuthVertexInit);
                    // Compass lines reach three text heights past the pole circle, and their
                    // labels sit at 3.25 text heights, just beyond the line ends.
                    var azimuthDirXYZ = new Vector3(azimuthVertex.X, azimuthVertex.Y, azimuthVertex.Z) * (poleLength + textHeight * 3);
                    var azimuthDirVertex = m.Transform(new Point3D(azimuthDirXYZ.X, azimuthDirXYZ.Y, azimuthDirXYZ.Z));

                    Line azimuthAxis = new Line(new Vector3(originVertex.X, originVertex.Y, originVertex.Z), new Vector3(azimuthDirVertex.X, azimuthDirVertex.Y, azimuthDirVertex.Z));
                    azimuthAxis.Layer = azimuthLayer;
                    doc.Entities.Add(azimuthAxis);

                    var azimuthTextXYZ = new Vector3(azimuthVertex.X, azimuthVertex.Y, azimuthVertex.Z) * (poleLength + textHeight * 3.25);
                    var azimuthText = m.Transform(new Point3D(azimuthTextXYZ.X, azimuthTextXYZ.Y, azimuthTextXYZ.Z));
                    MText txtAzimuth = new MText(new Vector3(azimuthText.X, azimuthText.Y, azimuthText.Z), textHeight * 0.75);
                    txtAzimuth.AttachmentPoint = attachmentPoints[i];
                    txtAzimuth.Value = azimuthTextStr[i];
                    txtAzimuth.Layer = azimuthLayer;
                    txtAzimuth.Style = englishStyle;

                    doc.Entities.Add(txtAzimuth);
                }
            }

            #endregion Azimuth Axis

            // Four pole-length axis lines at 0°, 90°, 180° and 270° in the station frame; unlike
            // the compass lines, they turn with the azimuth.
            for (int i = 0; i < axisCount; i++)
            {
                var holeVertexInit = new Point3D(poleLength, 0, 0);
                var qua = new Quaternion(new Vector3D(0, 0, 1), pitch * i);
                var trans = Matrix3D.Identity;
                trans.Rotate(qua);
                var holeVertexRot = trans.Transform(holeVertexInit);
                holeVertexRot = m.Transform(holeVertexRot);
                Line axis = new Line(new Vector3(originVertex.X, originVertex.Y, originVertex.Z), new Vector3(holeVertexRot.X, holeVertexRot.Y, holeVertexRot.Z));
                axis.Layer = axisLayer;
                doc.Entities.Add(axis);
            }

            // Labels sit half a text height beyond each axis end: local +X is labelled Y-, −X Y+,
            // +Y X- and −Y X+.
            Point3D pointXpos = new Point3D(poleLength + textHeight / 2, 0, 0);
            pointXpos = m.Transform(pointXpos);
            MText txtXpos = new MText(new Vector3(pointXpos.X, pointXpos.Y, pointXpos.Z), textHeight);
            txtXpos.AttachmentPoint = MTextAttachmentPoint.MiddleLeft;
            txtXpos.Value = "Y-";
            txtXpos.Layer = axisLayer;
            txtXpos.Style = englishStyle;

            // Rotating the text by the negated azimuth keeps it aligned with the rotated axes.
            if (IsCanDrawAzumisAxis)
                txtXpos.Rotation = -ClinoData.Azimuth.Degrees;

            doc.Entities.Add(txtXpos);

            Point3D pointXneg = new Point3D(-poleLength - textHeight / 2, 0, 0);
            pointXneg = m.Transform(pointXneg);
            MText txtXneg = new MText(new Vector3(pointXneg.X, pointXneg.Y, pointXneg.Z), textHeight);
            txtXneg.AttachmentPoint = MTextAttachmentPoint.MiddleRight;
            txtXneg.Value = "Y+";
            txtXneg.Layer = axisLayer;
            txtXneg.Style = englishStyle;

            if (IsCanDrawAzumisAxis)
                txtXneg.Rotation = -ClinoData.Azimuth.Degrees;

            doc.Entities.Add(txtXneg);

            Point3D pointYpos = new Point3D(0, poleLength + textHeight / 2, 0);
            pointYpos = m.Transform(pointYpos);
            MText txtYpos = new MText(new Vector3(pointYpos.X, pointYpos.Y, pointYpos.Z), textHeight);
            txtYpos.AttachmentPoint = MTextAttachmentPoint.BottomCenter;
            txtYpos.Value = "X-";
            txtYpos.Layer = axisLayer;
            txtYpos.Style = englishStyle;

            if (IsCanDrawAzumisAxis)
                txtYpos.Rotation = -ClinoData.Azimuth.Degrees;

            doc.Entities.Add(txtYpos);

            Point3D pointYneg = new Point3D(0, -poleLength - textHeight / 2, 0);
            pointYneg = m.Transform(pointYneg);
            MText txtYneg = new MText(new Vector3(pointYneg.X, pointYneg.Y, pointYneg.Z), textHeight);
            txtYneg.AttachmentPoint = MTextAttachmentPoint.TopCenter;
            txtYneg.Value = "X+";
            txtYneg.Layer = axisLayer;
            txtYneg.Style = englishStyle;

            if (IsCanDrawAzumisAxis)
                txtYneg.Rotation = -ClinoData.Azimuth.Degrees;

            doc.Entities.Add(txtYneg);

            // 円周を描く
            var circleVertexes = GetCircleVertexes(poleLength, Angle.FromDegrees(1));
            // This Matrix3D.Transform overload returns nothing and changes the array elements in
            // place.
            m.Transform(circleVertexes);
            List<Vector3> dxVertexes = new List<Vector3>();
            for (int i = 0; i < circleVertexes.Length; i++)
            {
                dxVertexes.Add(new Vector3(circleVertexes[i].X, circleVertexes[i].Y, circleVertexes[i].Z));
            }

            Polyline circle = new Polyline(dxVertexes);
            circle.Layer = axisLayer2;
            doc.Entities.Add(circle);

            // 計測値の位置を求める
            Vector3[] points = GetDataPoints();
            // GetDataPoints has already applied the placement matrix, so its points are used as
            // they are.
            Polyline measureData = new Polyline(points);
            measureData.Layer = dataLayer;
            doc.Entities.Add(measureData);

            int index = 0;
            foreach (var p in points)
            {
                Line guideLine = new Line(new Vector3(originVertex.X, originVertex.Y, originVertex.Z), new Vector3(p.X, p.Y, p.Z));
                // Only the record at OriginRecordIndex goes on the reference layer; with an index
                // of -1, every guide line goes on the guide layer.
                guideLine.Layer = index == ClinoData.OriginRecordIndex ? originRecordLayer : gridLayer;
                doc.Entities.Add(guideLine);
                index++;
            }
            #endregion ENGLISH
        }

        /// <summary>
        /// Converts each record's two tilts into a point on a sphere of radius PoleLength·Scale
        /// around the station. Both tilts are multiplied by ScaleAngle and offset by the scaled
        /// angles of the origin record, so the origin record itself maps straight up along +Z. The
        /// X tilt rolls the upright pole about the X axis, and the Y tilt then leans it along X by
        /// the tangent of that angle.
        /// </summary>
        public Vector3[] GetDataPoints()
        {
            List<Vector3> points = new List<Vector3>();

            Angle originX = Angle.FromDegrees(0);
            Angle originY = Angle.FromDegrees(0);
            // Any index of 0 or more is used directly; -1 leaves both offsets at zero, and an
            // index past the end of the list throws.
            if (-1 < ClinoData.OriginRecordIndex)
            {
                originX = ClinoData.MeasureRecords[ClinoData.OriginRecordIndex].X * ScaleAngle;
                originY = ClinoData.MeasureRecords[ClinoData.OriginRecordIndex].Y * ScaleAngle;
            }

            // The pole starts vertical, with its length in LengthUnit; Scale is applied only after
            // normalising.
            var baseVertex = new Vector3D(0, 0, ClinoData.PoleLength.GetValue(LengthUnit));
            var alt = Length.FromM(ClinoData.Location.Elevation).GetValue(LengthUnit);
            var m = Matrix3D.Identity;
            if (IsCanDrawAzumisAxis)
            {
                m.Rotate(new Quaternion(new Vector3D(0, 0, 1), -ClinoData.Azimuth.Degrees));
            }
            m.Translate(new Vector3D(ClinoData.Location.X, ClinoData.Location.Y, alt));

            foreach (var record in ClinoData.MeasureRecords)
            {
                // 回転角に従って座標変換
                // 取得したRollの角度でX軸周りの回転を成すクォータニオンを生成する
                var tRoll = Matrix3D.Identity;
                tRoll.Rotate(new Quaternion(new Vector3D(1, 0, 0), record.X.Degrees * ScaleAngle - originX.Degrees));

                var rollTranslated = tRoll.Transform(baseVertex);
                // The lean along X equals the rolled height times the negated tangent. Example:
                // zero roll and a net Y tilt of 45° give rollTranslated = (0, 0, L) and zPosition
                // = −L. The direction is then (−L, 0, L) before normalising and about (−0.707, 0,
                // 0.707) after.
                var zPosition = rollTranslated.Z * -Math.Tan(record.Y.Radians * ScaleAngle - originY.Radians);
                var xyzPosition = new Vector3D(0, rollTranslated.Y, rollTranslated.Z) + new Vector3D(zPosition, 0, 0);
                // Normalising restores unit length, so every reading lies on the same sphere
                // however large the tangent term is.
                xyzPosition.Normalize();

                var guideVertex = xyzPosition * ClinoData.PoleLength.GetValue(LengthUnit) * Scale;
                var offset = m.Transform(new Point3D(guideVertex.X, guideVertex.Y, guideVertex.Z));
                points.Add(new Vector3(offset.X, offset.Y, offset.Z));
            }

            return points.ToArray();
        }

        /// <summary>
        /// A standalone sketch that does not use ClinoData: eight 1000-unit lines from the origin
        /// at 45° steps, in a millimetre-unit document saved to filePath.
        /// </summary>
        public void DrawDxf(string filePath)
        {
            DxfDocument doc = new DxfDocument(netDxf.Header.DxfVersion.AutoCad2004);
            doc.DrawingVariables.InsUnits = netDxf.Units.DrawingUnits.Millimeters;

            var pitch = 45.0;
            var axisCount = (int)(360 / pitch);

            for (int i = 0; i < axisCount; i++)
            {
                var vecInit = new Vector3D(1000, 0, 0);
                var qua = new Quaternion(new Vector3D(0, 0, 1), pitch * i);
                var trans = Matrix3D.Identity;
                trans.Rotate(qua);
                var vec = trans.Transform(vecInit);
                Line axis = new Line(new Vector3(0, 0, 0), new Vector3(vec.X, vec.Y, vec.Z));
                doc.Entities.Add(axis);
            }
            doc.Save(filePath);
        }
    }
}
