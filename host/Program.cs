// The Unity player's part: it will build the main scene, run frames and take typed taps (the start issue).
using System;

namespace SanGuoHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("SanGuo: the start is not there yet; Main and the scene join with the start issue.");
            return 1;
        }
    }
}
