/*
 * Mutable pair of integer x and y coordinates.
 */
namespace EvteRen.ShowUserInfo
{
    public struct POINT
    {
        public int x;
        public int y;

        public POINT(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
