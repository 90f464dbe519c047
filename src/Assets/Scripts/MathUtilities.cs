public static class MathUtilities {

	static uint[] s_crcTable;

	// CRC-32 (polynomial 0xEDB88320) of the first length bytes, continuing from crc (0 to start).
	public static uint Crc32(uint crc, byte[] data, int length)
	{
		if (s_crcTable == null)
		{
			s_crcTable = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				s_crcTable[n] = c;
			}
		}

		crc = ~crc;
		for (int i = 0; i < length; i++)
			crc = s_crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
		return ~crc;
	}
}
