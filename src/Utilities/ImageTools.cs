/*
 * Static helpers turn caller-supplied images into icons, fitted bitmaps and JPEG files or bytes,
 * and map raw image bytes to a file extension string. CaptureWebPage renders a page in an
 * off-screen browser control and draws it to a bitmap. The nested ScreenCapture class sends every
 * capture and save through CaptureWindow. CaptureWindow copies a window's pixels into a memory
 * device context with Win32 calls and returns them as a GDI+ image.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ResourceStrings = App2.ResourceStrings;

namespace Utilities
{
    /// <summary>
    /// 이미지 도구 (아이콘, 리사이즈, Jpeg 저장, 웹/화면 캡쳐)
    /// </summary>
    public class ImageTools
    {
        /// <summary>
        /// icon 만들기
        /// </summary>
        public static System.Drawing.Icon ToIcon(Image image, int resolution, bool preserveAspectRatio)
        {
            // The output is always a square of resolution by resolution pixels, and the source is
            // drawn into part or all of it.
            Bitmap bmpImage = new Bitmap(resolution, resolution);
            Graphics gfx = Graphics.FromImage(bmpImage);

            int destWidth = 0, destHeight = 0;
            int destX = 0, destY = 0;

            if (!preserveAspectRatio || image.Height == image.Width)
            {
                destX = destY = 0;
                destWidth = destHeight = resolution;
            }
            else
            {
                // Example: a 200x100 image at resolution 32 gives a ratio of 2.0, so it is drawn
                // at 32x16 with y = 8 and centred vertically. A 100x200 image gives 0.5 and is
                // drawn at 16x32 with x = 8. Square images, or preserveAspectRatio false, fill the
                // whole square instead.
                float srcAspectRatio = (float)image.Width / (float)image.Height;
                if (srcAspectRatio > 1.0f)
                {
                    destWidth = resolution;
                    destHeight = (int)(resolution / srcAspectRatio);
                    destX = 0;
                    destY = (resolution - destHeight) / 2;
                }
                else
                {
                    destWidth = (int)(resolution * srcAspectRatio);
                    destHeight = resolution;
                    destX = (resolution - destWidth) / 2;
                    destY = 0;
                }
            }

            gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            gfx.DrawImage(image, destX, destY, destWidth, destHeight);
            gfx.Flush();

            return Icon.FromHandle(bmpImage.GetHicon());
        }

        /// <summary>
        /// 이미지 데이터의 형식에 맞는 확장자
        /// </summary>
        /// <param name="bytes">이미지 데이터</param>
        /// <returns></returns>
        public static string GetImageExtension(byte[] bytes)
        {
            // The bytes are decoded only to learn RawFormat. Data GDI+ cannot read makes
            // FromStream throw, so it never reaches the fallback branch.
            Image image = Image.FromStream(new MemoryStream(bytes));
            string extension;

            // RawFormat is compared with each known format in turn. Any format not listed here
            // gets the final fallback string.
            if (image.RawFormat.Equals(ImageFormat.Bmp))
                extension = ResourceStrings.akjj();
            else if (image.RawFormat.Equals(ImageFormat.Emf))
                extension = ResourceStrings.akpr();
            else if (image.RawFormat.Equals(ImageFormat.Gif))
                extension = ResourceStrings.akjm();
            else if (image.RawFormat.Equals(ImageFormat.Icon))
                extension = ResourceStrings.aklb();
            else if (image.RawFormat.Equals(ImageFormat.Jpeg))
                extension = ResourceStrings.akjn();
            else if (image.RawFormat.Equals(ImageFormat.Png))
                extension = ResourceStrings.akjp();
            else if (image.RawFormat.Equals(ImageFormat.Tiff))
                extension = ResourceStrings.akjt();
            else if (image.RawFormat.Equals(ImageFormat.Wmf))
                extension = ResourceStrings.akps();
            else
                extension = ResourceStrings.afav();

            return extension;
        }

        /// <summary>
        /// 이미지 리사이즈
        /// </summary>
        /// <param name="url">이미지 파일 경로</param>
        /// <param name="width">가로</param>
        /// <param name="height">세로</param>
        /// <returns></returns>
        public static Bitmap ScaleBitmap(string url, int width, int height)
        {
            // The string goes to the Bitmap constructor, which reads it as a file path.
            Bitmap image = new Bitmap(url);

            Size size = new Size(width, height);
            int orgWidth = image.Width;
            int orgHeight = image.Height;
            float fScale = 0;
            float scaleWidth = 0;
            float scaleHeight = 0;

            // determine image ratio
            scaleWidth = (float)size.Width / orgWidth;
            scaleHeight = (float)size.Height / orgHeight;

            // determine image scale
            fScale = scaleHeight < scaleWidth ? scaleHeight : scaleWidth;

            // calculate for best fit
            int fitWidth = (int)(orgWidth * fScale);
            int fitHeight = (int)(orgHeight * fScale);

            // create a new Bitmap at fit size
            Bitmap bitmap = new Bitmap(fitWidth, fitHeight);

            // create new image at fit size
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, 0, 0, fitWidth, fitHeight);
            }

            // A separate copy is returned. This lets both the file-backed source and the drawing
            // target be disposed here, and disposing the source releases the file.
            Bitmap resizedImage = new Bitmap(bitmap);
            image.Dispose();
            bitmap.Dispose();
            return resizedImage;
        }

        /// <summary>
        /// 비트맵 Jpeg파일 쓰기 to file.
        /// </summary>
        /// <param name="bmp">BMP파일</param>
        /// <param name="quality">퀄리티</param>
        /// <param name="filename">이미지파일 이름</param>
        /// <param name="overwrite">덮어씌우기 허락</param>
        /// <returns></returns>
        public static bool SaveJpegFile(Bitmap bmp, long quality, string filename, bool overwrite)
        {
            //파일이 있는지?
            bool fileExists = File.Exists(filename);

            // With overwrite, an existing file is deleted before encoding starts. Without it, an
            // existing file makes the call return false and nothing is written.
            if (overwrite == true)
            {
                //덮어씌우기를 허락한다면 무조건 삭제 후 시작
                if (fileExists == true)
                    File.Delete(filename);
            }
            else
                //덮어씌우기를 허락안한다면 파일이 있을때 시작해서는 안됨.
                if (fileExists == true) return false;

            // Any exception while building the parameters, encoding or saving becomes a false
            // result.
            try
            {
                // Encoder parameter for image quality
                EncoderParameter qualityParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);

                // Jpeg image codec
                ImageCodecInfo jpegCodec = GetEncoderInfo(ResourceStrings.aicm());

                // No installed encoder matched the MIME type taken from the resource string, so
                // nothing is saved.
                if (jpegCodec == null) return false;

                EncoderParameters encoderParams = new EncoderParameters(1);
                encoderParams.Param[0] = qualityParam;
                bmp.Save(filename, jpegCodec, encoderParams);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// image 배열로 만들기
        /// </summary>
        /// <param name="bmp">비트맵</param>
        /// <returns></returns>
        public static Byte[] ToJpegBytes(Bitmap bmp)
        {
            MemoryStream ms = new MemoryStream();
            bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);

            byte[] bmpBytes = ms.GetBuffer();
            // The bitmap passed in is disposed here, so callers must not use it after this call.
            bmp.Dispose();
            ms.Close();

            byte[] rtnByte = bmpBytes;

            return rtnByte;
        }

        /// <summary>
        /// Returns the image codec with the given mime type
        /// </summary>
        /// <param name="mimeType"></param>
        /// <returns></returns>
        private static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            // Get image codecs for all image formats
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();

            // Find the correct image codec
            for (int i = 0; i < codecs.Length; i++)
            {
                // The match is exact and case-sensitive. The first encoder with that MIME type is
                // returned, and null means none matched.
                if (codecs[i].MimeType == mimeType)
                {
                    return codecs[i];
                }
            }

            return null;
        }

        /// <summary>
        /// 웹 URL 캡쳐
        /// </summary>
        /// <param name="url">url</param>
        /// <param name="width">가로</param>
        /// <returns></returns>
        public static System.Drawing.Bitmap CaptureWebPage(string url, int width)
        {
            // rtnbmp stays null until the bitmap is created, so a timeout or an exception before
            // that point yields null.
            Bitmap rtnbmp = null;
            int height = 0;
            WebBrowser wb = null;

            try
            {
                // WebBrowser hosts an ActiveX control and needs a single-threaded apartment
                // thread. Creating it on another thread throws, and the catch below turns that
                // into a null result.
                wb = new WebBrowser();
                wb.ScrollBarsEnabled = false;
                wb.ScriptErrorsSuppressed = true;
                wb.Navigate(url);
                // Pumps messages until loading is complete; without this the control never reaches
                // Complete. A page still loading after 30 seconds gives no image.
                DateTime deadline = DateTime.Now.AddSeconds(30);
                while (wb.ReadyState != WebBrowserReadyState.Complete)
                {
                    if (DateTime.Now > deadline)
                        return null;
                    try
                    {
                        // An exception from a pumped message is only written to debug output, and
                        // the wait continues.
                        Application.DoEvents();
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(ex);
                    }
                }

                System.Threading.Thread.Sleep(1500);

                // The body's scroll rectangle gives the full page size, not just the visible part.
                int pageWidth = wb.Document.Body.ScrollRectangle.Width;
                height = wb.Document.Body.ScrollRectangle.Height;

                // A positive width replaces the page's own width, while the height always comes
                // from the page. Example: on a 1200x3000 page, width 0 gives a 1200x3000 bitmap
                // and width 800 gives 800x3000.
                if (width > 0)
                    pageWidth = width;

                // The control is resized to the whole page so DrawToBitmap covers all of it rather
                // than the control's default size.
                wb.Width = pageWidth;
                wb.Height = height;

                rtnbmp = new Bitmap(pageWidth, height);
                wb.DrawToBitmap(rtnbmp, new Rectangle(0, 0, pageWidth, height));
            }
            catch
            {
            }
            finally
            {
                // The finally block also runs after the timeout return, so the browser is disposed
                // on every path.
                if (wb != null)
                    wb.Dispose();
            }

            return rtnbmp;
        }

        /// <summary>
        /// 화면 이미지 만들기
        /// </summary>
        public class ScreenCapture
        {
            public Image CaptureDesktop()
            {
                return CaptureWindow(UserNative.GetDesktopWindow());
            }

            public Image CaptureWindow(IntPtr hWnd)
            {
                // GetWindowDC covers the whole window, including title bar and borders, which
                // matches the GetWindowRect size taken next.
                IntPtr hDesktopDC = UserNative.GetWindowDC(hWnd);

                UserNative.NativeRect screen = new UserNative.NativeRect();

                UserNative.GetWindowRect(hWnd, ref screen);

                // GetWindowRect gives screen coordinates, so the size is the difference between
                // the edges. Example: a rect from (100,50) to (900,650) gives 800x600.
                int screenWith = screen.Right - screen.Left;
                int screenHeight = screen.Bottom - screen.Top;

                // A memory DC compatible with the window's DC gets a bitmap of that size selected
                // into it, which gives BitBlt a destination. The previously selected object is
                // kept so it can be restored.
                IntPtr hDestDC = GdiNative.CreateCompatibleDC(hDesktopDC);
                IntPtr hDestBitmap = GdiNative.CreateCompatibleBitmap(hDesktopDC, screenWith, screenHeight);
                IntPtr hDestBitmapOld = GdiNative.SelectObject(hDestDC, hDestBitmap);

                GdiNative.BitBlt(hDestDC, 0, 0, screenWith, screenHeight, hDesktopDC, 0, 0, GdiNative.SrcCopy);

                // The original object is put back before the DC is deleted, which leaves
                // hDestBitmap free to be converted and deleted on its own.
                GdiNative.SelectObject(hDestDC, hDestBitmapOld);
                GdiNative.DeleteDC(hDestDC);

                UserNative.ReleaseDC(hWnd, hDesktopDC);

                // FromHbitmap makes a GDI+ copy, so the native bitmap can be deleted right after.
                // Swapping these two steps would convert a handle that had already been freed.
                Image desktopImage = Image.FromHbitmap(hDestBitmap);

                GdiNative.DeleteObject(hDestBitmap);

                return desktopImage;
            }

            public void SaveWindow(IntPtr hWnd, String saveFilePath, ImageFormat format)
            {
                Image imgTarget = CaptureWindow(hWnd);

                imgTarget.Save(saveFilePath, format);
            }

            public Image CaptureWindowByTitle(string targetName, ImageFormat format)
            {
                // FindWindow with no class name looks for a top-level window whose title is
                // targetName.
                IntPtr hWnd = UserNative.FindWindow(0, targetName);
                Image imgTarget = CaptureWindow(hWnd);

                return imgTarget;
            }

            public void SaveWindowByTitle(string targetName, string saveFilePath, ImageFormat format)
            {
                IntPtr hWnd = UserNative.FindWindow(0, targetName);
                Image imgTarget = CaptureWindow(hWnd);

                // Unlike SaveWindow and SaveDesktop, this method deletes an existing file before
                // saving.
                if (File.Exists(saveFilePath))
                    File.Delete(saveFilePath);

                imgTarget.Save(saveFilePath, format);
            }

            public void SaveDesktop(String saveFilePath, ImageFormat format)
            {
                Image imgTarget = CaptureDesktop();

                imgTarget.Save(saveFilePath, format);
            }

            internal class GdiNative
            {
                public const int SrcCopy = 0x00CC0020;

                [DllImport("gdi32.dll")]
                public static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int wDest, int hDest, IntPtr hdcSource, int xSrc, int ySrc, int RasterOp);

                [DllImport("gdi32.dll")]
                public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

                [DllImport("gdi32.dll")]
                public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

                [DllImport("gdi32.dll")]
                public static extern bool DeleteDC(IntPtr hdc);

                [DllImport("gdi32.dll")]
                public static extern bool DeleteObject(IntPtr hObject);

                [DllImport("gdi32.dll")]
                public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);
            }

            public class UserNative
            {
                [DllImport("user32.dll")]
                public static extern IntPtr GetDesktopWindow();

                [DllImport("user32.dll")]
                public static extern IntPtr GetWindowDC(IntPtr hWnd);

                [DllImport("user32.dll")]
                public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDC);

                [DllImport("user32.dll")]
                public static extern IntPtr GetWindowRect(IntPtr hWnd, ref NativeRect rect);

                [DllImport("user32.dll", SetLastError = true)]
                public static extern IntPtr FindWindow(int lpClassName, String lpWindowName);

                /// <summary>
                /// The field order Left, Top, Right, Bottom matches the Win32 RECT layout that
                /// GetWindowRect fills through the ref argument.
                /// </summary>
                public struct NativeRect
                {
                    public int Left;
                    public int Top;
                    public int Right;
                    public int Bottom;
                }
            }
        }
    }
}
