/*
 * Builds a plain light-gray 54×46 bitmap each time Photo is read, and every call returns a new
 * Bitmap that the caller owns.
 */
using System.Drawing;

namespace AppAutoTest.Properties
{
    /// <summary>
    /// 程序资源
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// 恢复出厂设置按钮的图片（空白占位图）
        /// </summary>
        internal static Bitmap Photo
        {
            get
            {
                Bitmap photo = new Bitmap(54, 46);
                using (Graphics g = Graphics.FromImage(photo))
                    g.Clear(Color.LightGray);
                return photo;
            }
        }
    }
}
