/*
 * Builds a DXF drawing of a plan-view polar grid and a trail of positions. Draw runs DrawAxis
 * first, which adds an Arial text style, four radial lines, concentric circles, radius labels, a
 * "(m)" unit label and four direction captions, all sized from the data set's MaxValue. DrawData
 * then joins each datum's point to the previous one with a line, on a layer named after that
 * datum's minute timestamp. Init sets default colours and creates the "テキスト" and "軸" layers that
 * DrawAxis looks up by name for its entities.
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
    public class GpsDxfDrawer : DxfDrawer
    {
        #region "プロパティ"
        //CADの色見本から指定
        public AciColor DefaultLineColor { get; set; }
        public AciColor ReferenceDataLineColor { get; set; }
        public AciColor AxisLineColor { get; set; }
        public AciColor AxisTextColor { get; set; }
        public Length AxisTextHeight { get; set; }
        public GpsDataSet DataSet { get; set; }
        public Length DrawDepth { get; set; }
        public GpsDxfDrawer(GpsDataSet dataSet) : base(new Point())
        {
            this.DataSet = dataSet;
        }
        #endregion

        #region "初期化"
        protected override void Init()
        {
            DefaultLineColor = AciColor.Default;
            ReferenceDataLineColor = AciColor.Cyan;
            AxisLineColor = AciColor.Yellow;
            AxisTextColor = AciColor.Default;
            AxisTextHeight = Length.FromMM(100);
            Layers.AddLayer("テキスト", AciColor.Yellow);
            Layers.AddLayer("軸", AciColor.DarkGray);
            // The axis layer gets CAD transparency index 40, so the grid lines and circles on it
            // render partly see-through.
            Layers["軸"].Transparency = Transparency.FromCadIndex(40);
        }
        #endregion
        protected override void Draw(DxfDocument doc) {
            DrawAxis(doc);
            DrawData(doc);
        }
        private void DrawData(DxfDocument doc) {
            // The first datum is the origin for all the others. Its X, Y and Z are subtracted from
            // every point, so the trail starts at (0,0,0). DataSource must hold at least one
            // datum, because an empty list throws at this index.
            double zOffset = this.DataSet.DataSource[0].Points.Z;
            double xOffset = this.DataSet.DataSource[0].Points.X;
            double yOffset = this.DataSet.DataSource[0].Points.Y;

            //ポリライン座標ここから

            double z_past = 0;
            double x_past = 0;
            double y_past = 0;

            // This factor is fixed at 1, so offsets are drawn unscaled, in the data's own units.
            double scalefactor_plot = 1;

            foreach (var datum in this.DataSet.DataSource) {
                // Layer names have minute resolution. Two datums in the same minute share one
                // layer, because the Contains check adds each name only once.
                var lineTitle = datum.TimeStamp.ToString("yyyy年MM月dd日 HH時mm分");

                //「測定日順」のレイヤーに計測点ポリラインを追加する
                if (!doc.Layers.Contains(lineTitle)) {
                    Layer layer = new Layer(lineTitle);
                    doc.Layers.Add(layer);
                }

                //一つの計測結果から座標を引っこ抜きDxfDocumentに追加

                double x, y, z;
                z = (datum.Points.Z - zOffset) * scalefactor_plot;
                x = (datum.Points.X - xOffset) * scalefactor_plot;
                y = (datum.Points.Y - yOffset) * scalefactor_plot;

                //紙上の単位。つまりミリメートル。Wpfでは全部この単位なので。
                //ここでは単に座標決めの始点と終点に充てるだけ

                var p = new Line(new Vector3(y_past, x_past, z_past), new Vector3(y, x, z));

                p.Layer = doc.Layers[lineTitle];
                doc.Entities.Add(p);

                // These values are kept so the next datum's line starts where this one ended. This
                // makes one continuous chain in DataSource order.
                x_past = x;
                y_past = y;
                z_past = z;
            }

            //ポリライン座標ここまで

        }
        protected void DrawAxis(DxfDocument doc)
        {
            TextStyle textStyle = new TextStyle("Arial", "Arial.ttf");
            doc.TextStyles.Add(textStyle);

            // Both margins scale with MaxValue. For MaxValue 10, the axis overrun is 0.5 and the
            // radius label height is 0.3.
            double horizontalText_safespace = DataSet.MaxValue * 0.05;
            double verticalText_safespace = DataSet.MaxValue * 0.03;

            //十字線を描け。

            for (int i = 0; i < 4; i++) {
                double maxSize = (DataSet.MaxValue + horizontalText_safespace);
                Point3D point = new Point3D(maxSize, 0, 0);
                var q_text = new Quaternion(new Vector3D(0, 0, 1), 90 * i);
                var rot_text = Matrix3D.Identity;
                rot_text.Rotate(q_text);
                var point_revised = rot_text.Transform(point);

                Line line1 = new Line(Origin.Position, new Vector3(point_revised.X, point_revised.Y, point_revised.Z));
                line1.Layer = this.Layers["軸"];
                doc.Entities.Add(line1);
            }

            //何重にも同心円を書く

            List<double> radiusList = new List<double>();
            // Radii step by IntervalMeasure from one interval up to MaxValue. The 1e-9 tolerance
            // keeps the last circle when repeated addition lands just above MaxValue. For example,
            // interval 0.5 and MaxValue 2 give radii 0.5, 1, 1.5 and 2. IntervalMeasure must be
            // positive for the loop to end.
            for (double radius = DataSet.IntervalMeasure; radius <= DataSet.MaxValue + DataSet.IntervalMeasure * 1e-9; radius += DataSet.IntervalMeasure) {
                Circle circle1 = new Circle(Origin.Position, radius);

                circle1.Layer = this.Layers["軸"];

                doc.Entities.Add(circle1);
                radiusList.Add(radius);

            }

            //大目盛りの目盛りの刻印

            int decimalLength = 0;
            // This finds how many decimals the labels need. The fractional part formatted as
            // "0.###" has length 1 for whole numbers ("0") and 2 plus the digit count otherwise
            // ("0.25" has length 4), capped at three digits. After the subtraction below, radii
            // 0.5, 1 and 1.5 give 1 decimal, so the labels read "0.5", "1.0" and "1.5".
            foreach (double r in radiusList) {
                var t = r % 1;
                decimalLength = Math.Max(decimalLength, t.ToString("0.###").Length);
            }
            if (decimalLength > 1)
                decimalLength -= 2;
            else
                decimalLength = 0;

            foreach (double radius in radiusList) {
                // With h as the label height, the offset (radius + h/2, h/2) rotated by 90°
                // becomes (−h/2, radius + h/2). Each label therefore sits just left of the
                // positive Y axis line, above its circle, anchored at its bottom-right corner.
                Vector3D vText = new Vector3D(radius + verticalText_safespace / 2, verticalText_safespace / 2, 0);
                var q_text = new Quaternion(new Vector3D(0, 0, 1), 90);
                var rot_text = Matrix3D.Identity;
                rot_text.Rotate(q_text);
                var v_revised = rot_text.Transform(vText);

                MText mtext = new MText(new Vector3(v_revised.X, v_revised.Y, 0), verticalText_safespace);

                mtext.AttachmentPoint = MTextAttachmentPoint.BottomRight;
                mtext.Value = radius.ToString("F" + decimalLength.ToString());

                mtext.Layer = this.Layers["テキスト"];

                mtext.Style = textStyle;
                doc.Entities.Add(mtext);
            }

            //文字の下にm単位の単位文字を入れる

            {
                // The same rotation, with the Y offset negated, lands at (h/2, last radius + h/2).
                // This places "(m)" right of the axis, beside the outermost label. radiusList must
                // not be empty, which requires MaxValue to be at least IntervalMeasure.
                Vector3D vText = new Vector3D(radiusList.Last() + verticalText_safespace / 2, -verticalText_safespace / 2, 0);
                var q_text = new Quaternion(new Vector3D(0, 0, 1), 90);
                var rot_text = Matrix3D.Identity;
                rot_text.Rotate(q_text);
                var v_revised = rot_text.Transform(vText);

                MText mtext = new MText(new Vector3(v_revised.X, v_revised.Y, 0), verticalText_safespace);
                mtext.AttachmentPoint = MTextAttachmentPoint.BottomLeft;
                mtext.Value = "(m)";
                mtext.Layer = this.Layers["テキスト"];
                mtext.Style = textStyle;
                doc.Entities.Add(mtext);
            }

            var largeText = this.DataSet.AxisLargeText;
            var smallText = this.DataSet.AxisSmallText;
            // Captions sit at MaxValue × 1.1 in the +X, +Y, −X and −Y directions, in that order.
            // AxisLargeText and AxisSmallText therefore each need at least four entries. The MText
            // code \H0.6x; draws the small part at 0.6 times the caption height.
            for (int i = 0; i < 4; i++) {
                double space = DataSet.MaxValue + horizontalText_safespace * 2;
                double angleRadian = i * Math.PI / 2.0;
                double x = space * Math.Cos(angleRadian);
                double y = space * Math.Sin(angleRadian);

                MText mtext = new MText(new Vector3(x, y, 0), horizontalText_safespace);

                mtext.AttachmentPoint = MTextAttachmentPoint.MiddleCenter;
                mtext.Value = largeText[i] + @"{\H0.6x;" + smallText[i] + "}";
                mtext.Layer = this.Layers["テキスト"];

                mtext.Style = textStyle;
                doc.Entities.Add(mtext);
            }
        }
    }
}
