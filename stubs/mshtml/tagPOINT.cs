// Stand-in for the MSHTML interop assembly's POINT structure, which no package served here holds.
namespace mshtml
{
    public struct tagPOINT
    {
        public int x;
        public int y;
    }
}
