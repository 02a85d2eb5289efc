/*
 * Holds static LuaByteBuffer fields shared process-wide; each is null until assigned.
 */
using LuaInterface;

public static class BuYuLuaProtol
{
    public static LuaByteBuffer LuaSendData;
    public static LuaByteBuffer LuaGetData;
}

public static class TestProtol
{
    public static LuaByteBuffer data;
}
