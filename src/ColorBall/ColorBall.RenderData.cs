/*
 * State handed to the board renderer: the current drawing mode and, for each mode, the balls and
 * path it needs.
 */
using System.Collections.Generic;



using System.Windows;



using System.Windows.Controls;



namespace ColorBall
{
    /// <summary>
    /// Rendering mode, held in ColorBallRenderData.status.
    /// </summary>
    enum OnRenderStatus
    {
	InitMode = 0,
	SelectMode = 1,
	MoveMode = 2,
	MoveContinueModePhase1Create = 3,
	MoveContinueModePhase2Delete = 4,

	StaticMode = 5,
	NoRenderMode = 6
    }

    class ColorBallRenderData
    {
	public OnRenderStatus status;

	//init
	public Queue<BallData> initModeCreateBall = new Queue<BallData>();
	
	//select
	public BallData selectModeSelectBall = new BallData(255, 255, 0);
	public Queue<BallData> selectModeStaticBalls = new Queue<BallData>();	

	//move
	public byte mmMoveBallColor;
	public Queue<BallData> mmBallsBeforeMove = new Queue<BallData>();
	public Queue<BallData> mmBallsAfterMoveNoCreate = new Queue<BallData>();
	public Queue<BallData> mmBallsDel = new Queue<BallData>();
	public Queue<BallData> mmBallsCreate = new Queue<BallData>();
	public LinkedList<BoardPosition> mmMovePath = new LinkedList<BoardPosition>();

	public Queue<BallData> staticBalls = new Queue<BallData>();
	public Queue<BallData> backupBalls = new Queue<BallData>();
    }
}
