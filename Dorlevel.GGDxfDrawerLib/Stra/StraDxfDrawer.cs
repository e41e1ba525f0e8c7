/*
 * Draws a StraDataSet in 3D, with depth running down negative Z from the top. Draw first builds
 * the axis frame: a vertical line, top and bottom circles with crosses, eight vertical rules and
 * depth labels. It then puts each datum on its own layer as a polyline through its points, plus a
 * horizontal line from the axis to each point. The frame's radius comes from the largest absolute
 * slide value, and its depth comes from the drawer's DrawDepth, not the data set's. Init runs
 * inside the base constructor before DataSet is assigned.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using netDxf;
using netDxf.Entities;
using netDxf.Collections;
using netDxf.Tables;

namespace Dorlevel.GGDxfDrawerLib.Stra {
    public class StraDxfDrawer : DxfDrawer {

        #region プロパティ
        /// <summary>
        /// 出力するデータ
        /// </summary>
        public StraDataSet DataSet { get; set; }

        /// <summary>
        /// 通常データの線色
        /// </summary>
        public AciColor DefaultLineColor { get; set; }

        /// <summary>
        /// 基準データの線色
        /// </summary>
        public AciColor ReferenceDataLineColor { get; set; }

        /// <summary>
        /// 軸線の色
        /// </summary>
        public AciColor AxisLineColor { get; set; }

        /// <summary>
        /// 軸テキストの色
        /// </summary>
        public AciColor AxisTextColor { get; set; }

        /// <summary>
        /// ラベルの高さ
        /// </summary>
        public Length AxisTextHeight { get; set; }

        /// <summary>
        /// 描画深度
        /// </summary>
        public Length DrawDepth { get; set; }

        #endregion

        #region コンストラクタ

        public StraDxfDrawer(StraDataSet dataSet) : base(new Point()) {
            this.DataSet = dataSet;
        }

        protected override void Init() {
            DefaultLineColor = AciColor.Default;
            ReferenceDataLineColor = AciColor.Cyan;
            AxisLineColor = AciColor.Yellow;
            AxisTextColor = AciColor.Default;
            AxisTextHeight = Length.FromMM(100);
            
            // DrawAxis looks up both of these names in Layers, so they must be registered here.
            Layers.AddLayer("テキスト", AciColor.Yellow);
            Layers.AddLayer("軸", AciColor.DarkGray);
            Layers["軸"].Transparency = Transparency.FromCadIndex(40);
        }

        #endregion

        protected override void Draw(DxfDocument doc) {
            DrawAxis(doc);
            DrawData(doc);
        }

        private void DrawData(DxfDocument doc) {
            int index = 0;
            
            foreach (var data in DataSet.DataSource) {

                // Layer names carry the timestamp only to the minute, so data from the same minute
                // share one layer.
                string layerName = data.TimeStamp.ToString("yyyy年MM月dd日 HH時mm分");

                // レイヤーの作成
                if (doc.Layers.Contains(layerName) == false) {
                    // レイヤー作成
                    var layer = new Layer(layerName);

                    // 可視？不可視？最後尾のみ表示する
                    layer.IsVisible = (index == DataSet.DataSource.Count - 1);

                    doc.Layers.Add(layer);
                }

                var vertexes = new List<PolylineVertex>();
                foreach (var measureValue in data.MeasureValues) {

                    // 座標値を取得
                    var depth = -measureValue.Z * ScaleZ;
                    // Z holds the depth in millimeters and is negated so deeper points sit lower.
                    // Example: point (3.1, 0, 2500) with ScaleXY 10 and ScaleZ 1 gives a line from
                    // (0, 0, -2500) to (31, 0, -2500).
                    var slideValue = measureValue.X * ScaleXY;

                    // 罫線を描く
                    var gridLine = new Line(new Vector3(0, 0, depth),
                        new Vector3(slideValue, 0, depth)
                    );
                    gridLine.Layer = doc.Layers[layerName];
                    doc.Entities.Add(gridLine);

                    // ラインの頂点を取得
                    vertexes.Add(new PolylineVertex(slideValue, 0, depth));
                }

                // ポリラインを描く
                var valueLine = new Polyline(vertexes);
                valueLine.Layer = doc.Layers[layerName];
                doc.Entities.Add(valueLine);

                index++;
            }
        }
        
        /// <summary>
        /// 軸を描く
        /// </summary>
        protected void DrawAxis(DxfDocument doc) {

            // 基準となる直線の長さ
            var depth = DrawDepth.MM;

            // 基準となる直線を描く
            var baseLine = new Line(new Vector3(0, 0, 0),
                new Vector3(0, 0, -depth * ScaleZ)
            );
            baseLine.Layer = Layers["軸"];
            doc.Entities.Add(baseLine);

            
            // 最小値と最大値の中で大きいほうを左右に振る
            var slideValue = 0.0;
            // Both bounds start at 0, so they end at the smallest X or 0 and the largest X or 0;
            // with no data both stay 0.
            var maxSlideValue = 0.0;
            foreach (var datum in DataSet.DataSource) {
                foreach (var measureValue in datum.MeasureValues) {
                    // 軸数値
                    slideValue = Math.Min(slideValue, measureValue.X);
                    maxSlideValue = Math.Max(maxSlideValue, measureValue.X);
                }
            }

            // テキスト設定
            TextStyle textStyle = new TextStyle("Arial", "Arial.ttf");
            doc.TextStyles.Add(textStyle);

            // 軸ラベルの高さは、STRAの数値データの絶対値の最大値 / 10を切り上げ、その後10cm単位で端数を処理する
            var textHeightBase = 10;
            // Rounds the largest absolute slide up to a multiple of 10, then scales it. Example:
            // min -23 and max 17 give ceil(2.3) * 10 = 30, times ScaleXY. The result is the frame
            // radius and the half-width of the crosses.
            var textHeight = Math.Ceiling(Math.Max(Math.Abs(slideValue), Math.Abs(maxSlideValue)) / textHeightBase) * textHeightBase * ScaleXY;

            double lineHeight = textHeight / 5;

            // This is a sixth of the scaled major depth spacing, and labels use the smaller of it
            // and textHeight / 5. Example: textHeight 30 with MajorUnitZ 5 m at ScaleZ 1 gives
            // min(6, 833.3) = 6.
            double lineSpacingHeight2 = MajorUnitZ.MM * ScaleZ / 6;
            
            //両方と同じかそれよりひとまわり小さい数値
            double realLineHeight = Math.Min(lineHeight, lineSpacingHeight2);

            // 上端と下端に軸を描く
            for (int serial = 0; serial < 2; serial++) {


                // serial 0 draws at depth 0 and serial 1 at the bottom, each time a cross of two
                // lines and a circle of radius textHeight.
                var mainLineDepth = -depth * serial * ScaleZ;
                // 基準となる直線を描く
                var mainLine = new Line(new Vector3(-textHeight, 0, mainLineDepth),
                    new Vector3(textHeight, 0, mainLineDepth));
                mainLine.Layer = Layers["軸"];
                doc.Entities.Add(mainLine);

                var rightLine = new Line(new Vector3(0, -textHeight, mainLineDepth),
                    new Vector3(0, textHeight, mainLineDepth));
                rightLine.Layer = Layers["軸"];
                doc.Entities.Add(rightLine);

                var circle = new Circle(Origin.Position + new Vector3(0, 0, mainLineDepth), textHeight);
                circle.Layer = Layers["軸"];
                doc.Entities.Add(circle);

            }

            for (int i = 0; i < 8; i++) {

                var axisLineDepth = -depth * ScaleZ;
                var start = new Vector3D(textHeight, 0, 0);
                // WPF's Quaternion takes its angle in degrees, so i * 45 goes round the full
                // circle. For example, i 2 turns (textHeight, 0, 0) to about (0, textHeight, 0).
                var rotateQuaternion = new Quaternion(new Vector3D(0, 0, 1), i * 45);

                var rotateMatrix = Matrix3D.Identity;
                rotateMatrix.Rotate(rotateQuaternion);

                var startTransform = rotateMatrix.Transform(start);

                // 罫線を書く
                var verticalLine = new Line(new Vector3(startTransform.X, startTransform.Y, 0),
                    new Vector3(startTransform.X, startTransform.Y, axisLineDepth));
                verticalLine.Layer = Layers["軸"];
                doc.Entities.Add(verticalLine);
            }

            // Runs once with i 0, so each conditional below takes its first branch: labels stand
            // left of the frame, face -Y, and are right-aligned at x = -textHeight.
            for (int i = 0; i < 1; i++) {
                // Labels go at each whole major step strictly above the bottom. Example: DrawDepth
                // 23 m with MajorUnitZ 5 m gives ceil(4.6) = 5, so j runs 1 to 4 and the labels
                // read 5.0M to 20.0M. With MajorUnitZ left Empty the count is NaN and no label is
                // drawn.
                var majorUnitCount = Math.Ceiling(DrawDepth.M / MajorUnitZ.M);

                for (int j = 1; j < majorUnitCount; j++) {
                    var gridTextDepth = -j * MajorUnitZ.MM * ScaleZ;

                    var text = new MText(i == 0
                        ? new Vector3(-textHeight, 0, gridTextDepth)
                        : new Vector3(0, textHeight, gridTextDepth),
                    realLineHeight);

                    text.Normal = i == 0 ? new Vector3(0, -1, 0) : new Vector3(1, 0, 0);
                    text.AttachmentPoint = i == 0 ? MTextAttachmentPoint.MiddleRight
                        : MTextAttachmentPoint.MiddleLeft;

                    text.Value = string.Format("{0:0.0}M", j * MajorUnitZ.M);

                    text.Layer = Layers["テキスト"];
                    text.Style = textStyle;

                    doc.Entities.Add(text);
                }
            }
        }
        
        
        /// <summary>
        /// 軸を描く
        /// </summary>
        protected void DrawAxis2(DxfDocument doc) {

            // 基準となる直線の長さ
            var depth = DrawDepth.MM;

            // 基準となる直線を描く
            var baseLine = new Line(new Vector3(0, 0, 0),
                new Vector3(0, 0, -depth * ScaleZ)
            );
            baseLine.Layer = Layers["軸"];
            doc.Entities.Add(baseLine);


            // 最小値と最大値の中で大きいほうを左右に振る
            var slideValue = double.MaxValue;
            foreach (var datum in DataSet.DataSource) {
                foreach (var measureValue in datum.MeasureValues) {
                    // 軸数値
                    slideValue = Math.Min(slideValue, measureValue.X);
                }
            }

            // テキスト設定
            TextStyle textStyle = new TextStyle("Arial", "Arial.ttf");
            doc.TextStyles.Add(textStyle);

            // 軸ラベルの高さは、STRAの数値データの最大値 / 10を切り上げ、その後10cm単位で端数を処理する
            var textHeightBase = 10;
            // Only the smallest slide value sizes this frame: a minimum of -23 gives 30, times
            // ScaleXY.
            var textHeight = Math.Ceiling(Math.Abs(slideValue) / textHeightBase) * textHeightBase * ScaleXY;


            double lineHeight = textHeight / 5;

            double lineSpacingHeight2 = MajorUnitZ.MM * ScaleZ / 6;

            //両方と同じかそれよりひとまわり小さい数値
            double realLineHeight = Math.Min(lineHeight, lineSpacingHeight2);


            var rightLine = new Line(new Vector3(slideValue, 0, 0),
                new Vector3(slideValue, 0, depth));
            rightLine.Layer = Layers["軸"];
            doc.Entities.Add(rightLine);

            // 深さのテキストを書く
            for (int i = 5; i < (int)(depth / 1000); i += 5) {

                // Puts a depth label every 5 m, stopping before the whole-meter count of the
                // depth: 23000 mm gives 23, so labels go at 5, 10, 15 and 20 m.
                var text = new MText(new Vector3(-textHeight, 0, -i * 1000 * ScaleZ), textHeight);
                text.Normal = new Vector3(0, -1, 0);
                text.AttachmentPoint = MTextAttachmentPoint.MiddleRight;
                text.Value = string.Format("{0}M", i);
                text.Layer = Layers["テキスト"];
                text.Style = textStyle;
                doc.Entities.Add(text);
            }
        }
    }
}
