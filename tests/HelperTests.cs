using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using VelraDex;
using VelraDex.Helper;
using Xunit;

namespace CamScan.Tests
{
    // Jobs 23-25 and 27-30: the soft-info file, the ID-card sheet, PDF merge, TIF size, file
    // filters, the logs and the message-word split.
    public class HelperTests : TempDir
    {
        /// <summary>
        /// XMLHelper.si, HOME and the two ListFilesFilter flags are shared by the whole process;
        /// their values are kept here and put back in Dispose, so other tests start from them.
        /// </summary>
        private readonly SoftInfo softInfo = XMLHelper.si;
        private readonly string home = Environment.GetEnvironmentVariable("HOME");
        private readonly bool imageEnable = ListFilesFilter.ImageEnable;
        private readonly bool docFilesEnable = ListFilesFilter.DocFilesEnable;

        public HelperTests()
        {
            // LogHelper writes under the Documents folder, which on Linux is $HOME/Documents.
            Directory.CreateDirectory(Path.Combine(Dir, "home", "Documents"));
            Environment.SetEnvironmentVariable("HOME", Path.Combine(Dir, "home"));
        }

        public override void Dispose()
        {
            XMLHelper.si = softInfo;
            Environment.SetEnvironmentVariable("HOME", home);
            ListFilesFilter.ImageEnable = imageEnable;
            ListFilesFilter.DocFilesEnable = docFilesEnable;
            base.Dispose();
        }

        [Fact]
        public void ReadXML_FillsSoftInfo()
        {
            string path = Write("SoftInfo.xml", @"<?xml version=""1.0"" encoding=""utf-8""?>
<SoftInfo><Soft_Name1>高拍仪</Soft_Name1><Soft_Name2>扫描</Soft_Name2><Soft_Name1_En>Cam</Soft_Name1_En>
<Soft_Name2_En>Scan</Soft_Name2_En><Soft_WindowsIcon>CamScan_ico.ico</Soft_WindowsIcon></SoftInfo>");

            // ReadXML replaces the static XMLHelper.si, which Dispose restores.
            XMLHelper.ReadXML(path);

            SoftInfo si = XMLHelper.si;
            Assert.Equal(("高拍仪", "扫描", "Cam", "Scan", "CamScan_ico.ico"), (si.Soft_Name1, si.Soft_Name2, si.Soft_Name1_En, si.Soft_Name2_En, si.Soft_WindowsIcon));
        }

        [Fact]
        public void WriteIDInfo_WritesHeaderAndFields()
        {
            string path = Path.Combine(Dir, "id.xlsx");

            // Six '|'-separated fields give a header line and one data line, tab-separated in the
            // same order.
            Assert.True(ExcelHelper.WriteIDInfo("张三|男|汉|19900101|北京市东城区|110101199001011234", path));

            Assert.Equal(new[] { "姓名\t性别\t民族\t生日\t地址\t身份证号", "张三\t男\t汉\t19900101\t北京市东城区\t110101199001011234" }, File.ReadAllLines(path));
        }

        [Fact]
        public void WriteIDInfo_NeitherSheetNorTextWritten_ReturnsFalse()
        {
            // The folder does not exist, so neither the sheet nor the text line can be written.
            string path = Path.Combine(Dir, "no-such-folder", "id.xlsx");

            Assert.False(ExcelHelper.WriteIDInfo("张三|男|汉|19900101|北京市东城区|110101199001011234", path));
        }

        [Fact]
        public void WriteIDInfo_TooFewFields_AppendsTextLine()
        {
            string path = Write("id.txt", "'earlier" + Environment.NewLine);

            // With fewer than six fields the raw string is added after the earlier lines, prefixed
            // with an apostrophe.
            Assert.True(ExcelHelper.WriteIDInfo("张三|男", path));

            Assert.Equal(new[] { "'earlier", "'张三|男" }, File.ReadAllLines(path));
        }

        [Fact]
        public void CombinePDF_OnePagePerPictureInOrder()
        {
            // A 4x2 and a 2x4 picture.
            string wide = Write("wide.png", Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAACCAIAAADwyuo0AAAAEElEQVR4nGP4z8AARwzIHABvqgf5gNwAKAAAAABJRU5ErkJggg=="));
            string tall = Write("tall.png", Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAAECAIAAAArjXluAAAAEElEQVR4nGP4z8AARAzYKAB3pAf53le34gAAAABJRU5ErkJggg=="));
            string pdf = Path.Combine(Dir, "out.pdf");

            CombineFileHelper.CombinePDF(new List<string> { wide, tall }, pdf, 100);

            PdfDocument doc = PdfReader.Open(pdf, PdfDocumentOpenMode.Import);
            Assert.Equal(2, doc.PageCount);
            // Each page takes its picture's orientation, in list order.
            Assert.True(doc.Pages[0].Width.Point > doc.Pages[0].Height.Point);
            Assert.True(doc.Pages[1].Width.Point < doc.Pages[1].Height.Point);
        }

        // A TIFF header ("II" little-endian, "MM" big-endian) and one directory of (tag, type,
        // value) entries; a SHORT value sits in the first two bytes of its field.
        private string WriteTif(string name, bool bigEndian, params (short tag, short type, int value)[] entries)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            short S(short v) => bigEndian ? System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(v) : v;
            int L(int v) => bigEndian ? System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(v) : v;
            w.Write(bigEndian ? new[] { (byte)'M', (byte)'M' } : new[] { (byte)'I', (byte)'I' });
            w.Write(S(42));
            // The header is 8 bytes (byte order, 42, directory offset), so the directory follows
            // right after it.
            w.Write(L(8));
            w.Write(S((short)entries.Length));
            foreach (var e in entries)
            {
                w.Write(S(e.tag));
                w.Write(S(e.type));
                w.Write(L(1));
                if (e.type == 3)
                {
                    w.Write(S((short)e.value));
                    // Pads the 4-byte value field; zero reads the same in either byte order.
                    w.Write((short)0);
                }
                else
                {
                    w.Write(L(e.value));
                }
            }
            // A next-directory offset of 0 ends the directory chain.
            w.Write(0);
            return Write(name, ms.ToArray());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ReadTIF_ReadsWidthAndHeight(bool bigEndian)
        {
            // Width as SHORT, height as LONG, after a compression tag.
            string tif = WriteTif("a.tif", bigEndian, (259, 3, 1), (256, 3, 590), (257, 4, 390));
            ReadTIF reader = new ReadTIF();

            reader.TifFile(tif);

            Assert.Equal((590, 390), (reader.GetW(), reader.GetH()));
        }

        [Fact]
        public void ReadTIF_NoSizeTags_ZeroByZero()
        {
            ReadTIF reader = new ReadTIF();

            reader.TifFile(WriteTif("none.tif", false, (259, 3, 1)));

            Assert.Equal((0, 0), (reader.GetW(), reader.GetH()));
        }

        [Fact]
        public void ListFilesFilter_ImagesByLastExtension()
        {
            Assert.Equal(".jpg,.jpeg,.png,.gif,.bmp,.tif", ListFilesFilter.FilesFilter);
            Assert.True(ListFilesFilter.IsImage(Path.Combine(Dir, "scan.JPG")));
            // Only the last extension counts, in any letter case.
            Assert.False(ListFilesFilter.IsImage(Path.Combine(Dir, "scan.jpg.pdf")));
        }

        [Theory]
        [InlineData(false, false, "")]
        [InlineData(true, true, ".jpg,.jpeg,.png,.gif,.bmp,.tif,.docx,.pdf,.txt")]
        public void ListFilesFilter_FilterOfTheEnabledGroups(bool images, bool documents, string expected)
        {
            ListFilesFilter.ImageEnable = images;
            ListFilesFilter.DocFilesEnable = documents;

            // With both groups off the filter is empty; "".Split(',') gives one empty entry, which
            // matches the expected side.
            Assert.Equal(expected.Split(','), ListFilesFilter.FilesFilter.Split(','));
        }

        // The file LogHelper names: the Documents folder + "\Log\" + name, whatever "\" means here.
        private static string LogFile(string name)
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\Log\\" + name;
        }

        [Fact]
        public void LogHelper_AppendsTimedLines()
        {
            Assert.True(LogHelper.WriteLog("one"));
            Assert.True(LogHelper.WriteLog("two"));
            Assert.True(LogHelper.WriteErrorLog("bad"));

            string[] log = File.ReadAllLines(LogFile("CamScan_log.txt"));
            // Error lines go to their own file, so this one holds only the two plain entries.
            Assert.Equal(2, log.Length);
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d \d{3}:one$", log[0]);
            Assert.EndsWith(":two", log[1]);
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d \d{3}:bad$", Assert.Single(File.ReadAllLines(LogFile("CamScan_Errorlog.txt"))));
        }

        [Fact]
        public void LogHelper_UnwritableFile_ReturnsFalse()
        {
            // A directory at the log path makes the write fail, and WriteErrorLog reports that as
            // false.
            Directory.CreateDirectory(LogFile("CamScan_Errorlog.txt"));

            Assert.False(LogHelper.WriteErrorLog("bad"));
        }

        [Theory]
        [InlineData(0x00050003, 5u, 3u)]
        [InlineData(unchecked((int)0x80010002), 0x8001u, 2u)]
        public void ShellHelper_SplitsTheWord(int word, uint hi, uint lo)
        {
            // These are the high and low 16 bits, unsigned: 0x80010002 gives 0x8001 and 2, not a
            // negative high word.
            Assert.Equal(hi, ShellHelper.HiWord(new IntPtr(word)));
            Assert.Equal(lo, ShellHelper.LoWord(new IntPtr(word)));
        }
    }
}
