/*
 * Resizes, crops and encodes System.Drawing images. The byte-array and stream overloads decode
 * with Image.FromStream and pass the Image to the core Zoom and Crop methods. Whenever Zoom or
 * Crop draws a new bitmap, it disposes the input image and returns the new one, so the caller owns
 * only the returned Image. Saving picks a GDI+ encoder by matching its FormatDescription, taken
 * either from a file extension through the static table or from an ImageFormat name. Quality
 * defaults to 100.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace System.Drawing
{
    public static class ImageExtensions
    {
        /// <summary>
        /// Maps upper-case extensions without a dot to encoder FormatDescription names for
        /// SaveToFile. It is filled once in the static constructor and only read afterwards.
        /// </summary>
        private static readonly Hashtable htExtensionFormatDescription;

        static ImageExtensions()
        {
            htExtensionFormatDescription = new Hashtable();

            htExtensionFormatDescription.Add("BMP", "BMP");
            htExtensionFormatDescription.Add("DIB", "BMP");
            htExtensionFormatDescription.Add("RLE", "BMP");
            htExtensionFormatDescription.Add("JPG", "JPEG");
            htExtensionFormatDescription.Add("JPEG", "JPEG");
            htExtensionFormatDescription.Add("JPE", "JPEG");
            htExtensionFormatDescription.Add("JFIF", "JPEG");
            htExtensionFormatDescription.Add("GIF", "GIF");
            htExtensionFormatDescription.Add("TIF", "TIFF");
            htExtensionFormatDescription.Add("TIFF", "TIFF");
            htExtensionFormatDescription.Add("PNG", "PNG");
        }

        /// <summary>
        /// 缩放动态调整图片大小。
        /// </summary>
        /// <param name="bytes">图片源素材。</param>
        /// <param name="size">指定图片显示大小。</param>
        /// <param name="isOnlyZoomOut">一是否只缩小。</param>
        public static Image Zoom(this byte[] bytes, Size size, bool isOnlyZoomOut = false)
        {
            // The MemoryStream is not disposed here, because Image.FromStream needs its stream to
            // stay open for the life of the decoded image.
            return Zoom(new MemoryStream(bytes), size, isOnlyZoomOut);
        }

        public static Image Zoom(Stream stream, Size size, bool isOnlyZoomOut = false)
        {
            return Zoom(Image.FromStream(stream), size, isOnlyZoomOut);
        }

        /// <summary>
        /// 缩放动态调整图片大小。
        /// </summary>
        /// <param name="image">图片源素材。</param>
        /// <param name="size">指定图片显示大小。</param>
        /// <param name="isOnlyZoomOut">一是否只缩小。</param>
        public static Image Zoom(this Image image, Size size, bool isOnlyZoomOut = false)
        {
            try
            {
                // Size.Empty means no target. An image already inside both bounds is returned
                // untouched, so with two positive bounds the image is never enlarged.
                if (size.Equals(Size.Empty)) return image;
                if (image.Width <= size.Width && image.Height <= size.Height) return image;

                // The sizes are kept as doubles so aspect ratios are not truncated. srcW and srcH
                // end up holding the output size and are cast to int only when the bitmap is
                // created.
                double dbW = size.Width, dbH = size.Height, srcW = image.Width, srcH = image.Height;

                if (dbW <= 0f && dbH <= 0f) return image;

                Image img = null;
                bool isScale = false;
                try
                {
                    // Height-only target. With size (0,100) and a 400x200 image, srcH = 100 and
                    // srcW = 100 * 2 = 200, giving 200x100. With isOnlyZoomOut, this branch runs
                    // only if the source is taller than the target.
                    if (dbW <= 0f && dbH > 0f && (!isOnlyZoomOut || srcH > dbH)) //若只设定长度，宽度按比例;
                    {
                        srcH = dbH;
                        srcW = dbH * ((double)image.Width / image.Height);
                        dbW = srcW;
                        isScale = true;
                    }
                    else if (dbW > 0f && dbH <= 0f && (!isOnlyZoomOut || srcW > dbW))//若只设定宽度，长度按比例;
                    {
                        srcW = dbW;
                        srcH = dbW * ((double)image.Height / image.Width);
                        dbH = srcH;
                        isScale = true;
                    }
                    else if (dbW > 0f && dbH > 0f) //若同时设定了长度和宽度;
                    {
                        // Fits the image inside the box. When the box is proportionally no wider
                        // than the image, width is the limiting side. With box 100x100 and image
                        // 400x200, 1 <= 2, so srcH = 100 * (200/400) = 50 and srcW = 100. A
                        // 200x400 image takes the other branch and becomes 50x100.
                        if ((dbW / dbH) <= (srcW / srcH) && (!isOnlyZoomOut || srcW > dbW))
                        {
                            srcH = dbW * (srcH / srcW);
                            srcW = dbW;
                            isScale = true;
                        }
                        else if (!isOnlyZoomOut || srcH > dbH)
                        {
                            srcW = dbH * (srcW / srcH);
                            srcH = dbH;
                            isScale = true;
                        }
                    }

                    if (isScale)
                    {
                        // Casting truncates, so a computed 12.5 becomes 12. A side under one pixel
                        // makes the Bitmap constructor throw, and that exception reaches the
                        // caller.
                        img = new Bitmap((int)srcW, (int)srcH);
                        using (var ig = Graphics.FromImage(img))
                        {
                            ig.CompositingQuality = CompositingQuality.HighQuality;
                            ig.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            ig.SmoothingMode = SmoothingMode.HighQuality;

                            ig.Clear(Color.Transparent);
                            // Maps the whole source rectangle onto the whole new bitmap, which is
                            // where the scaling happens.
                            ig.DrawImage(
                                image,
                                new Rectangle(new Point(0, 0), img.Size),
                                new Rectangle(new Point(0, 0), image.Size),
                                GraphicsUnit.Pixel);
                        }

                        // Ownership moves here: the caller's image is disposed and the new bitmap
                        // replaces it, so callers must not use the original after a resize.
                        if (image != null) image.Dispose();
                        image = img;
                    }
                }
                catch (System.Exception e)
                {
                    // Frees the partly built bitmap on failure. The input image has not been
                    // disposed yet at any point that can throw.
                    if (img != null) img.Dispose();
                    throw e;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return image;
        }

        /// <summary>
        /// 裁剪调整图片大小。
        /// </summary>
        /// <param name="bytes">图片源素材。</param>
        /// <param name="size">指定图片显示大小。</param>
        public static Image Crop(byte[] bytes, Size size)
        {
            return Crop(new MemoryStream(bytes), size);
        }

        public static Image Crop(Stream stream, Size size)
        {
            return Crop(Image.FromStream(stream), size);
        }

        /// <summary>
        /// 裁剪调整图片大小。
        /// </summary>
        /// <param name="image">图片源素材。</param>
        /// <param name="size">指定图片显示大小。</param>
        public static Image Crop(this Image image, Size size)
        {
            try
            {
                // Unlike Zoom, there is no early return for small images, so Crop also enlarges an
                // image to reach the target.
                double dbW = size.Width, dbH = size.Height, srcW = image.Width, srcH = image.Height;

                if (dbW <= 0f && dbH <= 0f) return image;

                Image img = null;
                bool isScale = false;
                try
                {
                    // With one bound set, the result is a plain proportional scale. dbW and dbH
                    // become the scaled size, the bitmap matches it, and the offset computed below
                    // is zero.
                    if (dbW <= 0f && dbH > 0f) //若只设定长度，宽度按比例;
                    {
                        srcH = dbH;
                        srcW = dbH * ((double)image.Width / image.Height);
                        dbW = srcW;
                        isScale = true;
                    }
                    else if (dbW > 0f && dbH <= 0f)//若只设定宽度，长度按比例;
                    {
                        srcW = dbW;
                        srcH = dbW * ((double)image.Height / image.Width);
                        dbH = srcH;
                        isScale = true;
                    }
                    else if (dbW > 0f && dbH > 0f) //若同时设定了长度和宽度;
                    {
                        // Cover fit: scales so the image fills the box on both sides and overflows
                        // on one. A relatively wider image is scaled to the box height and its
                        // width overflows. A relatively taller one is scaled to the box width.
                        if ((dbW / dbH) <= (srcW / srcH))
                        {
                            srcW = dbH * (srcW / srcH);
                            srcH = dbH;
                            isScale = true;
                        }
                        else
                        {
                            srcH = dbW * (srcH / srcW);
                            srcW = dbW;
                            isScale = true;
                        }
                    }

                    if (isScale)
                    {
                        img = new Bitmap((int)dbW, (int)dbH);

                        // Offset of the centred crop in source pixels: half the overflow,
                        // converted back to source scale with integer math. With box 100x100 and
                        // image 400x200, the scaled size is 200x100, so X = 400 * (200 - 100) /
                        // (200 * 2) = 100 and Y = 0.
                        Point lct = new Point(
                            image.Width * ((int)srcW - img.Width) / ((int)srcW * 2),
                            image.Height * ((int)srcH - img.Height) / ((int)srcH * 2)
                            );

                        using (var ig = Graphics.FromImage(img))
                        {
                            ig.CompositingQuality = CompositingQuality.HighQuality;
                            ig.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            ig.SmoothingMode = SmoothingMode.HighQuality;

                            ig.Clear(Color.Transparent);
                            // The source rectangle trims the offset from both sides. In the
                            // example it takes the central 200x200 region (x 100 to 300, full
                            // height) and draws it into the 100x100 bitmap.
                            ig.DrawImage(
                                image,
                                new Rectangle(new Point(0, 0), img.Size),
                                new Rectangle(lct, new Size(image.Width - lct.X * 2, image.Height - lct.Y * 2)),
                                GraphicsUnit.Pixel);
                        }

                        if (image != null) image.Dispose();
                        image = img;
                    }
                }
                catch (System.Exception e)
                {
                    if (img != null) img.Dispose();
                    throw e;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return image;
        }

        /// <summary>
        /// Decodes the bytes and writes them re-encoded at quality 100. The decoded image and its
        /// stream are disposed afterwards.
        /// </summary>
        public static bool SaveImage(this byte[] bytes, string filename)
        {
            return SaveImage(bytes, filename, 100);
        }

        public static bool SaveImage(this byte[] bytes, string filename, int quality)
        {
            bool isOk = false;
            using (var stream = new MemoryStream(bytes))
            {
                using (var img = Image.FromStream(stream))
                {
                    isOk = img.SaveToFile(filename, quality);
                }
            }

            return isOk;
        }

        /// <summary>
        /// 保存文件。
        /// </summary>
        /// <param name="filename">保存文件名（绝对路径）。</param>
        public static bool SaveToFile(this Image img, string filename, int quality)
        {
            bool isOk = false;

            byte[] bytes = null;
            string extension;
            System.Drawing.Imaging.ImageCodecInfo encoder;

            try
            {
                // The extension picks the encoder: ".jpg" gives "JPEG", and a missing or unlisted
                // extension falls back to "PNG". The written format can therefore differ from what
                // the file name suggests.
                extension = Path.GetExtension(filename);
                string formatDescription = extension.FormatDescription();

                using (var param = new System.Drawing.Imaging.EncoderParameters())
                {
                    using (var encoderParameter = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality))
                    {
                        param.Param[0] = encoderParameter;
                        encoder = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders().FirstOrDefault(ici => ici != null && ici.FormatDescription != null && ici.FormatDescription.Equals(formatDescription, StringComparison.OrdinalIgnoreCase));

                        // Encodes into memory first, so a failed encode leaves any existing file
                        // at the path untouched.
                        using (var ms = new MemoryStream())
                        {
                            img.Save(ms, encoder, param);
                            bytes = ms.ToArray();
                        }
                    }
                }
            }
            finally
            {
                // Runs even when encoding throws. In that case bytes is still null, nothing is
                // written, and the exception continues to the caller. Only a non-empty encode
                // writes the file and returns true.
                if (bytes != null && bytes.Length > 0)
                {
                    File.WriteAllBytes(filename, bytes);
                    isOk = true;
                }
            }

            return isOk;
        }

        public static bool SaveToFile(this Image img, string filename)
        {
            return img.SaveToFile(filename, 100);
        }

        public static void SaveToStream(this Image img, Stream stream, ImageFormat format, int quality)
        {
            using (var param = new System.Drawing.Imaging.EncoderParameters())
            {
                using (var encoderParameter = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality))
                {
                    param.Param[0] = encoderParameter;
                    // Compares the codec FormatDescription with format.ToString(), ignoring case.
                    // For example, ImageFormat.Jpeg yields "Jpeg", which matches the "JPEG" codec.
                    var encoder = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders().FirstOrDefault(ici => ici != null && ici.FormatDescription.Equals(format.ToString(), StringComparison.OrdinalIgnoreCase));

                    img.Save(stream, encoder, param);
                }
            }
        }

        public static void SaveToStream(this Image img, Stream stream, ImageFormat format)
        {
            SaveToStream(img, stream, format, 100);
        }

        /// <summary>
        /// 保存文件。
        /// </summary>
        /// <param name="filename">保存文件名（绝对路径）。</param>
        public static bool SaveToStream(this Image img, string filename)
        {
            return img.SaveToFile(filename, 100);
        }

        public static MemoryStream ToStream(this Image img, ImageFormat format, int quality)
        {
            // The stream is returned rewound, ready to be read.
            var stream = new MemoryStream();
            img.SaveToStream(stream, format, quality);
            stream.Position = 0;

            return stream;
        }

        public static MemoryStream ToStream(this Image img, ImageFormat format)
        {
            return img.ToStream(format, 100);
        }

        public static byte[] ToBytes(this Image img, ImageFormat format, int quality)
        {
            byte[] bytes = null;

            using (var stream = img.ToStream(format, quality))
            {
                // ToArray copies the whole buffer regardless of Position.
                bytes = stream.ToArray();
            }

            return bytes;
        }

        public static byte[] ToBytes(this Image img, ImageFormat format)
        {
            return img.ToBytes(format, 100);
        }

        /// <summary>
        /// Accepts an extension with or without leading dots, in any case. ".jpg" and "jpg" both
        /// become "JPG" and map to "JPEG". An unlisted extension such as ".webp" falls back to
        /// "PNG", as do null and blank input.
        /// </summary>
        public static string FormatDescription(this string extension)
        {
            if (string.IsNullOrWhiteSpace(extension)) return "PNG";

            extension = extension.TrimStart('.').ToUpper();

            return htExtensionFormatDescription.ContainsKey(extension) ? htExtensionFormatDescription[extension].ToString() : "PNG";
        }
    }
}
