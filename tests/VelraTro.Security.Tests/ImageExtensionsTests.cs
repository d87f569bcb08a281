/*
 * Tests the image extensions, which shrink, crop, encode and save images. Test images are PNGs
 * with a red band on the left, a blue band on the right and lime between them. Sampling pixel
 * colours therefore shows which part of the source survives a crop. Saved files go into a fresh
 * temporary folder per test, which Dispose removes if anything created it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using VelraTro.Security;
using Xunit;

namespace VelraTro.Security.Tests
{
    public class ImageExtensionsTests : IDisposable
    {
        /// <summary>
        /// The folder is not created here; SaveImage must create it and any missing subfolders.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        /// <summary>
        /// A PNG with a red band on the left, a blue band on the right and lime between them.
        /// </summary>
        private static byte[] Png(int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.Lime);
                    // Each band is width / 16 wide, so 50 pixels for an 800-wide image.
                    graphics.FillRectangle(Brushes.Red, 0, 0, width / 16, height);
                    graphics.FillRectangle(Brushes.Blue, width - width / 16, 0, width / 16, height);
                }
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The stream is left open, since GDI+ needs it for as long as the image lives.
        /// </summary>
        private static Image Load(byte[] bytes) => Image.FromStream(new MemoryStream(bytes));

        /// <summary>
        /// Sorts a pixel by its strongest channel above 200; red is checked first, then green, then
        /// blue.
        /// </summary>
        private static string Dominant(Color color) => color.R > 200 ? "red" : color.G > 200 ? "lime" : color.B > 200 ? "blue" : "mixed";

        [Fact]
        public void SaveImage_WritesAShrunkCopyIntoANewFolder()
        {
            var file = Path.Combine(_folder, "a", "b", "photo.jpg");

            // 800x600 into 400x400 takes the smaller ratio, 400/800 = 0.5, giving 400x300 and
            // keeping the aspect ratio.
            Assert.True(Png(800, 600).SaveImage(file, new Size(400, 400)));

            using (var image = Image.FromFile(file))
                Assert.Equal(new Size(400, 300), image.Size);
        }

        [Fact]
        public void SaveImage_WritesBytesThatAreNoImageAsTheyAre()
        {
            var file = Path.Combine(_folder, "note.jpg");
            var bytes = Encoding.UTF8.GetBytes("not an image");

            // Bytes that do not decode as an image are still written, unchanged, and the call
            // reports success.
            Assert.True(bytes.SaveImage(file, new Size(400, 400)));
            Assert.Equal(bytes, File.ReadAllBytes(file));
        }

        [Theory]
        [InlineData(400, 400, 400, 300)]
        [InlineData(0, 300, 400, 300)]
        [InlineData(200, 0, 200, 150)]
        public void Zoom_FitsTheImageIntoTheBox(int width, int height, int expectedWidth, int expectedHeight)
        {
            using (var image = Png(800, 600).Zoom(new Size(width, height)))
                Assert.Equal(new Size(expectedWidth, expectedHeight), image.Size);
        }

        [Fact]
        public void Zoom_ReturnsAnImageThatFitsUnchanged()
        {
            using (var image = Load(Png(300, 200)))
                Assert.Same(image, image.Zoom(new Size(400, 400)));
        }

        [Fact]
        public void Zoom_OnlyZoomOutKeepsASmallImageSmallWhereOneSideIsSet()
        {
            // With onlyZoomOut set, 200x100 stays as it is. Without it, a width of 400 doubles it
            // to 400x200.
            using (var kept = Png(200, 100).Zoom(new Size(400, 0), true))
            using (var grown = Png(200, 100).Zoom(new Size(400, 0)))
            {
                Assert.Equal(new Size(200, 100), kept.Size);
                Assert.Equal(new Size(400, 200), grown.Size);
            }
        }

        [Fact]
        public void Crop_CoversTheBoxAndKeepsTheCentre()
        {
            // The image is scaled to cover the box, by max(0.5, 0.667), to about 533x400. About 66
            // pixels are then cut from each side to keep the centre. The bands, now about 33
            // pixels wide, are cut away, leaving lime at both edges.
            using (var image = (Bitmap)ImageExtensions.Crop(Png(800, 600), new Size(400, 400)))
            {
                Assert.Equal(new Size(400, 400), image.Size);
                Assert.Equal("lime", Dominant(image.GetPixel(1, 200)));
                Assert.Equal("lime", Dominant(image.GetPixel(200, 200)));
                Assert.Equal("lime", Dominant(image.GetPixel(398, 200)));
            }
        }

        [Fact]
        public void Crop_WidthOnlyScalesWithoutCutting()
        {
            // With no height, the image is only scaled to 400x300. Both bands, now 25 pixels wide,
            // stay at the edges.
            using (var image = (Bitmap)ImageExtensions.Crop(Png(800, 600), new Size(400, 0)))
            {
                Assert.Equal(new Size(400, 300), image.Size);
                Assert.Equal("red", Dominant(image.GetPixel(1, 150)));
                Assert.Equal("blue", Dominant(image.GetPixel(398, 150)));
            }
        }

        [Theory]
        [InlineData("photo.jpg", 0xFF, 0xD8)]
        [InlineData("photo.png", 0x89, 0x50)]
        [InlineData("photo.xyz", 0x89, 0x50)]
        public void SaveToFile_PicksTheCodecFromTheExtension(string name, byte first, byte second)
        {
            var file = Path.Combine(_folder, name);
            // The folder is created first, so SaveToFile always writes into an existing directory
            // here.
            Directory.CreateDirectory(_folder);

            using (var image = Load(Png(40, 30)))
                Assert.True(image.SaveToFile(file));

            // The first two bytes are the file signature: FF D8 for JPEG and 89 50 for PNG.
            Assert.Equal(new[] { first, second }, File.ReadAllBytes(file).Take(2));
        }

        [Fact]
        public void SaveToStream_AndToBytes_UseTheGivenFormat()
        {
            using (var image = Load(Png(40, 30)))
            using (var stream = new MemoryStream())
            {
                image.SaveToStream(stream, ImageFormat.Jpeg);

                Assert.Equal(new byte[] { 0xFF, 0xD8 }, stream.ToArray().Take(2));
                // ToBytes encodes the same image again, in the format it is given.
                Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, image.ToBytes(ImageFormat.Png).Take(4));
            }
        }

        [Fact]
        public void ToStream_IsReadFromItsStart()
        {
            var header = new byte[4];

            using (var image = Load(Png(40, 30)))
            using (var stream = image.ToStream(ImageFormat.Png))
                Assert.Equal(4, stream.Read(header, 0, 4));

            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, header);
        }
    }
}
