using System;

namespace OneNoteMath
{
    /// <summary>
    /// Does the host's part of a click: creates the add-in and calls OnClick on the page whose ID is given.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Console.WriteLine(new AddInSample().OnClick(args[0]));
        }
    }
}
