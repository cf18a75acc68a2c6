// Stand-in for the LZMA SDK's LZMA coder: the coding itself is handed on to SharpCompress.
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
	public class Encoder : ICoder, IWriteCoderProperties
	{
		public void WriteCoderProperties(Stream outStream)
		{
			byte[] p = new LzmaStream(LzmaEncoderProperties.Default, false, new MemoryStream()).Properties;
			outStream.Write(p, 0, p.Length);
		}

		public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
		{
			// The sizes and the progress callback are ignored, whereas the SDK's encoder reports
			// to progress as it codes.
			LzmaStream lzma = new LzmaStream(LzmaEncoderProperties.Default, false, outStream);
			inStream.CopyTo(lzma);
			lzma.Dispose();
		}
	}

	public class Decoder : ICoder, ISetDecoderProperties
	{
		SharpCompress.Compressors.LZMA.Decoder decoder = new SharpCompress.Compressors.LZMA.Decoder();

		public void SetDecoderProperties(byte[] properties) { decoder.SetDecoderProperties(properties); }

		public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
		{
			decoder.Code(inStream, outStream, inSize, outSize, null);
		}
	}
}
