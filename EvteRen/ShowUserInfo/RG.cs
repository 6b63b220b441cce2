namespace EvteRen.ShowUserInfo
{
    /// <summary>
    /// Integer rectangle of left, top, width and height. ToString prints the members for logging.
    /// </summary>
    public class RG
    {
        public int Left { get; set; }

        public int Top { get; set; }

        public int Widht { get; set; }

        public int Height { get; set; }

        public RG(int left, int top, int widht, int height)
        {
            this.Left = left;
            this.Top = top;
            this.Widht = widht;
            this.Height = height;
        }

        public override string ToString()
        {
            // The label reads "Width" even though the property is named Widht.
            return "Left:" + this.Left + ",Top:" + this.Top + ",Width:" + this.Widht + ",Height:" + this.Height;
        }
    }
}
