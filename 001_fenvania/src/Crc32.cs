namespace fenvania
{
    /// <summary>
    /// The standard CRC-32 (IEEE 802.3, as zip uses) of a byte block; FileCache names cached
    /// pictures by the CRC of their address.
    /// </summary>
    public class Crc32
    {
        private ICSharpCode.SharpZipLib.Checksum.Crc32 crc = new ICSharpCode.SharpZipLib.Checksum.Crc32();

        /// <summary>
        /// The CRC of the last block given to ComputeHash.
        /// </summary>
        public uint CrcValue { get; private set; }

        public void ComputeHash(byte[] buffer)
        {
            crc.Reset();
            crc.Update(buffer);
            CrcValue = (uint)crc.Value;
        }
    }
}
