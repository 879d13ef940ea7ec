// The phone's stand-in (stubs/Host): starts the app and reads commands from standard input.
using System;

namespace Host
{
    static class Program
    {
        static void Main()
        {
            using Phone phone = new Phone();
            Console.Write(phone.Screen());
            string line;
            while (!phone.Quit && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length > 0)
                {
                    Console.Write("> " + line + Environment.NewLine + phone.Do(line));
                }
            }
        }
    }
}
