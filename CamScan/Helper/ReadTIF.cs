using System;
using System.Buffers.Binary;
using System.IO;

namespace VelraDex.Helper
{
    // Reads how many pixels the X and Y edges are
    public class ReadTIF : IDisposable// Reads a TIF way, like 590x390
    {
        private struct DE
        {
            public Int16 tag;
            public Int16 type;
            public Int32 length;
            public Int32 valueOffset;
        }

        private struct IFH
        {
            public Char[] ByteOrder;
            public Int16 Version;
            public Int32 OffsetToFirstFID;
        }


        /// <summary>
        /// These keep their previous value, 0 at first, if the width or height tag is absent.
        /// </summary>
        int Width;
        int Height;
        Int16 NumOfDE;
       
        Int32 NextOffsetFID;
        IFH myIFH;
        // "MM" files store every number big-endian; BinaryReader reads little-endian.
        bool bBigEndian;

        Int16 Order(Int16 value)
        { return bBigEndian ? BinaryPrimitives.ReverseEndianness(value) : value; }
        Int32 Order(Int32 value)
        { return bBigEndian ? BinaryPrimitives.ReverseEndianness(value) : value; }

        public void DefineIFH()
        {
            myIFH.ByteOrder = new Char[2];
            myIFH.ByteOrder[0] = Convert.ToChar(0);
            myIFH.ByteOrder[1] = Convert.ToChar(0);
            myIFH.Version = 0;
            myIFH.OffsetToFirstFID = 0;
        }
        /// <summary>
        /// Reads only the first image directory, in either byte order. The file must exist and be
        /// readable, or FileStream throws; the file is closed however the read ends.
        /// </summary>
        public void TifFile(string file)
        {
            //definisce lo stream da aprire
            using FileStream stream = new FileStream(@file, FileMode.Open, FileAccess.Read);
            using BinaryReader reader = new BinaryReader(stream);

            //resetta le strutture utilizzate
            DefineIFH();

            myIFH.ByteOrder[0] = reader.ReadChar();
            myIFH.ByteOrder[1] = reader.ReadChar();
            bBigEndian = myIFH.ByteOrder[0] == 'M';
            myIFH.Version = Order(reader.ReadInt16());

            myIFH.OffsetToFirstFID = Order(reader.ReadInt32());

            //Si sposta alla posizione specificata nello standard TIFF (primo byte del file)
            stream.Seek(0, SeekOrigin.Begin);
            // The header offset counts from the start of the file, so this seek lands on the first
            // directory.
            stream.Seek(myIFH.OffsetToFirstFID, SeekOrigin.Begin);

            NumOfDE = Order(reader.ReadInt16());

            // Each entry is 12 bytes: tag, type, count, then the value itself or an offset to it.
            DE[] myDE = new DE[NumOfDE];
            for (int i = 0; i < NumOfDE; i++)
            {
                myDE[i].tag = Order(reader.ReadInt16());
                myDE[i].type = Order(reader.ReadInt16());
                myDE[i].length = Order(reader.ReadInt32());
                myDE[i].valueOffset = Order(reader.ReadInt32());
                // An inline SHORT (type 3) fills the first two bytes: big-endian, the high half.
                if (bBigEndian && myDE[i].type == 3)
                {
                    myDE[i].valueOffset >>= 16;
                }
            }

            // Offset of the next directory. It is read but not followed.
            NextOffsetFID = Order(reader.ReadInt32());

            for (int i = 0; i < NumOfDE; i++)
            {
                if (myDE[i].tag == 256) //TIFF_ImageWidth
                {
                    // Small values sit inline, so a SHORT width of 590 is stored as 4E 02 00 00
                    // and reads as 590.
                    Width = myDE[i].valueOffset;
                }

                if (myDE[i].tag == 257) //TIFF_ImageLength
                {
                    Height = myDE[i].valueOffset;
                }
            }

            //Chiude lo stream
            reader.Close();
            stream.Close();
        }

        public int GetW()
        { return Width; }
        public int GetH() 
        { return Height; }

        public void Dispose()
        { }
    }
}
