// Replacement for the document camera SDK's file merging (MToolkit.Controls.VideoManager.CombineFileModel.CombineFile):
// the PDF list into one PDF, one page per picture (PDFsharp); the TIF list into one multi-page TIFF;
// two pictures into one (stacked, side by side, or the second drawn into a box on the first).
// The PDF path needs no WPF while the quality is 100 or more and every picture is a JPEG or PNG
// (PDFsharp reads those itself); any other picture, and every picture below quality 100 (re-encoded
// as JPEG at that quality), goes through WPF's codecs (Reencode). TIFF and merging use WPF.
// On any failure (a picture missing or unreadable) the output is left unwritten.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace MToolkit.Controls.VideoManager.CombineFileModel
{
    public class CombineFile
    {
        private readonly List<string> pdfList = new List<string>();
        private readonly List<string> tifList = new List<string>();

        public void AddFileToPDFList(string file)
        {
            pdfList.Add(file);
        }

        public void AddFileToTIFList(string file)
        {
            tifList.Add(file);
        }

        /// <summary>One page per picture, in list order, each page the picture's size.</summary>
        public void CombinePDF(string desFileName, int quality)
        {
            if (pdfList.Count == 0)
            {
                return;
            }
            try
            {
                PdfDocument doc = new PdfDocument();
                foreach (string file in pdfList)
                {
                    string ext = Path.GetExtension(file).ToLowerInvariant();
                    byte[] data = quality >= 100 && (ext == ".jpg" || ext == ".jpeg" || ext == ".png") ? File.ReadAllBytes(file) : Reencode(file, quality);
                    XImage image = XImage.FromStream(new MemoryStream(data));
                    PdfPage page = doc.AddPage();
                    page.Width = XUnit.FromPoint(image.PointWidth);
                    page.Height = XUnit.FromPoint(image.PointHeight);
                    using (XGraphics gfx = XGraphics.FromPdfPage(page))
                    {
                        gfx.DrawImage(image, 0, 0, image.PointWidth, image.PointHeight);
                    }
                }
                doc.Save(desFileName);
            }
            catch (Exception)
            {
            }
        }

        // JPEG at the quality below 100, else PNG (for pictures PDFsharp cannot read itself). Uses WPF.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] Reencode(string file, int quality)
        {
            BitmapEncoder encoder = quality < 100 ? new JpegBitmapEncoder { QualityLevel = Math.Max(1, quality) } : new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(ImageFile.Load(file)));
            MemoryStream ms = new MemoryStream();
            encoder.Save(ms);
            return ms.ToArray();
        }

        /// <summary>One TIFF page per picture, in list order.</summary>
        public void CombineTIF(string desFileName)
        {
            if (tifList.Count == 0)
            {
                return;
            }
            try
            {
                TiffBitmapEncoder encoder = new TiffBitmapEncoder();
                foreach (string file in tifList)
                {
                    encoder.Frames.Add(BitmapFrame.Create(ImageFile.Load(file)));
                }
                using (FileStream fs = new FileStream(desFileName, FileMode.Create))
                {
                    encoder.Save(fs);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Two pictures into output (format from its extension). With a box (width and height
        /// above 0: picture in picture) image2 is scaled into the box x, y, width, height on image1;
        /// else type 2, 4 put image1 left of image2, type 1 image2 above image1, others (7, 9)
        /// image1 above image2.
        /// </summary>
        public void ImageMerging(string image1, string image2, string output, int type, int x, int y, int width, int height)
        {
            try
            {
                BitmapSource a = ImageFile.Load(image1), b = ImageFile.Load(image2);
                int w, h;
                if (width > 0 && height > 0)
                {
                    w = a.PixelWidth;
                    h = a.PixelHeight;
                    b = new TransformedBitmap(b, new ScaleTransform(width / (double)b.PixelWidth, height / (double)b.PixelHeight));
                }
                else if (type != 2 && type != 4)
                {
                    // Type 1: image2 on top, image1 below it (CombineFileHelper.CombineImage).
                    // 7, 9 (double capture): the first shot, image1, on top, as sp_combine shows it.
                    if (type == 1)
                    {
                        BitmapSource t = a; a = b; b = t;
                    }
                    w = Math.Max(a.PixelWidth, b.PixelWidth);
                    h = a.PixelHeight + b.PixelHeight;
                    x = 0;
                    y = a.PixelHeight;
                }
                else
                {
                    w = a.PixelWidth + b.PixelWidth;
                    h = Math.Max(a.PixelHeight, b.PixelHeight);
                    x = a.PixelWidth;
                    y = 0;
                }
                byte[] pixels = new byte[w * h * 4];
                Array.Fill(pixels, (byte)255);
                Blit(pixels, w, h, a, 0, 0);
                Blit(pixels, w, h, b, x, y);
                ImageFile.Save(BitmapSource.Create(w, h, 96, 96, PixelFormats.Bgr32, null, pixels, w * 4), output, 95);
            }
            catch (Exception)
            {
            }
        }

        // Copies src into the Bgr32 buffer dst (dw x dh) at x, y, clipped to dst.
        private static void Blit(byte[] dst, int dw, int dh, BitmapSource src, int x, int y)
        {
            src = new FormatConvertedBitmap(src, PixelFormats.Bgr32, null, 0);
            int w = src.PixelWidth, h = src.PixelHeight;
            byte[] buf = new byte[w * h * 4];
            src.CopyPixels(buf, w * 4, 0);
            int x0 = Math.Max(0, -x), x1 = Math.Min(w, dw - x);
            for (int r = 0; r < h && x1 > x0; r++)
            {
                if (y + r >= 0 && y + r < dh)
                {
                    Buffer.BlockCopy(buf, (r * w + x0) * 4, dst, ((y + r) * dw + x + x0) * 4, (x1 - x0) * 4);
                }
            }
        }
    }
}
