/*
 * Decodes symbols of NumBitLevels bits through a binary tree of adaptive bit models, where node m
 * has children 2m and 2m+1. Models holds 1 << NumBitLevels entries and index 0 is never used.
 * Decode reads bits most significant first; ReverseDecode reads them least significant first. As a
 * struct, copies share the same Models array.
 */
namespace SevenZip.Compression.RangeCoder
{
    internal struct BitTreeDecoder
    {
        private BitDecoder[] Models;
        private int NumBitLevels;

        public BitTreeDecoder(int numBitLevels)
        {
            NumBitLevels = numBitLevels;
            Models = new BitDecoder[1 << numBitLevels];
        }

        public void Init()
        {
            // Starts at 1 because the root of the tree is index 1.
            for (uint i = 1; i < (1 << NumBitLevels); i++)
            {
                Models[i].Init();
            }
        }

        public uint Decode(Decoder rangeDecoder)
        {
            uint m = 1;
            for (int bitIndex = NumBitLevels; bitIndex > 0; bitIndex--)
            {
                // With 3 levels and bits 1,1,0, m goes 1, 3, 7, 14.
                m = (m << 1) + Models[m].Decode(rangeDecoder);
            }
            // Removing the leading 1 bit: 14 - 8 = 6, binary 110.
            return m - ((uint)1 << NumBitLevels);
        }

        public uint ReverseDecode(Decoder rangeDecoder)
        {
            uint m = 1;
            uint symbol = 0;
            for (int bitIndex = 0; bitIndex < NumBitLevels; bitIndex++)
            {
                uint bit = Models[m].Decode(rangeDecoder);
                m <<= 1;
                m += bit;
                // The same bits 1,1,0 build symbol 1 + 2 + 0 = 3, binary 011.
                symbol |= bit << bitIndex;
            }
            return symbol;
        }

        /// <summary>
        /// Variant over a shared models array, where the tree starts at startIndex.
        /// </summary>
        public static uint ReverseDecode(BitDecoder[] Models, uint startIndex, Decoder rangeDecoder, int NumBitLevels)
        {
            uint m = 1;
            uint symbol = 0;
            for (int bitIndex = 0; bitIndex < NumBitLevels; bitIndex++)
            {
                uint bit = Models[startIndex + m].Decode(rangeDecoder);
                m <<= 1;
                m += bit;
                symbol |= bit << bitIndex;
            }
            return symbol;
        }
    }
}
