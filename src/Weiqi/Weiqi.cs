/*
 * Byte-sized enums for a stone's color and two sets of per-stone flags.
 */
namespace Weiqi
{
    enum StoneColor : byte
    {
	Empty = 0,
	Black = 1,
	White = 2
    }

    enum StoneFlag : byte
    {
	Normal = 0,
	Final = 1,
	NoNumber = 2,
	Ref = 3,
	Tmp = 4
    }

    enum StoneTmpFlag : byte
    {
	BlackEmpty = 0,
	WhiteEmpty = 1,
	Dead = 2
    }
}
