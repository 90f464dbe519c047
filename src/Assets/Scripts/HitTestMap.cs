/*
 * Reads a one-bit-per-pixel hit mask from a byte array. The array holds a 4-byte header with the
 * width and height, then the pixels row by row.
 */
using UnityEngine;

public class HitTestMap
{
    private short m_width, m_height;
    private byte[] data;

    public HitTestMap(byte[] iData)
    {
        this.data = iData;
        // Width and height are 16-bit little-endian values taken from bytes 0-1 and 2-3.
        this.m_width = (short)(this.data[0] + this.data[1] * 256);
        this.m_height = (short)(this.data[2] + this.data[3] * 256);
    }

    public bool hitTest(Vector2 pos)
    {
        // pos is expected in the range 0..1 on each axis and is scaled to a pixel index from 0 to
        // size - 1.
        int x = (int)(pos.x * (this.m_width - 1));
        int y = (int)(pos.y * (this.m_height - 1));
        int addr = y * this.m_width + x;
        // Pixel index addr is stored in byte addr/8 after the header, least significant bit first.
        // For addr 19, that is byte 6, bit 3.
        return (this.data[addr / 8 + 4] & (byte) (1 << (addr % 8))) > 0;
    }

    public bool hitTest(int x, int y)
    {
        int addr = y * this.m_width + x;
        return (this.data[addr / 8 + 4] & (byte)(1 << (addr % 8))) > 0;
    }
    
    public short width
    {
        get { return this.m_width; }
    }
    
    public short height
    {
        get { return this.m_height; }
    }
}
