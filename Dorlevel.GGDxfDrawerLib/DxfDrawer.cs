/*
 * Base for drawers that turn a data set into a DXF file. The constructor sets scales of 1, empty
 * grid spacings and a fresh LayerBook, then calls the subclass's Init. Init can therefore register
 * layers, but it runs before the subclass constructor body. Draw(filePath) builds an AutoCAD 2010
 * document, sets its insertion units from LengthUnit and copies the registered layers into it. It
 * then hands the document to the subclass's Draw and saves it.
 */
using netDxf.Entities;
using netDxf;
using netDxf.Tables;
using netDxf.Units;
using netDxf.Collections;

namespace Dorlevel.GGDxfDrawerLib {
    abstract public class DxfDrawer {
        /// <summary>
        /// xy方向の拡大率
        /// </summary>
        public double ScaleXY { get; set; }

        /// <summary>
        /// z方向の拡大率
        /// </summary>
        public double ScaleZ { get; set; }

        /// <summary>
        /// 基準点
        /// </summary>
        public Point Origin { get; set; }

        /// <summary>
        /// 単位
        /// </summary>
        public LengthUnit LengthUnit { get; set; }

        /// <summary>
        /// レイヤーブック
        /// </summary>
        public LayerBook Layers { get; protected set; }

        /// <summary>
        /// 水平方向の罫線の間隔(m)
        /// </summary>
        public Length MajorUnitZ { get; set; }

        /// <summary>
        /// 水平方向の罫線を罫線間の間隔(m)
        /// </summary>
        public Length MinorUnitZ { get; set; }

        /// <summary>
        /// 鉛直方向の罫線間の間隔(mm)
        /// </summary>
        public Length MajorUnitXY { get; set; }

        /// <summary>
        /// 鉛直方向の罫線間に作る罫線の間隔(mm)
        /// </summary>
        public Length MinorUnitXY { get; set; }

        /// <summary>
        /// Layers must exist before Init fills it. The spacings stay Length.Empty (NaN) until a
        /// caller sets them.
        /// </summary>
        public DxfDrawer(Point origin) {
            Layers = new LayerBook();
            Origin = origin;
            ScaleXY = 1;
            ScaleZ = 1;
            MajorUnitXY = Length.Empty;
            MinorUnitXY = Length.Empty;
            MajorUnitZ = Length.Empty;
            MinorUnitZ = Length.Empty;

            Init();
        }

        protected abstract void Init();
        
        public void Draw(string filePath) {
            //
            // DxfDocument 初期化 
            //
            var doc = new DxfDocument(netDxf.Header.DxfVersion.AutoCad2010);

            //
            // 図面単位を設定する
            //
            doc.DrawingVariables.InsUnits = GetDrawingUnits();

            //
            // レイヤーを作成する
            //
            CreateLayers(doc);

            //
            // 描画
            //
            Draw(doc);

            //
            // ファイル出力
            //
            doc.Save(filePath);
        }

        protected abstract void Draw(DxfDocument doc);


        #region 計測対象下制御の補助メソッド
        /// <summary>
        /// Runs before the subclass's Draw, so the layers registered in Init are already in the
        /// document when entities are assigned to them.
        /// </summary>
        protected void CreateLayers(DxfDocument doc) {
            foreach (var layer in Layers.Values) {
                doc.Layers.Add(layer);
            }
        }

        protected DrawingUnits GetDrawingUnits() {
            switch (LengthUnit) {
                case LengthUnit.MM: return DrawingUnits.Millimeters;
                case LengthUnit.CM: return DrawingUnits.Centimeters;
                case LengthUnit.M: return DrawingUnits.Meters;
                // Any other LengthUnit value falls back to meters.
                default: return DrawingUnits.Meters;
            }
        }
        #endregion
    }
}
