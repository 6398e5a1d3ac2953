using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip.Compression;
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using log4net;

namespace ShuttleEngine.CommandManager
{
    /// <summary>
    /// Saves the model as deflated, Base64-encoded XML text and reads it back. It also unpacks zip
    /// files and zip byte buffers.
    /// </summary>
    public class Controller
    {

        private static readonly ILog objLog =
                   LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


        #region " To serialize and deserialize the object"

        /// <summary>
        /// To Convert the Xml Buffer to Application Object
        /// </summary>
        /// <param name="xmlBuffer">Xml Buffer</param>
        public static object DeserializeToObject(string xmlBuffer)
        {
            objLog.Info("DeserializeToObject method called.");
            Bapi objBapi = null;
            XmlSerializer bapiSerialize = null;
            XmlTextReader bapiReader = null;
            object objREturn = null;


            try
            {
                // Decompress first, because the stored text is Base64 and not XML.
                xmlBuffer = DeCompress(xmlBuffer);

                using (MemoryStream readStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xmlBuffer)))
                {
                    // Deserialize the file.
                    bapiSerialize = new XmlSerializer(typeof(Bapi));

                    bapiReader = new XmlTextReader(readStream);
                    // With no resolver, external DTDs and entities named in the XML are not
                    // fetched.
                    bapiReader.XmlResolver = null;
                    objREturn = bapiSerialize.Deserialize(bapiReader);

                    // A root that does not match Bapi makes Deserialize throw. The cast itself
                    // only gives null if the result is of another type.
                    objBapi = objREturn as Bapi;
                }

            }
            finally
            {

                bapiSerialize = null;
                bapiReader.Close();
                objREturn = null;
            }
            objLog.Info("DeserializeToObject method call is successful.");
            return objBapi;
        }



        /// <summary>
        /// Serialize an object
        /// This method is used to serialize the object to an xml 
        /// buffer and also to perform compression to RFC buffer
        /// </summary>
        /// <param name="value"></param>
        /// <param name="node"></param>
        /// <returns>Compressed buffer as a base64 string</returns>
        public static string SerializeToXml(object value, Type node)
        {
            objLog.Info("SerializeToXml method called.");
            XmlSerializer s = null;
            MemoryStream xmlBuffer = null;
            string strSerializedXmldata = string.Empty;
            try
            {
                // to convert string to compressed string
                xmlBuffer = new MemoryStream();
                s = new XmlSerializer(node);
                XmlWriterSettings objSettings = new XmlWriterSettings();
                objSettings.Indent = false;
                objSettings.NewLineHandling = NewLineHandling.Entitize;
                objSettings.Encoding = new UTF8Encoding(false);
                using (XmlWriter objWriter = XmlWriter.Create(xmlBuffer, objSettings))
                {
                    s.Serialize(objWriter, value);
                }
                byte[] arrBuffer = xmlBuffer.ToArray();
                strSerializedXmldata = System.Text.Encoding.UTF8.GetString(arrBuffer);
                // The XML is written on one line, without indentation, and carriage returns inside
                // text values are written as character references, so line breaks in stored values
                // survive the round trip.

                // Buffer compressed
                strSerializedXmldata = Compress(strSerializedXmldata);
                xmlBuffer.Close();
            }
            finally
            {
                xmlBuffer = null;
                s = null;
            }
            objLog.Info("SerializeToXml method call is successful.");
            return strSerializedXmldata;
        }



        #endregion


        /// <summary>
        /// This method is used to De Compress the given buffer
        /// </summary>
        /// <param name="pstrCompressedString">string representing the compressed buffer</param>
        /// <returns>A DeCompressed string</returns>
        public static string DeCompress(string pstrCompressedString)
        {
            objLog.Info("DeCompress method called");
            // Read the data into the buffer and get the content'
            // As a string
            string strUncompressedString = string.Empty;
            Stream dezipped = null; //  object that will handle the unzipping
            try
            {
                int size = 0;

                // convert string to byte to be read properly by dezipper
                byte[] arrGetBytes = System.Convert.FromBase64String(pstrCompressedString);

                // A Byte array to hold what we unzip
                byte[] arrUnzip = new byte[4096];

                // keeps partial characters between reads
                System.Text.Decoder objDecoder = System.Text.Encoding.UTF8.GetDecoder();
                // The decoder keeps a multi-byte UTF-8 character that is split across two
                // 4096-byte reads, so it is decoded whole on the next read. The char buffer is
                // sized for the most chars one full read can yield.
                char[] arrChars = new char[System.Text.Encoding.UTF8.GetMaxCharCount(arrUnzip.Length)];

                // define the dezipper and give it our zipped buffer stream 
                dezipped = new InflaterInputStream(new MemoryStream(arrGetBytes));
                while (true)
                {
                    // the count returned is how many bytes we unzipped
                    int count = dezipped.Read(arrUnzip, 0, arrUnzip.Length);


                    // Read returns 0 only at the end of the inflated data.
                    if (count <= 0)
                        break;

                    // update the global counter for unzipped size
                    size += count;

                    // convert the buffer to string and append so 
                    // we  dont run out of room on the output string
                    int intChars = objDecoder.GetChars(arrUnzip, 0, count, arrChars, 0);
                    strUncompressedString += new string(arrChars, 0, intChars);
                }
            }
            finally
            {
                dezipped.Close(); // close the dezipper
            }
            objLog.Info("DeCompress method call is successful.");
            return strUncompressedString;
        }


        public byte[] DecompressBytes(byte[] byteinput)
        {
            byte[] buf = null;

            using (MemoryStream ms = new MemoryStream(byteinput))
            {
                using (ZipInputStream dezipper = new ZipInputStream(ms))
                {
                    using (MemoryStream bufferStream = new MemoryStream())
                    {
                        ZipEntry zEntry = dezipper.GetNextEntry();
                        // A buffer with no entry returns an empty array, not null.
                        if (zEntry != null)
                        {
                            byte[] BufferBlk = new byte[4096];
                            while (true)
                            {
                                int intSize = dezipper.Read(BufferBlk, 0, BufferBlk.Length);
                                if (intSize <= 0)
                                    break;
                                bufferStream.Write(BufferBlk, 0, intSize);
                            }
                        }
                        using (BinaryReader BufferBinReader = new BinaryReader(bufferStream))
                        {
                            buf = new byte[bufferStream.Length];
                            // Rewind before reading, because the write loop left the position at
                            // the end.
                            bufferStream.Seek(0, SeekOrigin.Begin);
                            BufferBinReader.Read(buf, 0, (int)bufferStream.Length);
                            return buf;
                        }
                    }
                }
            }
        }


        public void UnzipDiskFile(string targetFile, string sourceFileName)
        {
            objLog.Info("Unzipping WBD file to temporary file");
            objLog.Debug(string.Format("Source file is {0}, Target file is {1}", sourceFileName, targetFile));

            ICSharpCode.SharpZipLib.Zip.ZipFile z = new ICSharpCode.SharpZipLib.Zip.ZipFile(sourceFileName);
            System.IO.Stream inputStream;
            System.IO.FileStream outputStream;
            foreach (ZipEntry e in z)
            {
                if (e.IsFile)
                {
                    if (e.CanDecompress)
                    {
                        inputStream = z.GetInputStream(e);
                        outputStream =
                             new System.IO.FileStream(targetFile,
                             System.IO.FileMode.Create);
                        // false leaves both streams open; they are closed right after.
                        CopyStream(inputStream, outputStream, false);
                        outputStream.Close();
                        inputStream.Close();
                    }
                }
            }
            z.Close();
            objLog.Info("Unzip successful");
        }


        public static string Compress(string uncompressedString)
        {
            // apply deflation
            objLog.Info("Compress method called");
            byte[] uncompressedBytes = System.Text.Encoding.UTF8.GetBytes(uncompressedString);
            MemoryStream compressedStream = new MemoryStream();
            Stream zipStreamOutput = new DeflaterOutputStream(compressedStream);
            zipStreamOutput.Write(uncompressedBytes, 0, uncompressedBytes.Length);

            // note - you should close the stream before reading contents
            zipStreamOutput.Close();

            // access serialized compressed output
            byte[] compressedBytes = compressedStream.ToArray();
            objLog.Info("Compress method call is successful.");
            return Convert.ToBase64String(compressedBytes, 0, compressedBytes.Length);
        }

        /// <summary>
        /// Returns the number of bytes copied. The target is flushed in all cases, and the streams
        /// are closed only when asked.
        /// </summary>
        private long CopyStream(System.IO.Stream pstreamSource, System.IO.Stream pstreamTarget, bool blnCloseStreams)
        {
            objLog.Info("CopyStream method called");
            // copies bytes from one stream to another
            long lngBytesCopied = 0;
            byte[] bBuffer = new byte[1024];
            int lngCount = bBuffer.Length;
            while (true)
            {
                lngCount = pstreamSource.Read(bBuffer, 0, lngCount);
                if (lngCount == 0)
                    break;
                pstreamTarget.Write(bBuffer, 0, lngCount);
                lngBytesCopied += lngCount;
            }

            pstreamTarget.Flush();
            if (blnCloseStreams)
            {
                pstreamSource.Close();
                pstreamTarget.Close();
            }
            objLog.Info("CopyStream method call is successful.");
            return lngBytesCopied;
        }
    }
}
