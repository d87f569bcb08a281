using System;
using System.Drawing;
using System.IO;
using VelraTro.Security;

namespace Example
{
    /// <summary>
    /// Saves a copy of IMAGE that fits WIDTH x HEIGHT to OUT, then prints OUT's size.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- IMAGE WIDTH HEIGHT OUT");
                return 1;
            }

            var bytes = File.ReadAllBytes(args[0]);
            bytes.SaveImage(args[3], new Size(int.Parse(args[1]), int.Parse(args[2])));

            using (var image = Image.FromFile(args[3]))
            {
                Console.WriteLine($"{image.Width}x{image.Height}");
            }

            return 0;
        }
    }
}
