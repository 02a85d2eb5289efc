// The namespace LuaProtolWrap and LuaProtobufTest import ("using BYProtol;"); they use no type from it.
namespace BYProtol
{
}
