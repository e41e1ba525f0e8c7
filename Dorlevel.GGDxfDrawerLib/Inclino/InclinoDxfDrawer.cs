/*
 * Turns an InclinoDataSet into a 3D DXF drawing in which depth runs down the negative Z axis. Draw
 * calls DrawAxis first. It builds a vertical axis, crosshairs and a circle at the top and at
 * DrawDepth, eight vertical guide lines, direction labels at the bottom and a depth label every
 * MajorUnitZ. The circle radius is the largest horizontal offset in the data, rounded up to a
 * multiple of 10 and multiplied by ScaleXY. DrawData then draws, for each datum, spokes from the
 * axis to each point and a polyline through all of them, on a layer named after the datum's minute
 * timestamp.
 */
using netDxf;
using netDxf.Entities;

using netDxf.Tables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;

namespace Dorlevel.GGDxfDrawerLib.Inclino
{
    public class InclinoDxfDrawer : DxfDrawer
    {

        #region "プロパティ"
        //CADの色見本から指定
        public AciColor DefaultLineColor { get; set; }
        public AciColor ReferenceDataLineColor { get; set; }
        public AciColor AxisLineColor { get; set; }
        public AciColor AxisTextColor { get; set; }
        public Length AxisTextHeight { get; set; }
        public InclinoDataSet DataSet { get; set; }
        public Length DrawDepth { get; set; }

        #endregion

        //コンストラクター
        public InclinoDxfDrawer(InclinoDataSet dataSet) : base(new Point())
        {
            this.DataSet = dataSet;
        }

        #region "初期化"

        protected override void Init()
        {
            //色映見本
            //  http://docs.autodesk.com/ACD/2011/JPN/filesDynamo/CUSTOMIZATION-GUIDE/files/GUID-CC3D6001-1598-4A2C-AB52-466A05062BB0-htm.html
            DefaultLineColor = AciColor.Default;
            ReferenceDataLineColor = AciColor.Cyan;
            AxisLineColor = AciColor.Yellow;
            AxisTextColor = AciColor.Default;
            AxisTextHeight = Length.FromMM(100);

            Layers.AddLayer("テキスト", AciColor.Yellow);
            Layers.AddLayer("軸", AciColor.DarkGray);
            Layers["軸"].Transparency = Transparency.FromCadIndex(40);
        }
        #endregion

        #region "展開前の座標での記述"

        //座標軸を引く

        protected void DrawAxis(DxfDocument doc)
        {
            // The drawer's own DrawDepth sets the axis length. The Z axis and the guide lines both
            // end at −DrawDepth.MM × ScaleZ.
            double length = this.DrawDepth.MM;

            //Z軸
            Line axisZ = new Line(new Vector3(0, 0, 0), new Vector3(0, 0, -length * ScaleZ));
            axisZ.Layer = this.Layers["軸"];
            doc.Entities.Add(axisZ);

            // This is the largest horizontal distance sqrt(X² + Y²) over every point of every
            // datum. It stays 0 when DataSource is empty or all points lie on the axis, which
            // gives a circle of radius 0.
            double x_max = 0;
            
            

            foreach(var a in  DataSet.DataSource) {
                    foreach(var p in a.Points) {
                            x_max= Math.Max(x_max, Math.Sqrt(p.X*  p.X + p.Y * p.Y));
                                
                        }
                }

            //ここではフォントとフォントファイルを指定しているだけ
            //フォントは変えることができる
            TextStyle textStyle = new TextStyle("Arial", "Arial.ttf");
            doc.TextStyles.Add(textStyle);

            var z_interval = 10;

            // The value is rounded up to a whole multiple of z_interval before scaling: x_max 23.4
            // gives 30, then 30 × ScaleXY. A point at exactly 30 stays at 30, so the outermost
            // point can touch the circle.
            double tick_interval_in_document = Math.Ceiling(x_max / z_interval) * z_interval * ScaleXY;

            var xValue = tick_interval_in_document / 5;
            var topValue = MajorUnitZ.MM * ScaleZ / 6;
            // Text height is the smaller of one fifth of the circle radius and one sixth of the
            // scaled major depth step. This lets labels fit both the plan circle and the gap
            // between depth labels. For example, radius 30 gives 6, and a 5000 mm step at ScaleZ
            // 0.01 gives about 8.3, so the height is 6.
            var value = Math.Min(xValue, topValue);

            // j = 0 draws at z = 0 and j = 1 at the bottom depth, so the crosshair and circle
            // appear at both ends of the axis.
            for (int j = 0; j < 2; j++)
            {
                var z = -length * j * ScaleZ;

                //十字線を描け。

                //0度－180度方向    X方向
                Line line1 = new Line(new Vector3(-tick_interval_in_document, 0, z), new Vector3(tick_interval_in_document, 0, z));
                line1.Layer = Layers["軸"];
                doc.Entities.Add(line1);

                //90度－270度方向　　Y方向
                Line line2 = new Line(new Vector3(0, -tick_interval_in_document, z), new Vector3(0, tick_interval_in_document, z));
                line2.Layer = Layers["軸"];
                doc.Entities.Add(line2);

                Circle circle = new Circle(Origin.Position + new Vector3(0, 0, z), tick_interval_in_document);
                circle.Layer = Layers["軸"];
                doc.Entities.Add(circle);

                // Direction labels go only on the bottom level.
                if (j != 0)
                {
                    //方向の文字列
                    string[] strs = { "X0", "Y0", "X180", "Y180" };
                    // The anchors make each label extend away from the circle. They are
                    // left-anchored on +X, bottom-anchored on +Y, right-anchored on −X and
                    // top-anchored on −Y, matching the i × 90° rotation.
                    var attp = new MTextAttachmentPoint[] { MTextAttachmentPoint.MiddleLeft, MTextAttachmentPoint.BottomCenter, MTextAttachmentPoint.MiddleRight, MTextAttachmentPoint.TopCenter };

                    for (int i = 0; i < strs.Length; i++)
                    {
                        // Each label is placed one tenth of the text height beyond the circle
                        // before rotation.
                        Vector3D vText = new Vector3D(tick_interval_in_document + value * 0.1, 0, 0);
                        var q_text = new Quaternion(new Vector3D(0, 0, 1), i * 90);
                        var rot_text = Matrix3D.Identity;
                        rot_text.Rotate(q_text);
                        var v_revised = rot_text.Transform(vText);

                        MText mtext = new MText(new Vector3(v_revised.X, v_revised.Y, z), value);

                        mtext.AttachmentPoint = attp[i];
                        mtext.Value = strs[i];

                        mtext.Layer = Layers["テキスト"];

                        mtext.Style = textStyle;
                        doc.Entities.Add(mtext);
                    }
                }
            }
            //点から原点までのそれぞれの45度刻みの線
            for (int i = 0; i < 8; i++)
            {
                var endPoint = -length * ScaleZ;

                Vector3D startPoint = new Vector3D(tick_interval_in_document, 0, 0);
                var q_text = new Quaternion(new Vector3D(0, 0, 1), i * 45);
                var rot_text = Matrix3D.Identity;
                rot_text.Rotate(q_text);
                var startPoint_R = rot_text.Transform(startPoint);

                Line line1 = new Line(new Vector3(startPoint_R.X, startPoint_R.Y, 0), new Vector3(startPoint_R.X, startPoint_R.Y, endPoint));
                line1.Layer = Layers["軸"];
                doc.Entities.Add(line1);
            }


            //大目盛りの目盛りの刻印

            if (true)
            {
                for (int j = 0; j < 2; j++)
                {
                    // Labels cover multiples of MajorUnitZ strictly above the bottom. DrawDepth 23
                    // m with a 5 m step gives a ceiling of 5, so i runs from 1 to 4 and the labels
                    // read 5.0M to 20.0M. DrawDepth 25 m gives the same four labels.
                    var endPoint = Math.Ceiling(DrawDepth.M / MajorUnitZ.M);

                    for (int i = 1; i < endPoint; i++)
                    {
                        var z = -i * MajorUnitZ.MM * ScaleZ;

                        // With j = 0, labels sit at the −X end of the crosshair in the XZ plane
                        // (normal −Y, right-anchored). With j = 1, they sit at the +Y end in the
                        // YZ plane (normal +X, left-anchored).
                        MText mtext = new MText(j == 0 ? new Vector3(-tick_interval_in_document, 0, z) : new Vector3(0, tick_interval_in_document, z), value);

                        mtext.Normal = j == 0 ? new Vector3(0, -1, 0) : new Vector3(1, 0, 0);

                        mtext.AttachmentPoint = j == 0 ? MTextAttachmentPoint.MiddleRight : MTextAttachmentPoint.MiddleLeft;
                        // The format gives one decimal: i = 2 with a 2.5 m step reads "5.0M".
                        mtext.Value = string.Format("{0:0.0}M", i * MajorUnitZ.M);
                        mtext.Layer = Layers["テキスト"];

                        mtext.Style = textStyle;
                        doc.Entities.Add(mtext);
                    }
                }

            }
        }
        #endregion
        protected override void Draw(DxfDocument doc)
        {
            DrawAxis(doc);

            DrawData(doc);
        }

        private void DrawData(DxfDocument doc) {
        
            //Z軸は真下に取る
            var numberOfLayers = 0;

            foreach (InclinoMeasureDatum datum in this.DataSet.DataSource) {
                var lineTitle = datum.TimeStamp.ToString("yyyy年MM月dd日 HH時mm分");

                //「測定日順」のレイヤーに計測点ポリラインを追加する
                if (!doc.Layers.Contains(lineTitle)) {
                    Layer layer = new Layer(lineTitle);
                    // Only a layer first created for the last datum is visible; earlier ones start
                    // hidden. If the last datum shares its minute-level name with an earlier one,
                    // the layer already exists hidden and stays hidden.
                    layer.IsVisible = numberOfLayers == (this.DataSet.DataSource.Count - 1);
                    doc.Layers.Add(layer);
                }

                //一つの計測結果から座標を引っこ抜きDxfDocumentに追加

                List<PolylineVertex> points = new List<PolylineVertex>();

                foreach (Point3D perPoint in datum.Points) {
                    // Depth is negated so that deeper points sit lower. It uses the same ScaleZ as
                    // the axis in DrawAxis.
                    var z = -perPoint.Z * ScaleZ;


                    //X-Y平面上の座標
                    double x = perPoint.X * ScaleXY;
                    double y = perPoint.Y * ScaleXY;

                    //初期座標から計測点までをつなぐ線分を引く。

                    Line line = new Line(new Vector3(0, 0, z), new Vector3(x, y, z));
                    line.Layer = doc.Layers[lineTitle];
                    doc.Entities.Add(line);

                    //計測点を切ったポリライン
                    points.Add(new PolylineVertex(x, y, z));
                }

                // The polyline joins the points in array order, so it follows the depth rows as
                // they were read from the file.
                var polyline = new Polyline(points);

                polyline.Layer = doc.Layers[lineTitle];

                doc.Entities.Add(polyline);
                numberOfLayers += 1;
            }
        }
    }
}
