namespace Teltavan.Crc
{
    public interface ICrc		// Members shared by all checksums
    {
        void Start();
        void Add(byte Data);
        void Add(byte[] Data, int Offset, int Count);
    }
}
