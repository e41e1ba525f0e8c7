namespace Dorlevel.GGDxfDrawerLib
{
    /// <summary>
    /// 線種タイプ
    /// </summary>
    public enum DrawingStyle
    {
        /// <summary>
        /// 非表示（作図しない）
        /// </summary>
        None,

        /// <summary>
        /// X軸のみ表示
        /// </summary>
        XOnly,

        /// <summary>
        /// Y軸のみ表示
        /// </summary>
        YOnly,

        /// <summary>
        /// XY軸両方表示
        /// </summary>
        XandY,
    }

    /// <summary>
    /// Length units take implicit values 0, 1 and 2 in this order, so reordering or inserting
    /// members changes any stored integer.
    /// </summary>
    public enum LengthUnit
    {
        MM,
        CM,
        M,
    }
}
namespace Dorlevel.GGDxfDrawerLib.Clino
{
    /// <summary>
    /// 作図データタイプ
    /// </summary>
    public enum DrawScaleType
    {
        //普通の磁北目盛り
        Pole,

        //方位角
        Angle
    }
}
