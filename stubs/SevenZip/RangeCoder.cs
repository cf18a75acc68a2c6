// Stand-in for the LZMA SDK's range decoder and its adaptive bit model.
using System.IO;

namespace SevenZip.Compression.RangeCoder
{
	public class Decoder
	{
		public const uint kTopValue = 1 << 24;
		public uint Range, Code;
		public Stream Stream;

		public void Init(Stream stream)
		{
			Stream = stream;
			Code = 0;
			Range = 0xFFFFFFFF;
			for (int i = 0; i < 5; i++) Code = (Code << 8) | (byte)Stream.ReadByte();
		}

		public void Normalize()
		{
			if (Range < kTopValue) { Code = (Code << 8) | (byte)Stream.ReadByte(); Range <<= 8; }
		}
	}

	// A bit's probability of being 0, in 11 bits, moved 1/32 of the way towards each decoded bit.
	public struct BitDecoder
	{
		const int kNumBitModelTotalBits = 11, kNumMoveBits = 5;
		const uint kBitModelTotal = 1 << kNumBitModelTotalBits;
		uint Prob;

		public void Init() { Prob = kBitModelTotal >> 1; }

		public uint Decode(Decoder d)
		{
			uint bound = (d.Range >> kNumBitModelTotalBits) * Prob;
			uint bit;
			if (d.Code < bound) { d.Range = bound; Prob += (kBitModelTotal - Prob) >> kNumMoveBits; bit = 0; }
			else { d.Range -= bound; d.Code -= bound; Prob -= Prob >> kNumMoveBits; bit = 1; }
			d.Normalize();
			return bit;
		}
	}
}
