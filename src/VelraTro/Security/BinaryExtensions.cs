/*
 * Extends byte arrays with saving an image to disk, first trying a copy made by Zoom with the
 * requested size and falling back to the raw bytes.
 */
using System;
using System.Drawing;
using System.IO;

namespace VelraTro.Security
{
    public static class BinaryExtensions
    {
        public static bool SaveImage(this byte[] bytes, string fileName, Size size)
        {
            bool result = false;
            FileInfo fi = new FileInfo(fileName);
            if (!fi.Directory.Exists) fi.Directory.Create();
            try
            {
                using (Image img = bytes.Zoom(size, true))
                {
                    result = img.SaveToFile(fi.FullName);
                }
            }
            catch (Exception)
            {
                result = false;
            }
            finally
            {
                // Runs both when SaveToFile returned false and when Zoom or SaveToFile threw. The
                // original bytes are then written unchanged, so the method returns true unless
                // this write itself throws.
                if (!result)
                {
                    File.WriteAllBytes(fi.FullName, bytes);
                    result = true;
                }
            }

            return result;
        }
    }
}
