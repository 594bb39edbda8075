/*
 * Game settings and the enums they use, with a fixed byte layout for saving. A ColorBallRule
 * cannot change after construction. read consumes the eight bytes in exactly the order write
 * produces them, so the two must change together.
 */
using System;


using System.IO;



using System.Windows;

using System.Windows.Media;


using System.Windows.Controls;



namespace ColorBall
{
    #region ColorBall main data structure

    public enum ColorBallType : byte
    {
	Goe = 1,
	Dao = 2,
	Yuan = 3
    }

    public enum ColorBallParamter : byte
    {
	Normal = 1,
	Bomb = 2
    }

    enum ColorBallStepType : byte
    {
	Move = 0,
	Transform = 1
    }

    delegate void BoardPositionReport(BoardPosition p);

    delegate void ColorBallCommandProcess();

    delegate void ColorBallReport(BallData ball);

    public class ColorBallRule
    {
	public readonly byte Width;
	public readonly byte Height;
	public readonly byte Init;
	public readonly byte Del;
	/// <summary>
	/// Future defaults to 5 and is neither set by the constructor nor saved, so every rule,
	/// including one read from a file, has 5.
	/// </summary>
	public readonly byte Future = 5;
	public readonly byte EveryCreate;
	public readonly byte Colors;
	public readonly ColorBallType Type = ColorBallType.Goe;
	public readonly ColorBallParamter Paramter = ColorBallParamter.Normal;

	public ColorBallRule(byte Width, byte Height, byte Init, byte Del, byte EveryCreate, byte Colors,
	    ColorBallType Type, ColorBallParamter Paramter)
	{
	    this.Width = Width;
	    this.Height = Height;
	    this.Init = Init;
	    this.Del = Del;
	    this.EveryCreate = EveryCreate;
	    this.Colors = Colors;
	    this.Type = Type;
	    this.Paramter = Paramter;
	}

	/// <summary>
	/// Reads eight bytes in the order write uses. BinaryReader throws EndOfStreamException if the
	/// stream ends early, and the two enum casts accept any byte value without checking it.
	/// </summary>
	internal static ColorBallRule read(BinaryReader input)
	{
	    ColorBallRule rule = new ColorBallRule(input.ReadByte(), input.ReadByte(), input.ReadByte(), input.ReadByte(),
				input.ReadByte(), input.ReadByte(), (ColorBallType)input.ReadByte(),
				(ColorBallParamter)input.ReadByte());
	    return rule;
	}

	internal static void write(ColorBallRule rule, BinaryWriter output)
	{
	    output.Write(rule.Width);
	    output.Write(rule.Height);
	    output.Write(rule.Init);
	    output.Write(rule.Del);
	    output.Write(rule.EveryCreate);
	    output.Write(rule.Colors);
	    output.Write((byte)rule.Type);
	    output.Write((byte)rule.Paramter);
	}
    }
    #endregion
}
