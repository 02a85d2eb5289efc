/*
 * Declares eight 32-bit integer fields packed sequentially into 32 bytes, giving a fixed binary
 * layout.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ReqFullVersion
{
    public int nError;
    public int nGameID;
    public int lVersion;
    public int lPlatform;
    public int lUpdateFlag;
    public int lBigVersion;
    public int lVersionSize;
    public int lReserved1;
}
