/*
 * Runs a 6×6 match-three sliding board. Each arrow key or swipe packs every row or column toward
 * one edge, and three equal tiles that end up adjacent in that line merge into the next tile type.
 * A move rewrites the matrix at once and queues per-tile slide targets in moveList and merged
 * tiles in addList. Update then animates the slides frame by frame, spawns the queued tiles, adds
 * one random tile and checks whether any move remains. While a swipe is held, the same move
 * functions run in preview mode and fill simMoveList, so tiles follow the finger without changing
 * the matrix. After game over, dragging drives a blur effect instead, and a long enough drag
 * starts the blur animation that leads back to selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class cube : MonoBehaviour
{
	/// <summary>
	/// Tile prefabs ordered by rank: merging three tiles of index i spawns index i+1. Tiles are
	/// matched by their instantiated name, which is the prefab name plus "(Clone)".
	/// </summary>
	public GameObject[] prefab_blocks;

	public GameObject prefab_eleScore;
	public GameObject eleScoreObj;
	public audioManager audioSc;
	public gameTips tipsc;
	public BlurOptimized blurSc;

	public AdsManager ads;

	public int score;
	public int maxIndex;
	/// <summary>
	/// Tile objects by [row, col], where null means empty; going by matrixPos, row 0 is the bottom
	/// row and column 0 the left column.
	/// </summary>
	GameObject[,] matrix = new GameObject[num_row, num_col];
	/// <summary>
	/// Local position of each cell, filled once by initBlock.
	/// </summary>
	Vector2[,] matrixPos = new Vector2[num_row, num_col];
	const int num_row = 6;
	const int num_col = 6;

	/// <summary>
	/// Fraction of the total distance a tile travels each frame. With 0.3, a slide covers 30%, 60%
	/// and 90%, then snaps on the fourth frame once the remaining 10% is shorter than one step.
	/// </summary>
	const float movespeed = 0.3f;
	/// <summary>
	/// True from a committed move until updateMoving reports that every tile has arrived; it blocks
	/// new input meanwhile.
	/// </summary>
	bool bMovingAnim = false;
	bool bGameOverAnim = false;
	/// <summary>
	/// Pending slide animations, at most one per tile, built by setMoveList.
	/// </summary>
	List<moveEleIem> moveList = new List<moveEleIem>();
	/// <summary>
	/// Merged tiles waiting to be spawned after the slides finish.
	/// </summary>
	List<addEleItem> addList = new List<addEleItem>();

	/// <summary>
	/// The before-move event fires right after a move is committed and before it animates. The
	/// after-move event fires once tiles arrive and merged tiles exist, before the random tile is
	/// added.
	/// </summary>
	public delegate void moveBeforeDele();
	public event moveBeforeDele moveBeforeEvent;
	public delegate void moveAfterDele();
	public event moveAfterDele moveAfterEvent;
	public delegate void gameoverBeforeDele();
	public event gameoverBeforeDele gameoverBeforeEvent;
	public delegate void gameoverAfterDele();
	public event gameoverAfterDele gameoverAfterEvent;

	/// <summary>
	/// One tile's slide: the per-frame step, the target local position, and whether to destroy the
	/// tile on arrival, which merged tiles use.
	/// </summary>
	class moveEleIem
	{
		public moveEleIem(GameObject o, Vector2 pos, Vector2 delta, bool des)
		{
			obj = o;
			destPos = pos;
			moveDelta = delta;
			bDestroy = des;
		}
		public GameObject obj;
		public Vector2 destPos;
		public Vector2 moveDelta;
		public bool bDestroy;
	}

	/// <summary>
	/// A merged tile to create at a cell with the given prefab index.
	/// </summary>
	class addEleItem
	{
		public addEleItem(int r, int c, int i)
		{
			row = r;
			col = c;
			index = i;
		}

		public int row;
		public int col;
		public int index;
	}

	/// <summary>
	/// Preview entries for a swipe in progress; type 0 or 1 makes simMove interpolate along x, 2 or
	/// 3 along y.
	/// </summary>
	List<simMoveItem> simMoveList = new List<simMoveItem>();
	class simMoveItem
	{
		public simMoveItem(GameObject o, Vector2 mp, Vector2 mpd, int t)
		{
			obj = o;
			mPos = mp;
			mPos_Dest = mpd;
			type = t;
		}

		public GameObject obj;
		public Vector2 mPos;
		public Vector2 mPos_Dest;
		public int type;
	}

	/// <summary>
	/// Starts true, so drags drive the blur until setGame starts a round.
	/// </summary>
	public bool bGameOver = true;
	Vector2 touchStartPos;
	Vector2 touchcurPos;

	List<GameObject> eleScoreList = new List<GameObject>();

	/// <summary>
	/// Direction locked for the current drag: -1 none yet, 0 left, 1 right, 2 down, 3 up.
	/// </summary>
	int touchMoveType = -1;

	/// <summary>
	/// Whether endblurAnim is currently raising the blur (true) or lowering it.
	/// </summary>
	bool endblurup = true;

	void Awake()
	{
		initBlock();
		bGameOver = true;
	}

	void Start () {
		
	}

	/// <summary>
	/// Centers the grid on the parent with spacing 1.5: column j maps to x = (j − 3)·1.5 + 0.75, so
	/// columns 0 and 5 sit at −3.75 and 3.75. Rows map to y the same way.
	/// </summary>
	void initBlock()
	{
		float offset = 1.5f;
		for(int i=0;i<num_row;i++)
		{
			for(int j=0;j<num_col;j++)
			{
				float x = 0;
				float y = 0;
				x = (j - num_row / 2) * offset + 0.5f * offset;
				y = (i - num_col / 2) * offset + 0.5f * offset;
				matrixPos[i, j] = new Vector2(x, y);
			}
		}  
	}

	void Update()
	{
		// While an interstitial ad plays, all input and animation are frozen.
		if(AdsManager.interstitialPlaying)
		{
			return;
		}

		// During the two seconds between gameOver and gameOverEnd, nothing is processed.
		if(bGameOverAnim)
		{
			
		}
		else if(bMovingAnim)
		{
			// The random tile is added only after the animation ends, so it lands in a truly empty
			// cell. A board with no empty cell and no run of three then ends the game.
			if(updateMoving())
			{
				addBlock_random();
				if(!canMove())
					gameOver();
			}
		}
		else
		{
			if(Input.GetKeyUp(KeyCode.LeftArrow))
			{
				if(moveleft())
				{
					bMovingAnim = true;
					eventfunc_beforMove();
				}
			}
			else if(Input.GetKeyUp(KeyCode.RightArrow))
			{
				if(moveright())
				{
					bMovingAnim = true;
					eventfunc_beforMove();
				}
			}
			else if(Input.GetKeyUp(KeyCode.UpArrow))
			{
				if(moveup())
				{
					bMovingAnim = true;
					eventfunc_beforMove();
				}
			}
			else if(Input.GetKeyUp(KeyCode.DownArrow))
			{
				if(movedown())
				{
					bMovingAnim = true;
					eventfunc_beforMove();
				}
			}


			//滑屏
			if(Input.GetMouseButtonDown(0))
			{
				touchStartPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				touchcurPos = touchStartPos;
			}
			else if(Input.GetMouseButton(0))
			{
				touchcurPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

				if(bGameOver)
				{
					// After game over, drag length sets the blur at 2 per world unit, capped at
					// 10; a 3-unit drag gives blurSize 6 and 2 iterations.
					float dist = Vector2.Distance(touchStartPos, touchcurPos) / 5;
					dist *= 10;
					if(dist > 10)
						dist = 10;
					blurSc.blurSize = dist;
					blurSc.blurIterations = (int)(4 * dist / 10);
				}
				else
				{
					// The direction is chosen once per drag, after 0.5 units, by the larger axis.
					// The move runs in preview mode only to fill simMoveList.
					if(touchMoveType == -1 && Vector2.Distance(touchcurPos, touchStartPos) > 0.5f)
					{
						float distx = touchcurPos.x - touchStartPos.x;
						float disty = touchcurPos.y - touchStartPos.y;
						if(Mathf.Abs(distx) > Mathf.Abs(disty))
						{
							if(distx < 0)
							{
								touchMoveType = 0;
								moveleft(true);
							}
							else
							{
								touchMoveType = 1;
								moveright(true);
							}
						}
						else
						{
							if(disty < 0)
							{
								touchMoveType = 2;
								movedown(true);
							}
							else
							{
								touchMoveType = 3;
								moveup(true);
							}
						}
					}


					// d is how far the finger has gone in the chosen direction. Moving back past
					// the start clamps it to 0, so tiles return to their cells.
					float d = 0;
					if(touchMoveType == 0)
					{
						d = touchStartPos.x - touchcurPos.x;


					}
					else if(touchMoveType == 1)
					{
						d = touchcurPos.x - touchStartPos.x;
					}
					else if(touchMoveType == 2)
					{
						d = touchStartPos.y - touchcurPos.y;
					}
					else if(touchMoveType == 3)
					{
						d = touchcurPos.y - touchStartPos.y;
					}
					if(d < 0)
						d = 0;
					simMove(d);
				}
				
			}
			else if(Input.GetMouseButtonUp(0))
			{
				touchcurPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				if(bGameOver)
				{
					// A release more than 2 units from the start plays the full blur animation; a
					// shorter one cancels the blur.
					if(Vector2.Distance(touchcurPos, touchStartPos) > 2)
					{
						endblurAnim();
					}
					else
					{
						blurSc.blurSize = 0;
						blurSc.blurIterations = 1;
					}
				}
				else
				{
					// A swipe that ends less than 0.64 units along its direction is cancelled and
					// previewed tiles snap back to their cells; otherwise the move runs for real.
					if(touchMoveType == 0 && touchcurPos.x - touchStartPos.x > -0.64f)
					{
						fixMatrix();
					}
					else if(touchMoveType == 1 && touchcurPos.x - touchStartPos.x < 0.64f)
					{
						fixMatrix();
					}
					else if(touchMoveType == 2 && touchcurPos.y - touchStartPos.y > -0.64f)
					{
						fixMatrix();
					}
					else if(touchMoveType == 3 && touchcurPos.y - touchStartPos.y < 0.64f)
					{
						fixMatrix();
					}
					else if(touchMoveType == 0)
					{
						if(moveleft())
						{
							bMovingAnim = true;
							eventfunc_beforMove();
						}
					}
					else if(touchMoveType == 1)
					{
						if(moveright())
						{
							bMovingAnim = true;
							eventfunc_beforMove();
						}
					}
					else if(touchMoveType == 2)
					{
						if(movedown())
						{
							bMovingAnim = true;
							eventfunc_beforMove();
						}
					}
					else if(touchMoveType == 3)
					{
						if(moveup())
						{
							bMovingAnim = true;
							eventfunc_beforMove();
						}
					}

					// Preview data is dropped on every release, and the direction unlocks for the
					// next drag.
					simMoveList.Clear();
					touchMoveType = -1;
				}
			}
		}
	}

	void eventfunc_beforMove()
	{
		if (moveBeforeEvent != null)
		{
			moveBeforeEvent();
		}
	}

	/// <summary>
	/// Advances every queued slide by one step and returns true only on the frame when all have
	/// arrived, or at once if none are queued. That frame finishes the move: merged tiles are
	/// destroyed, queued tiles are spawned, and the highest new index updates maxIndex with a tip
	/// and the saved record in nines.config. moveAfterEvent then fires.
	/// </summary>
	bool updateMoving()
	{
		bool ret = false;
		bool bisMoving = false;
		for(int i=0;i<moveList.Count;i++)
		{
			moveEleIem mitem = moveList[i];
			if(mitem.moveDelta == Vector2.zero)
			{
				mitem.obj.transform.localPosition = mitem.destPos;
			}
			else
			{
				float dist = Vector2.Distance(mitem.obj.transform.localPosition, mitem.destPos);
				// Snaps when the remaining gap is shorter than one step, so the tile never
				// overshoots.
				if(dist < mitem.moveDelta.magnitude)
				{
					mitem.obj.transform.localPosition = mitem.destPos;
				}
				else
				{
					bisMoving = true;
					Vector3 cur = mitem.obj.transform.localPosition;
					cur += (Vector3)mitem.moveDelta;
					mitem.obj.transform.localPosition = cur;
				}
			}
		}
		if(!bisMoving)
		{
			for(int i=0;i<moveList.Count;i++)
			{
				moveEleIem mitem = moveList[i];
				if(mitem.bDestroy)
					Destroy(mitem.obj);
			}
			moveList.Clear();

			// Stays 0 when nothing merged, so neither record below changes.
			int newmaxIndex = 0;
			for(int i=0;i<addList.Count;i++)
			{
				addEleItem aitem = addList[i];
				addBlock_fix(aitem.row, aitem.col, aitem.index);  
				if(aitem.index > newmaxIndex)
					newmaxIndex = aitem.index;
			}
			addList.Clear();
			if(newmaxIndex > maxIndex)
			{
				maxIndex = newmaxIndex;
				tipsc.showPower(maxIndex);
			}
			if(newmaxIndex > nines.config.curMaxIndex)
			{
				nines.config.curMaxIndex = newmaxIndex;
				nines.writeData();
			}

			if (moveAfterEvent != null)
			{
				moveAfterEvent();
			}

			bMovingAnim = false;
			ret = true;
		}
		return ret;
	}

	/// <summary>
	/// Places preview tiles a fraction of the way from their cell to their target: a 5-unit drag
	/// moves them fully, a 2.5-unit drag halfway.
	/// </summary>
	void simMove(float dist)
	{
		float range = dist / 5;
		if(range > 1)
			range = 1;
		for(int i=0;i<simMoveList.Count;i++)
		{
			Vector2 pos = simMoveList[i].mPos;
			Vector2 pos_dest = simMoveList[i].mPos_Dest;
			// mPos and mPos_Dest hold (row, col) as x and y.
			Vector2 vpos = matrixPos[(int)pos.x, (int)pos.y];
			Vector2 vpos_dest = matrixPos[(int)pos_dest.x, (int)pos_dest.y];
			switch(simMoveList[i].type)
			{
			case 0:
			case 1:
				vpos.x += (vpos_dest.x - vpos.x) * range;
				break;
			case 2:
			case 3:
				vpos.y += (vpos_dest.y - vpos.y) * range;
				break;
			default:
				break;
			}

			simMoveList[i].obj.transform.localPosition = vpos;
		}
	}
	/// <summary>
	/// Snaps every tile back to its own cell, undoing a preview.
	/// </summary>
	void fixMatrix()
	{
		for(int i=0;i<num_row;i++)
		{
			for(int j=0;j<num_col;j++)
			{
				if(matrix[i, j] == null)
					continue;
				matrix[i, j].transform.localPosition = matrixPos[i, j];
			}
		}
	}

	/// <summary>
	/// Picks a random empty cell and does nothing on a full board. Random.Range with integers
	/// excludes 5, so rand == 4 has a 1 in 5 chance and places index 1; otherwise it places index
	/// 0.
	/// </summary>
	void addBlock_random()
	{
		Vector2 vec = findEmptyBlock();
		if(vec.x < 0 || vec.y < 0)
			return;
		int rand = Random.Range(0, 5);
		if (rand == 4)
		{
			addBlock_fix((int)vec.x, (int)vec.y, 1);
		}
		else
		{
			addBlock_fix((int)vec.x, (int)vec.y, 0);
		}
	}

	/// <summary>
	/// Occupied cells are left alone. The new tile becomes a child of this object, so its local
	/// position matches matrixPos.
	/// </summary>
	void addBlock_fix(int row, int col, int index)
	{
		if(matrix[row, col] != null)
			return;
		GameObject obj = Instantiate(prefab_blocks[index]);
		obj.transform.SetParent(transform);
		obj.transform.localPosition = matrixPos[row, col];

		matrix[row, col] = obj;
	}

	/// <summary>
	/// Merges the cells in mposs only if all are occupied and share one tile type with a higher
	/// rank; otherwise it returns false and changes nothing. In preview mode it only aims the tiles
	/// at mposs[0] through setSimList. Otherwise it queues the next-rank tile at mposs[0], sends
	/// all three toward that cell to be destroyed on arrival, and clears their cells.
	/// </summary>
	bool mergeBlock(List<Vector2> mposs, bool bSim)
	{
		if(mposs.Count == 0)
			return false;

		//same name
		for(int i=0;i<mposs.Count;i++)
		{
			if(matrix[(int)mposs[i].x, (int)mposs[i].y] == null)
				return false;
		}
		GameObject one = matrix[(int)mposs[0].x, (int)mposs[0].y];
		string nameOne = one.name;
		for(int i=0;i<mposs.Count;i++)
		{
			if(matrix[(int)mposs[i].x, (int)mposs[i].y].name != nameOne)
				return false;
		}

		int newindex = 0;
		for(int i=0;i<prefab_blocks.Length;i++)
		{
			if(prefab_blocks[i].name + "(Clone)" == nameOne)
			{
				newindex = i+1;
				break;
			}
		}
		// For the last prefab, newindex equals the array length, so no merge happens.
		if(newindex >= prefab_blocks.Length)
			return false;

		// The merged tile is queued, not spawned yet, and only outside preview. updateMoving
		// creates it at the first position once every sliding tile has arrived.
		if(!bSim)
			addList.Add(new addEleItem((int)mposs[0].x, (int)mposs[0].y, newindex));

		//merge
		Vector2 center = matrixPos[(int)mposs[0].x, (int)mposs[0].y];

		int moveType = 0;//0 x1 1 y1
		// mposs holds (row, col), so an equal y means one column, and the tiles converge
		// vertically.
		if((int)mposs[0].y == (int)mposs[1].y)
			moveType = 1;
		for(int i=0;i<mposs.Count;i++)
		{
			GameObject objMove = matrix[(int)mposs[i].x, (int)mposs[i].y];
			if(bSim)
			{
				int type = 0;
				if(moveType == 1)
				{
					float delta = center.y - objMove.transform.localPosition.y;
					if(delta > 0)
					{
						type = 2;
					}
					else
					{
						type = 3;
					}
				}
				else
				{
					float delta = center.x - objMove.transform.localPosition.x;
					if(delta > 0)
					{
						type = 1;
					}
					else
					{
						type = 0;
					}
				}
				setSimList(objMove, mposs[i], mposs[0], type);
			}
			else
			{
				Vector2 delta = Vector2.zero;
				// The step uses the tile's current local position. For a tile that slid earlier in
				// this move, that is still its old spot, and setMoveList replaces the slide so the
				// tile goes straight to the merge point.
				if (Vector2.Distance(center, matrix[(int)mposs[i].x, (int)mposs[i].y].transform.localPosition) < 0.1f)
				{
					delta = Vector2.zero;
				}
				else
				{
					if (moveType == 1)
					{
						float tdelta = (center.y - objMove.transform.localPosition.y) * movespeed;
						delta = new Vector2(0, tdelta);
					}
					else
					{
						float tdelta = (center.x - objMove.transform.localPosition.x) * movespeed;
						delta = new Vector2(tdelta, 0);
					}
				}
				setMoveList(objMove, center, delta, true);
				matrix[(int)mposs[i].x, (int)mposs[i].y] = null;
			}
		}

		return true;
	}

	/// <summary>
	/// Returns (row, col) of a uniformly chosen empty cell, or (-1, -1) when the board is full.
	/// </summary>
	Vector2 findEmptyBlock()
	{
		Vector2 ret = new Vector2(-1, -1);

		List<Vector2> emptypos = new List<Vector2>();
		for(int i=0;i<num_row;i++)
		{
			for(int j=0;j<num_col;j++)
			{
				if(matrix[i, j] == null)
				{
					emptypos.Add(new Vector2(i, j));
				}
			}
		}
		if(emptypos.Count == 0)
			return ret;
		int rand = Random.Range(0, emptypos.Count);
		ret = emptypos[rand];

		return ret;
	}

	/// <summary>
	/// One step of canMove's line scan. It returns true for an empty cell or for the third
	/// consecutive tile with the same name; otherwise it extends or restarts the current run.
	/// </summary>
	bool judgelinefunc(int i, int j, ref string curname, ref int samecount)
	{
		if (matrix[i, j] == null)
		{
			return true;
		}
		else
		{
			if (matrix[i, j].name == curname)
			{
				samecount = samecount + 1;
				if(samecount >= 3)
				{
					return true;
				}
			}
			else 
			{
				samecount = 1;
				curname = matrix[i, j].name;
			}
		}
		return false;
	}

	/// <summary>
	/// True if any cell is empty or any row or column holds three equal tiles in a row, so only a
	/// full board with no such run ends the game.
	/// </summary>
	bool canMove()//can/can not
	{
		//横
		for(int i=0;i<num_row;i++)
		{
			string curname = "null";
			int samecount = 1;
			for(int j=0;j<num_col;j++)
			{
				if(judgelinefunc(i, j, ref curname, ref samecount))
				{
					return true;
				}
			}
		}

		//竖
		for(int j=0;j<num_row;j++)
		{	
			string curname = "null";
			int samecount = 1;
			for(int i=0;i<num_col;i++)
			{
				if(judgelinefunc(i, j, ref curname, ref samecount))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Packs each row leftward, scanning from column 0. moveItem returns 1 for a slide or 2 for a
	/// merge, and the largest result picks the sound, so a merge sound wins. In preview mode
	/// moveItem returns 0, so nothing plays and the result is false.
	/// </summary>
	bool moveleft(bool bSim = false)
	{
		bool ret = false;
		int bigType = 0;
		//横
		for(int i=0;i<num_row;i++)
		{
			string curname = "null";//行里面前面一个元素的名字
			int curindex = num_col - 1;//行里面前面一个元素的列
			int curNullIndex = num_col;//移动以后的空位列
			int samecount = 1;//curname前面有几个一样的
			for(int j=0;j<num_col;j++)
			{
				int t = moveItem(0, i, j, -1, ref curname, ref curindex, ref curNullIndex, ref samecount, bSim);
				if(t != 0)
					ret = true;
				if(bigType < t)
				{
					bigType = t;
				}
			}
		}
		if (bigType == 1)
		{
			audioSc.playMove();
		}
		else if (bigType == 2)
		{
			audioSc.playMerge();
		}
		return ret;
	}

	/// <summary>
	/// Mirror of moveleft, scanning from the right edge; a curNullIndex of -1 means no free slot
	/// has been seen yet.
	/// </summary>
	bool moveright(bool bSim = false)
	{
		bool ret = false;
		int bigType = 0;
		for(int i=0;i<num_row;i++)
		{
			string curname = "null";
			int curindex = 0;
			int curNullIndex = -1;
			int samecount = 1;
			for(int j=num_col-1;j>=0;j--)
			{
				int t = moveItem(0, i, j, 1, ref curname, ref curindex, ref curNullIndex, ref samecount, bSim);
				if(t != 0)
					ret = true;
				if(bigType < t)
				{
					bigType = t;
				}
			}
		}
		if (bigType == 1)
		{
			audioSc.playMove();
		}
		else if (bigType == 2)
		{
			audioSc.playMerge();
		}
		return ret;
	}

	/// <summary>
	/// Packs each column toward row 0, the bottom; moveItem still receives the row first, then the
	/// column.
	/// </summary>
	bool movedown(bool bSim = false)
	{
		bool ret = false;
		int bigType = 0;
		for(int i=0;i<num_col;i++)
		{
			string curname = "null";
			int curindex = num_row;
			int curNullIndex = num_row;
			int samecount = 1;
			for(int j=0;j<num_row;j++)
			{
				int t = moveItem(1, j, i, -1, ref curname, ref curindex, ref curNullIndex, ref samecount, bSim);
				if(t != 0)
					ret = true;
				if(bigType < t)
				{
					bigType = t;
				}
			}
		}
		if (bigType == 1)
		{
			audioSc.playMove();
		}
		else if (bigType == 2)
		{
			audioSc.playMerge();
		}
		return ret;
	}

	/// <summary>
	/// Packs each column toward the top row, scanning downward from it.
	/// </summary>
	bool moveup(bool bSim = false)
	{
		bool ret = false;
		int bigType = 0;
		for(int i=0;i<num_col;i++)
		{
			string curname = "null";
			int curindex = num_row;
			int curNullIndex = -1;
			int samecount = 1;
			for(int j=num_row-1;j>=0;j--)
			{
				int t = moveItem(1, j, i, 1, ref curname, ref curindex, ref curNullIndex, ref samecount, bSim);
				if(t != 0)
					ret = true;
				if(bigType < t)
				{
					bigType = t;
				}
			}
		}
		if (bigType == 1)
		{
			audioSc.playMove();
		}
		else if (bigType == 2)
		{
			audioSc.playMerge();
		}
		return ret;
	}

	/// <summary>
	/// Handles one cell of a line scan that starts at the packing edge. curNullIndex is the free
	/// slot nearest the edge, curname and sameCount track the run ending at the previous tile, and
	/// curindex is where that run starts. Example, moving left on [A, A, _, A]: the third A slides
	/// into column 2 and completes a run from column 0. The three merge into column 0, and the free
	/// slot becomes column 1.
	/// </summary>
	int moveItem(int type, int row, int col, int dir, ref string curname, ref int curindex, ref int curNullIndex, ref int sameCount, bool bSim)
	{
		int ret = 0;
		if(matrix[row, col] == null)//记录空位置
		{
			moveItem_nullIndex(type, row, col, dir, ref curNullIndex);
			return 0;
		}

		int index = 0;
		if(type == 0)
			index = col;
		else
			index = row;

		string curName = matrix[row, col].name;
		//move
		if(moveItem_haveNull(type, row, col, dir, curNullIndex))//有空位置
		{
			// After a slide, the tile's line position is its new slot, which becomes the run start
			// if it begins a new run.
			index = curNullIndex;
			moveItem_makeMove(type, ref row, ref col, dir, ref curNullIndex, bSim);
			ret = 1;
		}

		if(curName == curname)//合并
		{
			sameCount ++;
			if(sameCount == 3)
			{
				if(moveItem_merge(type, row, col, dir, curindex, ref curNullIndex, bSim))
					ret = 2;
				// The run restarts after a merge, so a fourth equal tile cannot pair with tiles
				// already merged.
				sameCount = 1;
				curname = "null";//合并以后不在比较了
			}
		}
		else//不相等
		{
			curname = curName;
			sameCount = 1;
			curindex = index;//当前连续相同元素最开始出现的行（竖）列（横）
		}

		// Preview returns 0, so the caller reports no move.
		if(bSim)
			return 0;
		return ret;
	}

	/// <summary>
	/// Keeps the empty slot nearest the packing edge: the smallest index when dir is negative, the
	/// largest when positive.
	/// </summary>
	void moveItem_nullIndex(int type, int row, int col, int dir, ref int curNullIndex)
	{
		if(type == 0)
		{
			if(dir < 0 && curNullIndex > col)
			{
				curNullIndex = col;
			}
			else if(dir > 0 && curNullIndex < col)
			{
				curNullIndex = col;
			}
		}
		else if(type == 1)
		{
			if(dir < 0 && curNullIndex > row)
			{
				curNullIndex = row;
			}
			else if(dir > 0 && curNullIndex < row)
			{
				curNullIndex = row;
			}
		}
	}

	/// <summary>
	/// True when the free slot lies between this tile and the edge, so the tile can slide.
	/// </summary>
	bool moveItem_haveNull(int type, int row, int col, int dir, int curNullIndex)
	{
		if(type == 0)
		{
			if(dir < 0 && curNullIndex < col)
			{
				return true;
			}
			else if(dir > 0 && curNullIndex > col)
			{
				return true;
			}
		}
		else if(type == 1)
		{
			if(dir < 0 && curNullIndex < row)
			{
				return true;
			}
			else if(dir > 0 && curNullIndex > row)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// In preview mode it only records a simMoveList entry and leaves the matrix unchanged.
	/// Otherwise the tile moves to the free slot in the matrix, and a slide of 0.3 of the distance
	/// per frame is queued. Either way, the free slot then advances one cell away from the edge.
	/// </summary>
	void moveItem_makeMove(int type, ref int row, ref int col, int dir, ref int curNullIndex, bool bSim = false)
	{
		if(bSim)
		{
			if(type == 0)
			{
				int moveType = 0;
				if(curNullIndex > col)
					moveType = 1;
				simMoveList.Add(new simMoveItem(matrix[row, col], new Vector2(row, col), new Vector2(row, curNullIndex), moveType));
			}
			else
			{
				int moveType = 2;
				if(curNullIndex > col)
					moveType = 3;
				simMoveList.Add(new simMoveItem(matrix[row, col], new Vector2(row, col), new Vector2(curNullIndex, col), moveType));
			}
		}
		else
		{
			if(type == 0)
			{
				matrix[row, curNullIndex] = matrix[row, col];
				Vector2 deltaMove = new Vector2((matrixPos[row, curNullIndex].x - matrixPos[row, col].x) * movespeed, 0);
				setMoveList(matrix[row, curNullIndex], matrixPos[row, curNullIndex], deltaMove, false);
			}
			else if(type == 1)
			{
				matrix[curNullIndex, col] = matrix[row, col];
				Vector2 deltaMove = new Vector2(0, (matrixPos[curNullIndex, col].y - matrixPos[row, col].y) * movespeed);
				setMoveList(matrix[curNullIndex, col], matrixPos[curNullIndex, col], deltaMove, false);
			}
			matrix[row, col] = null;
		}


		if(dir < 0)
			curNullIndex ++;
		else
			curNullIndex --;
	}

	/// <summary>
	/// Collects the three cells of the run starting at curindex, merges them, and sets nullindex to
	/// the cell just past the merged slot. In preview the matrix still holds tiles at their
	/// original cells, so the scan skips empty cells; after real slides the run is contiguous. On
	/// failure nullindex is restored.
	/// </summary>
	bool moveItem_merge(int type, int row, int col, int dir, int curindex, ref int nullindex, bool bSim = false)//hebing
	{
		List<Vector2> mposs = new List<Vector2>();
		int tmpNullIndex = nullindex;

		if(bSim)//get mposs count == 3
		{
			int count = 0;
			if(type == 0)
			{
				if(dir < 0)
				{
					for(int j=curindex;j<num_col;j++)
					{
						if(matrix[row, j] == null)
							continue;
						mposs.Add(new Vector2(row, j));
						count ++;
						if(count >= 3)
							break;
					}
					nullindex = curindex + 1;
				}
				else
				{
					for(int j=curindex;j>=0;j--)
					{
						if(matrix[row, j] == null)
							continue;
						mposs.Add(new Vector2(row, j));
						count ++;
						if(count >= 3)
							break;
					}
					nullindex = curindex - 1;
				}
			}
			else if(type == 1)
			{
				if(dir < 0)
				{
					for(int i=curindex;i<num_row;i++)
					{
						if(matrix[i, col] == null)
							continue;
						mposs.Add(new Vector2(i, col));
						count ++;
						if(count >= 3)
							break;
					}
					nullindex = curindex + 1;
				}
				else
				{
					for(int i=curindex;i>=0;i--)
					{
						if(matrix[i, col] == null)
							continue;
						mposs.Add(new Vector2(i, col));
						count ++;
						if(count >= 3)
							break;
					}
					nullindex = curindex - 1;
				}
			}
		}
		else//add just finde 3
		{
			if(type == 0)
			{
				if(dir < 0)
				{
					for(int j=curindex;j<curindex+3;j++)
					{
						mposs.Add(new Vector2(row, j));
					}
					nullindex = curindex + 1;
				}
				else
				{
					for(int j=curindex;j>curindex-3;j--)
					{
						mposs.Add(new Vector2(row, j));
					}
					nullindex = curindex - 1;
				}
			}
			else if(type == 1)
			{
				if(dir < 0)
				{
					for(int i=curindex;i<curindex+3;i++)
					{
						mposs.Add(new Vector2(i, col));
					}
					nullindex = curindex + 1;
				}
				else
				{
					for(int i=curindex;i>curindex-3;i--)
					{
						mposs.Add(new Vector2(i, col));
					}
					nullindex = curindex - 1;
				}
			}
		}

		if(mposs.Count != 3)
		{
			nullindex = tmpNullIndex;
			return false;
		}
		if(!mergeBlock(mposs, bSim))
		{
			nullindex = tmpNullIndex;
			return false;
		}

		// A merge in preview is reported as false, so moveItem does not count it.
		return bSim ? false : true;
	}

	/// <summary>
	/// Keeps one entry per tile: a later target for the same tile, such as a merge after a slide,
	/// overwrites the earlier one.
	/// </summary>
	void setMoveList(GameObject obj, Vector2 pos, Vector2 delta, bool bDestroy)
	{
		for(int i=0;i<moveList.Count;i++)
		{
			if(obj == moveList[i].obj)//finded
			{
				moveList[i].destPos = pos;
				moveList[i].moveDelta = delta;
				moveList[i].bDestroy = bDestroy;
				return;
			}
		}
		moveList.Add(new moveEleIem(obj, pos, delta, bDestroy));
	}

	/// <summary>
	/// Applies the same one-entry-per-tile rule to preview entries.
	/// </summary>
	void setSimList(GameObject obj, Vector2 pos, Vector2 destPos, int type)
	{
		for(int i=0;i<simMoveList.Count;i++)
		{
			if(obj == simMoveList[i].obj)
			{
				simMoveList[i].mPos = pos;
				simMoveList[i].mPos_Dest = destPos;
				simMoveList[i].type = type;
				return;
			}
		}
		simMoveList.Add(new simMoveItem (obj, pos, destPos, type));
	}
	/// <summary>
	/// Adds 3 to the power of the index; index 2 adds 9.
	/// </summary>
	void addScore(int mergeIndex)
	{
		score += (int)Mathf.Pow(3, mergeIndex);
	}

	/// <summary>
	/// Total value of a tile by index: 1 for index 0, 3 for index 1, then 3^n plus three times the
	/// value one rank lower, which equals n·3^n. Index 2 gives 9 + 3·3 = 18, and index 3 gives 27 +
	/// 54 = 81.
	/// </summary>
	int countScore(int index)
	{
		if(index < 0)
			return 0;
		if(index == 0)
		{
			return 1;
		}
		else if(index == 1)
		{
			return 3;
		}
		else
		{
			return (int)Mathf.Pow(3,index) + 3 * countScore(index-1);
		}
	}


	/// <summary>
	/// Starts a round: removes all tiles, places four random tiles, resets score and maxIndex, and
	/// clears the game-over flags so input drives moves again.
	/// </summary>
	public void setGame()
	{
		for(int i=0;i<num_row;i++)
		{
			for(int j=0;j<num_col;j++)
			{
				Destroy(matrix[i, j]);
				matrix[i, j] = null;
			}
		}
		for(int i=0;i<4;i++)
			addBlock_random();
		score = 0;
		maxIndex = 1;

		bGameOver = false;
		bGameOverAnim = false;

		tipsc.showstart();
	}

	/// <summary>
	/// Freezes Update through bGameOverAnim and replaces the score with the value of the tiles left
	/// on the board. It then saves the best score and calls gameOverEnd two seconds later.
	/// </summary>
	void gameOver()
	{
		bGameOverAnim = true;
		setScore();
		Camera.main.GetComponent<nines>().gameOver();
		if(nines.config.bestScore < score)
			nines.config.bestScore = score;
		nines.writeData();

		if (gameoverBeforeEvent != null)
		{
			gameoverBeforeEvent();
		}
		tipsc.showgameover();
		Invoke("gameOverEnd", 2);
	}

	/// <summary>
	/// Switches drags to blur control, resets the blur to zero, and requests an interstitial ad,
	/// during which Update returns early.
	/// </summary>
	void gameOverEnd()
	{
		bGameOver = true;
		bGameOverAnim = false;

		if (gameoverAfterEvent != null)
		{
			gameoverAfterEvent();
		}

		blurSc.enabled = true;
		blurSc.blurSize = 0;
		blurSc.blurIterations = 1;

		ads.admob_showInterstitialAds();
	}

	/// <summary>
	/// The score is the sum of countScore over the remaining tiles. Each tile gets a label at its
	/// cell position times 100, offset by (−40, +40) in the label parent's space, and recorded for
	/// clearEleScore.
	/// </summary>
	void setScore()
	{
		score = 0;
		eleScoreList.Clear();
		for(int i=0;i<num_row;i++)
		{
			for(int j=0;j<num_col;j++)
			{
				if(matrix[i, j] == null)
					continue;
				int score_ele = countScore(getEleIndex(matrix[i, j]));
				score += score_ele;

				Vector2 pos = matrixPos[i, j];
				GameObject text = Instantiate(prefab_eleScore);
				text.transform.SetParent(eleScoreObj.transform);
				(text.GetComponent<RectTransform>()).localPosition = new Vector3(pos.x * 100 - 40, pos.y * 100 + 40, 0);
				text.transform.localScale = new Vector3(1, 1, 1);
				text.GetComponent<Text>().text = score_ele.ToString();
				eleScoreList.Add(text);
			}
		}
	}

	void clearEleScore()
	{
		for(int i=0;i<eleScoreList.Count;i++)
		{
			Destroy(eleScoreList[i]);
		}
		eleScoreList.Clear();
	}

	/// <summary>
	/// Prefab index of a tile from its clone name; 0 when no prefab matches.
	/// </summary>
	int getEleIndex(GameObject obj)
	{
		string name = obj.name;
		int index = 0;
		for(int i=0;i<prefab_blocks.Length;i++)
		{
			if(prefab_blocks[i].name +"(Clone)" == name)
			{
				index = i;
				break;
			}
		}
		return index;
	}

	/// <summary>
	/// Re-schedules itself every 0.01 seconds through Invoke. The blur grows by 0.1 per call until
	/// 10, when score labels are removed and selection is shown, then shrinks by 0.1 until blurSize
	/// and iterations both reach zero, and endblurup resets. Iterations are 0.4 × blurSize
	/// truncated: 4 at 10, 0 below 2.5.
	/// </summary>
	void endblurAnim()
	{
		if(endblurup)
		{
			blurSc.blurSize += 0.1f;
			blurSc.blurIterations = (int)(4 * blurSc.blurSize / 10);
			if(blurSc.blurSize >= 10)
			{
				endblurup = false;
				clearEleScore();


				Camera.main.GetComponent<nines>().showSelect();
			}
		}
		else
		{
			blurSc.blurSize -= 0.1f;
			blurSc.blurIterations = (int)(4 * blurSc.blurSize / 10);
		}

		if(blurSc.blurSize > 0 || blurSc.blurIterations >= 1)
		{
			Invoke("endblurAnim", 0.01f);
		}
		else
		{
			endblurup = true;
		}
	}
}
