/*
 * Shows a high-score table. Grades are loaded from a binary file on construction and kept sorted
 * from highest to lowest. Each new grade is stamped with the current time, re-sorted, written back
 * to the file and redrawn, and only the top ten are drawn.
 */
using System;

using System.Collections.Generic;

using System.Globalization;

using System.IO;

using System.Windows;

using System.Windows.Controls;

using System.Windows.Media;

namespace ColorBall
{
    class ColorBallHistoryGradesGui : Canvas
    {
	private LinkedList<Grade> grades = new LinkedList<Grade>();
	private string gradeFile = "";

	public ColorBallHistoryGradesGui(string file)
	{
	    gradeFile = file;
	    loadGrades();
	}

	public void updateGrade(Grade g)
	{
	    g.time = DateTime.Now;
	    grades.AddLast(g);
	    sortGrades();
	    saveGrades();
	    InvalidateVisual();
	}

	/// <summary>
	/// Selection sort into descending order. The strict comparison keeps the earlier of two equal
	/// grades first, so 3, 7, 7 becomes 7, 7, 3 with the first 7 leading.
	/// </summary>
	private void sortGrades()
	{
	    LinkedList<Grade> sorted = new LinkedList<Grade>();

	    while (grades.Count > 0)
	    {
		Grade best = grades.First.Value;
		foreach (Grade g in grades)
		{
		    if (best.grade < g.grade)
			best = g;
		}

		grades.Remove(best);
		sorted.AddLast(best);
	    }

	    grades = sorted;
	}

	/// <summary>
	/// Reads grade/ticks pairs until the stream ends, which stops the loop through the swallowed
	/// exception, or until a negative grade appears. A missing file is created empty.
	/// </summary>
	private void loadGrades()
	{
	    FileStream fs = new FileStream(gradeFile, FileMode.OpenOrCreate, FileAccess.Read);
	    BinaryReader br = new BinaryReader(fs);

	    try
	    {
		while (true)
		{
		    Grade g = new Grade();
		    g.grade = br.ReadInt32();
		    if (g.grade < 0)
			break;

		    g.time = new DateTime(br.ReadInt64());
		    grades.AddLast(g);
		}
	    }
	    catch (Exception)
	    {
	    }

	    br.Close();
	    fs.Close();

	    sortGrades();
	}

	private void saveGrades()
	{
	    FileStream fs = new FileStream(gradeFile, FileMode.OpenOrCreate, FileAccess.Write);
	    BinaryWriter bw = new BinaryWriter(fs);

	    foreach (Grade g in grades)
	    {
		bw.Write(g.grade);
		bw.Write(g.time.Ticks);
	    }

	    bw.Close();
	    fs.Close();
	}

	protected override void OnRender(DrawingContext dc)
	{
	    // Skips drawing when the canvas has almost no height. Each line takes a tenth of the
	    // height and uses a font a thirteenth of it.
	    if (RenderSize.Height < 2)
		return;

	    int line = 0;
	    foreach (Grade g in grades)
	    {
		FormattedText text = new FormattedText(gradeStr(g.grade) + "   " + g.time.ToShortDateString(),
		    CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Verdana"),
		    RenderSize.Height / 13, Brushes.Black);
		dc.DrawText(text, new Point(0, RenderSize.Height / 10 * line));

		line++;
		if (line == 10)
		    break;
	    }
	}

	/// <summary>
	/// Left-pads the number with spaces according to its size, so 7 gets five spaces and 42 gets
	/// four.
	/// </summary>
	private string gradeStr(int c)
	{
	    if (c < 10)
		return "     " + c;

	    if (c < 100)
		return "    " + c;

	    if (c < 1000)
		return "  " + c;

	    if (c < 10000)
		return " " + c;

	    return "" + c;
	}
    }
}
