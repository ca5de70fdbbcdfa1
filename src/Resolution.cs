/*
 * Holds a pair of integer X and Y values as a mutable struct.
 */
namespace Raldavan
{
    public struct Resolution
    {
        public int X;
        public int Y;
    }
}
