/*
 * Gzips byte arrays and strings in memory and reverses it. String overloads turn text into bytes
 * with an encoding named by the first resource string, so text reads back the same only when both
 * directions go through these methods. CompressString and DecompressString add a Base64 layer so
 * the compressed bytes can travel as text.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Web;

namespace SELDABEX
{

	public class clsCompress
	{
		public static byte[] Compress(byte[] data)
		{
			if (data == null)
			{
				return data;
			}
			try
			{
				MemoryStream memoryStream = new MemoryStream();
				// leaveOpen is true so the MemoryStream stays usable after Close, which flushes
				// the gzip footer before the length is read.
				GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Compress, true);
				gzipStream.Write(data, 0, data.Length);
				gzipStream.Close();
				byte[] buffer = new byte[memoryStream.Length];
				memoryStream.Position = 0L;
				memoryStream.Read(buffer, 0, buffer.Length);
				memoryStream.Close();
				return buffer;
			}
			catch (Exception ex)
			{
				// Rethrows as a plain Exception carrying only the original message.
				throw new Exception(ex.Message);
			}
		}

		public static byte[] Decompress(byte[] data)
		{
			try
			{
				MemoryStream inputStream = new MemoryStream(data);
				GZipStream gzipStream = new GZipStream(inputStream, CompressionMode.Decompress, true);
				MemoryStream outputStream = new MemoryStream();
				byte[] buffer = new byte[4096];
				while (true)
				{
					// Reads in 4096-byte chunks until Read returns zero at the end of the stream.
					int count = gzipStream.Read(buffer, 0, buffer.Length);
					if (count <= 0)
					{
						break;
					}
					outputStream.Write(buffer, 0, count);
				}
				gzipStream.Close();
				inputStream.Close();
				outputStream.Position = 0L;
				byte[] result = outputStream.ToArray();
				outputStream.Close();
				return result;
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

		public static byte[] Compress(string str)
		{
			byte[] bytes = Encoding.GetEncoding(StringResources.ResourceStrings.GetString(0)).GetBytes(str);
			return Compress(bytes);
		}

		public static string DeCompress(byte[] bts)
		{
			byte[] bytes = Decompress(bts);
			return Encoding.GetEncoding(StringResources.ResourceStrings.GetString(0)).GetString(bytes);
		}

		public static string CompressString(string str)
		{
			byte[] bytes = Encoding.GetEncoding(StringResources.ResourceStrings.GetString(0)).GetBytes(str);
			byte[] compressed = Compress(bytes);
			return Convert.ToBase64String(compressed);
		}

		public static string DecompressString(string str)
		{
			// Input must be Base64 as produced by CompressString; otherwise FromBase64String
			// throws.
			byte[] bytes = Convert.FromBase64String(str);
			byte[] decompressed = Decompress(bytes);
			return Encoding.GetEncoding(StringResources.ResourceStrings.GetString(0)).GetString(decompressed);
		}
	}
}
