/*
 * Records a game so it can be replayed, stepped through and saved. A record holds the rule, the
 * starting balls, the starting future balls and a list of steps, with recordPoint marking the last
 * step taken into account. insertStep cuts off any steps past that point, like a redo list, while
 * the next and prev methods only move it. getBoardData rebuilds a fresh board from the starting
 * balls by replaying the steps up to recordPoint. saveToFile and readFromFile, together with the
 * step, move and ball readers and writers, share one binary layout whose order must match on both
 * sides.
 */
using System;

using System.Collections.Generic;

using System.IO;

using System.Linq;


using System.Windows;

using System.Windows.Media;


using System.Windows.Controls;



namespace ColorBall
{
    class ColorBallRecord
    {
	public ColorBallRule rule;
	public LinkedList<BallData> initBalls = new LinkedList<BallData>();
	public LinkedList<BallData> initFutureBalls = new LinkedList<BallData>();
	private LinkedList<ColorBallStep> steps = new LinkedList<ColorBallStep>();

	/// <summary>
	/// Index of the last applied step, from -1 (none applied) up to steps.Count - 1.
	/// </summary>
	private int recordPoint = -1;

	public ColorBallRecord()
	{

	}

	public ColorBallRecord(ColorBallRule rule)
	{
	    this.rule = rule;
	}

	/// <summary>
	/// Appends when the cursor is at the end; otherwise keeps only steps 0..recordPoint and adds
	/// the new one after them. Example: 5 steps with recordPoint 2 keep steps 0, 1 and 2, then the
	/// new step, giving 4 steps and recordPoint 3. With recordPoint -1 the new step becomes the
	/// only one.
	/// </summary>
	public void insertStep(ColorBallStep step)
	{
	    if (recordPoint + 1 == steps.Count)
	    {
		steps.AddLast(step);
		recordPoint++;
	    }
	    else
	    {
		LinkedList<ColorBallStep> tmp = new LinkedList<ColorBallStep>();

		int count = -1;
		foreach (ColorBallStep s in steps)
		{
		    if (count == recordPoint)
			break;
		    count++;
		    tmp.AddLast(s);
		}

		tmp.AddLast(step);

		steps = tmp;

		recordPoint = steps.Count - 1;
	    }
	}



	public void nextToEnd()
	{
	    recordPoint = steps.Count - 1;
	}

	/// <summary>
	/// Returns false as soon as a single step cannot be taken, but the steps already taken stay
	/// taken; prev5 behaves the same way backwards.
	/// </summary>
	public bool next5()
	{
	    for (int i = 0; i < 5; i++)
	    {
		if (!next())
		    return false;
	    }

	    return true;
	}

	public bool next()
	{
	    if (recordPoint + 1 < steps.Count)
	    {
		recordPoint++;
		return true;
	    }

	    return false;
	}

	public void prevToBegin()
	{
	    recordPoint = -1;
	}

	public bool prev5()
	{
	    for (int i = 0; i < 5; i++)
	    {
		if (!prev())
		    return false;
	    }

	    return true;
	}

	public bool prev()
	{
	    if (recordPoint > -1)
	    {
		recordPoint--;
		return true;
	    }

	    return false;
	}

	/// <summary>
	/// Only the starting balls decide emptiness; the steps are not looked at.
	/// </summary>
	public bool isEmpty()
	{
	    if (initBalls.Count == 0)
		return true;

	    return false;
	}

	/// <summary>
	/// Replays the steps with index 0..recordPoint onto a new board, so with recordPoint -1 the
	/// board shows only the starting balls. The starting future-ball list is assigned rather than
	/// copied, so the board and the record share that list object.
	/// </summary>
	public BoardData getBoardData()
	{
	    BoardData b = new BoardData(rule);
	    foreach (BallData ball in initBalls)
	    {
		b.ballColor[ball.x, ball.y] = ball.color;
		b.createFlag[ball.x, ball.y] = true;
	    }

	    b.futureBalls = initFutureBalls;

	    int count = -1;
	    foreach (ColorBallStep s in steps)
	    {
		if (recordPoint == count)
		    break;

		count++;

		// Transform steps only pass the move's two positions to transform and skip the move
		// handling below.
		if (s.type == ColorBallStepType.Transform)
		{
		    b.transform(s.move.source, s.move.dest);

		    continue;
		}


		// Move step;
		if (recordPoint == count)
		{
		    // For the step at the cursor, the board also gets that move's selection, destination
		    // and path, with creation flags cleared, so it shows the move just made.
		    b.clearCreateFlag();
		    b.selected = new BoardPosition(s.move.source.x, s.move.source.y);
		    b.dest = new BoardPosition(s.move.dest.x, s.move.dest.y);

		    b.path = b.getBeMovedPath();
		}

		b.ballColor[s.move.dest.x, s.move.dest.y] = b.ballColor[s.move.source.x, s.move.source.y];
		b.ballColor[s.move.source.x, s.move.source.y] = 0;

		// Future balls are replaced inside this loop, so a step with no new balls leaves the
		// previous future list in place.
		foreach (BallData ball in s.newBalls)
		{
		    b.ballColor[ball.x, ball.y] = ball.color;
		    b.createFlag[ball.x, ball.y] = true;

		    b.futureBalls = s.futureBalls;
		}
		
		// Earlier steps have their lines found and removed. The step at the cursor only has them
		// found, so the returned board still holds those balls.
		if (recordPoint == count)
		{
		    b.findDel(rule.Del);
		}
		else
		{
		    b.findDel(rule.Del);
		    b.del();
		}
	    }

	    if (b.futureBalls == null)
		b.futureBalls = new LinkedList<BallData>();

	    return b;
	}

	/// <summary>
	/// Writes the rule, then each list as an Int32 count followed by its items: starting balls,
	/// starting future balls, then steps. recordPoint is not written.
	/// </summary>
	public static void saveToFile(ColorBallRecord r, string filename)
	{
	    FileStream fs = new FileStream(filename, FileMode.OpenOrCreate, FileAccess.Write);
	    BinaryWriter bw = new BinaryWriter(fs);

	    ColorBallRule.write(r.rule, bw);

	    int count = r.initBalls.Count;
	    bw.Write(count);
	    foreach (BallData d in r.initBalls)
	    {
		BallData.write(d, bw);
	    }

	    count = r.initFutureBalls.Count;
	    bw.Write(count);
	    foreach (BallData d in r.initFutureBalls)
	    {
		BallData.write(d, bw);
	    }

	    count = r.steps.Count;
	    bw.Write(count);
	    foreach (ColorBallStep step in r.steps)
	    {
		ColorBallStep.write(step, bw);
	    }

	    bw.Close();
	    fs.Close();
	}

	public static ColorBallRecord readFromFile(string filename)
	{
	    ColorBallRecord r = new ColorBallRecord();

	    FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
	    BinaryReader br = new BinaryReader(fs);
	    // If any read fails, finally closes both streams and the exception propagates, so no
	    // partly read record is returned.
	    try
	    {
		r.rule = ColorBallRule.read(br);

		int count = br.ReadInt32();
		for (int i = 0; i < count; i++)
		{
		    BallData d = BallData.read(br);
		    r.initBalls.AddLast(d);
		}

		count = br.ReadInt32();
		for (int i = 0; i < count; i++)
		{
		    BallData d = BallData.read(br);
		    r.initFutureBalls.AddLast(d);
		}

		count = br.ReadInt32();
		for (int i = 0; i < count; i++)
		{
		    ColorBallStep step = ColorBallStep.read(br);
		    r.steps.AddLast(step);
		}

		// The last step is the current one, as after insertStep or nextToEnd.
		r.recordPoint = count - 1;
	    }
	    finally
	    {
		br.Close();
		fs.Close();
	    }

	    return r;
	}
    }

    /// <summary>
    /// One recorded action: a move or a transform between move.source and move.dest, the balls
    /// created afterwards, the future balls then shown, and a grade.
    /// </summary>
    class ColorBallStep
    {
	internal ColorBallStepType type;
	internal int grade;

	// Move step
	public ColorBallMove move = new ColorBallMove();

	public LinkedList<BallData> newBalls = new LinkedList<BallData>();
	public LinkedList<BallData> futureBalls = new LinkedList<BallData>();

	/// <summary>
	/// Stores clones, so later changes to the given balls do not alter the recorded step; the
	/// clones are appended to any entries already present.
	/// </summary>
	public void setFutureBalls(LinkedList<BallData> balls)
	{
	    foreach (BallData b in balls)
	    {
		futureBalls.AddLast(b.clone());
	    }
	}

	/// <summary>
	/// Reads type, move, new balls, future balls and grade. Grade comes last in the stream even
	/// though it is declared earlier.
	/// </summary>
	public static ColorBallStep read(BinaryReader input)
	{
	    ColorBallStep d = new ColorBallStep();

	    d.type = (ColorBallStepType)input.ReadByte();
		
	    d.move = ColorBallMove.read(input);

	    int count = input.ReadInt32();
	    for (int i = 0; i < count; i++)
	    {
		BallData tmp = BallData.read(input);
		d.newBalls.AddLast(tmp);
	    }

	    count = input.ReadInt32();
	    for (int i = 0; i < count; i++)
	    {
		BallData tmp = BallData.read(input);
		d.futureBalls.AddLast(tmp);
	    }

	    d.grade = input.ReadInt32();

	    return d;
	}

	public static void write(ColorBallStep data, BinaryWriter output)
	{
	    output.Write((byte)data.type);
	    ColorBallMove.write(data.move, output);

	    int count = data.newBalls.Count;
	    output.Write(count);
	    foreach (BallData d in data.newBalls)
	    {
		BallData.write(d, output);
	    }

	    count = data.futureBalls.Count;
	    output.Write(count);
	    foreach (BallData d in data.futureBalls)
	    {
		BallData.write(d, output);
	    }

	    output.Write(data.grade);
	}
    }

    /// <summary>
    /// Two positions, saved as source then dest, two bytes each.
    /// </summary>
    class ColorBallMove
    {
	public BoardPosition source;
	public BoardPosition dest;

	public static ColorBallMove read(BinaryReader input)
	{
	    ColorBallMove d = new ColorBallMove();

	    d.source = BoardPosition.read(input);
	    d.dest = BoardPosition.read(input);

	    return d;
	}

	public static void write(ColorBallMove data, BinaryWriter output)
	{
	    BoardPosition.write(data.source, output);
	    BoardPosition.write(data.dest, output);
	}
    }
}
