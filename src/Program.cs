using System.Threading;

namespace Raldavan
{
    public static class Program
    {
        public static void Main()
        {
            Owner.Instance.Start();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
