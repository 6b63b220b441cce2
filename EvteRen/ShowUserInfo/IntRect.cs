/*
 * Plain mutable rectangle of integer left, top, width and height values.
 */
namespace EvteRen.ShowUserInfo
{
    public class IntRect
    {
        public int Left { get; set; }

        public int Top { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public IntRect(int left, int top, int width, int height)
        {
            this.Left = left;
            this.Top = top;
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// For example, new IntRect(1, 2, 3, 4) formats as Left:1,Top:2,Width:3,Height:4.
        /// </summary>
        public override string ToString()
        {
            return "Left:" + this.Left + ",Top:" + this.Top + ",Width:" + this.Width + ",Height:" + this.Height;
        }
    }
}
