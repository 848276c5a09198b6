/*
 * Runs the level editor. Start lays out sixteen palette balls and spawns a 14 by 28 grid of cells
 * from ballRoot. Clicking a palette ball selects it, and clicking an empty cell places that ball
 * there. Clicking a filled cell opens a panel to edit its paddings or send the ball back to the
 * palette. Save writes the placed cells in LevelData's text form, and load resets the grid and
 * replays a saved level onto it. Cells and palette balls reach this object through instance, which
 * is set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace jalnoRia.Pool.LevelDesign
{
	public class MatchLevelDesignScr : MonoBehaviour 
	{
		public static MatchLevelDesignScr instance;
		public Transform rtPoolArea; // root
		public Transform rtPoolSelection;

		int totalRow = 7 * 2; // so hang
		int totalCol = 7 * 4; // so cot
		public BallOnPoolLevelDesignScr ballRoot;
		public float spaceX;
		public float spaceY;

		public List<BallOnPoolLevelDesignScr> lstBall;
		public List<BallSelectionLevelDesignScr> lstBallSelection; // list of balls selection

		/// <summary>
		/// Palette ball chosen for the next placement, or null; it is cleared after a placement, by
		/// a second click on the same ball, and by a reset.
		/// </summary>
		BallSelectionLevelDesignScr selectedBall;

		public InputField inputLevel;

		public RectTransform rtSelectedBallEditor;
		public Text selectedBallEditor_txtBallNumber;
		public InputField selectedBallEditor_inputRowPadding;
		public InputField selectedBallEditor_inputCollPadding;

		public InputField txtTotalTurn;

		/// <summary>
		/// Filled cell whose padding panel is open; it is set when a filled cell is clicked and is
		/// used by the apply and unset buttons.
		/// </summary>
		BallOnPoolLevelDesignScr editingBall;

		void Awake()
		{
			instance = this;
			rtSelectedBallEditor.gameObject.SetActive(false);
		}

		void Start()
		{
			ArrangeSelectionBall();
			MakePools();

			// The template is hidden only after MakePools has cloned it, because clones of an
			// inactive object start inactive too.
			ballRoot.gameObject.SetActive(false);
		}

		void Update()
		{
			
		}

		/// <summary>
		/// Expects children named "0" to "15" under rtPoolSelection. Ball 0 keeps its own border
		/// and label and serves as the template; each later ball gets copies of them and sits one
		/// diameter plus 8 units right of the one before. With radius 2, ball 1 lands at ball 0's x
		/// plus 12.
		/// </summary>
		private void ArrangeSelectionBall()
		{
			BallSelectionLevelDesignScr ballOrginal = null;

			Vector3 ballOrginalPos = new Vector3(0,0,0);

			float currentBallX = 0;
			float spaceBetweenBalls = 8;

			for (int i = 0; i <= 15; i++) 
			{
				BallSelectionLevelDesignScr b = rtPoolSelection.FindChild(i.ToString()).gameObject.GetComponent<BallSelectionLevelDesignScr>();

				if (i == 0)
				{
					ballOrginal = b;

					ballOrginalPos = b.transform.localPosition;

					currentBallX = ballOrginalPos.x;
				}
				else
				{
					GameObject bd = GameObject.Instantiate(ballOrginal.border);
					TextMesh txt = GameObject.Instantiate(ballOrginal.txtBallNumber).GetComponent<TextMesh>();

					b.border = bd;
					b.txtBallNumber = txt;

					bd.transform.SetParent(b.transform, false);
					txt.transform.SetParent(b.transform, false);

					currentBallX += (ballOrginal.ballSphereCollider.radius * 2) + spaceBetweenBalls;
					b.transform.localPosition = new Vector3(currentBallX, ballOrginalPos.y, ballOrginalPos.z);
				}
				b.ballNumber = i;
				b.txtBallNumber.text = i.ToString();
				b.UnSelectMe();

				lstBallSelection.Add(b);
			}
		}

		/// <summary>
		/// Each cell is a clone of ballRoot with a new empty BallInfo (number -1, zero paddings),
		/// named ball_row_col.
		/// </summary>
		public void MakePools()
		{
			Vector3 ballPos = ballRoot.transform.localPosition;

			for (int i = 0; i < totalRow; i++)
			{
				for (int j = 0; j < totalCol; j++)
				{
					BallOnPoolLevelDesignScr b = GameObject.Instantiate(ballRoot).GetComponent<BallOnPoolLevelDesignScr>();	

					b.bi = new BallInfo();
					b.bi.row = i;
					b.bi.col = j;
					b.bi.ballNumber = -1;
					b.HideBall();

					b.gameObject.name = "ball_" + b.bi.row + "_" + b.bi.col;
					// chanage vi tri bi
					b.transform.localPosition = LevelData.GetBallPos(ballPos, ballRoot.ballSphereCollider, b.bi);

					// The position is set before parenting, and worldPositionStays false keeps
					// that value as a position local to rtPoolArea.
					b.transform.SetParent(rtPoolArea, false);

					lstBall.Add(b);
				}
			}
		}

		// chon bi tu (0 .. 15) de set
		public void SelectBallToSet(BallSelectionLevelDesignScr ball)
		{
			// A placed palette ball can't be picked until OnUnSelectMeClick or a reset returns it;
			// any other pick closes the padding panel.
			if (ball.isSetOnPool)
				return;

			HideBallEditor();

			if (selectedBall != null && ball.ballNumber == selectedBall.ballNumber)
			{
				ball.UnSelectMe();
				selectedBall = null;
				return;
			}

			for (int i = 0; i < lstBallSelection.Count; i++)
			{
				lstBallSelection[i].UnSelectMe();
			}

			ball.SelectMe();
			selectedBall = ball;
		}

		// set ball (o/w 0..15) vao pool
		public void SetSelectedBallToPool(BallOnPoolLevelDesignScr ball)
		{
			// Clicking a filled cell opens its padding panel instead, so a placed ball can't be
			// overwritten by a new pick.
			if (ball.HasBall())
			{
				editingBall = ball;
				ShowBallEditor();
				return;
			}

			if (selectedBall == null)
			{
				Debug.LogError("Phải chọn bi cần set");
				return;
			}

			// set material cho ball o/w
			ball.ballMeshRenderer.material = selectedBall.ballMeshRenderer.material;

			ball.bi.ballNumber = selectedBall.ballNumber; // so bi
			ball.Setball(ball.bi); // hien so len bi

			// thiet lap bi nay la bi da chon roi
			selectedBall.SetMeToPool();
			// Clearing the pick means the next empty cell needs a fresh palette click.
			selectedBall = null;
		}

		/// <summary>
		/// Example: turns "5", ball 3 at row 0 col 2 and ball 1 at row 1 col 0, both with no
		/// padding, give "5|1_1-0_0-0|3_0-0_2-0".
		/// </summary>
		string GetLevelData()
		{
			// extract ra cac bi co chua so
			List<BallOnPoolLevelDesignScr> lstBallHasNumber = new List<BallOnPoolLevelDesignScr>();

			for (int i = 0; i < lstBall.Count; i++)
			{
				BallOnPoolLevelDesignScr ball = lstBall[i];
				if (!ball.HasBall())
					continue;

				lstBallHasNumber.Add(ball);
			}

			// sap xep bi theo so chua tren bi => de load tu nho den lon
			lstBallHasNumber.Sort((BallOnPoolLevelDesignScr p1, BallOnPoolLevelDesignScr p2) => p1.bi.ballNumber.CompareTo(p2.bi.ballNumber));

			// lay data tu cac bi
			string result = txtTotalTurn.text;

			for (int i = 0; i < lstBallHasNumber.Count; i++)
			{
				BallOnPoolLevelDesignScr ball = lstBallHasNumber[i];

				// Turns go first; OnSaveLevelClick refuses an empty turn field, so every ball gets
				// a leading "|".
				if (result != string.Empty)
					result += "|";

				result += LevelData.BallToData(ball.bi);
			}

			return result;
		}

		public void OnSaveLevelClick()
		{
			if (inputLevel.text == string.Empty)
			{
				Debug.LogError("Phải nhập level");
				return;
			}

			// Without the turn count the file would not load as a level.
			if (txtTotalTurn.text == string.Empty)
			{
				Debug.LogError("Phải nhập số lượt");
				return;
			}

			string level =	inputLevel.text;
			string levelData = GetLevelData();

			// Nothing follows the turn count when no ball is placed on the grid.
			if (levelData == txtTotalTurn.text)
			{
				Debug.LogError("Phải chọn bi cho level");
				return;
			}

			Debug.LogError("Saving level " + level);
			LevelData.SaveLevelToFile(level, levelData);
			Debug.LogError("Save success level " + level);
		}

		/// <summary>
		/// Empties every cell back to its plain grid position and returns every palette ball to
		/// unplaced and unselected; the padding panel and editingBall are left as they are.
		/// </summary>
		void ResetMe()
		{
			selectedBall = null;
			for (int i = 0; i < lstBall.Count; i++)
			{
				lstBall[i].bi.ballNumber = -1;
				// A loaded level's padding is cleared and the cell goes back to its grid spot.
				lstBall[i].bi.rowPadding = 0;
				lstBall[i].bi.colPadding = 0;
				lstBall[i].transform.localPosition = LevelData.GetBallPos(ballRoot.transform.localPosition, ballRoot.ballSphereCollider, lstBall[i].bi);
				lstBall[i].HideBall();
			}

			for (int i = 0; i < lstBallSelection.Count; i++)
			{
				lstBallSelection[i].UnSelectMe();
				lstBallSelection[i].UnSetMeToPool();
			}
		}

		public void OnLoadLevelClick()
		{
			if (inputLevel.text == string.Empty)
			{
				Debug.LogError("Phải nhập level");
				return;
			}
				
			string level =	inputLevel.text;
			// A level name with no matching resource throws here, before the current layout is
			// reset.
			LevelData ld = LevelData.LoadLevelFromFile(level);

			txtTotalTurn.text = ld.totalTurn.ToString();

			ResetMe();

			Vector3 ballPos = ballRoot.transform.localPosition;

			for (int i = 0; i < ld.lstBall.Count; i++)
			{
				BallInfo bi = ld.lstBall[i];

				// tim bi tren luoi va dat no vao dung vi tri + set data cho bi
				for (int j = 0; j < lstBall.Count; j++)
				{
					if (lstBall[j].bi.row == bi.row && lstBall[j].bi.col == bi.col)
					{
						// The cell now holds the parsed BallInfo in place of its own, so the
						// file's paddings drive its position. An entry whose row and column match
						// no cell is skipped.
						BallOnPoolLevelDesignScr poolBall = lstBall[j];

						// set data
						poolBall.Setball(bi);

						// move den cho
						poolBall.transform.localPosition = LevelData.GetBallPos(ballPos, ballRoot.ballSphereCollider, poolBall.bi);
						break;
					}
				}

				// set lai material cho selection ball
				// va thiet lap cho  la da dat vao pool
				for (int j = 0; j < lstBallSelection.Count; j++)
				{
					if ( lstBallSelection[j].ballNumber == bi.ballNumber)
					{
						lstBallSelection[j].SetMeToPool();
						break;
					}
				}
			}
		}

		void ShowBallEditor()
		{
			rtSelectedBallEditor.gameObject.SetActive(true);
			selectedBallEditor_txtBallNumber.text = editingBall.bi.ballNumber.ToString();
			selectedBallEditor_inputRowPadding.text = editingBall.bi.rowPadding.ToString();
			selectedBallEditor_inputCollPadding.text = editingBall.bi.colPadding.ToString();
		}

		void HideBallEditor()
		{
			rtSelectedBallEditor.gameObject.SetActive(false);
		}

		public void OnApplySelectedBallEditorClick()
		{
			// A non-numeric entry throws. If only the column field fails, the row padding has
			// already changed but the ball has not moved.
			editingBall.bi.rowPadding = float.Parse(selectedBallEditor_inputRowPadding.text);
			editingBall.bi.colPadding = float.Parse(selectedBallEditor_inputCollPadding.text);

			Vector3 ballPos = ballRoot.transform.localPosition;
			editingBall.transform.localPosition = LevelData.GetBallPos(ballPos,ballRoot.ballSphereCollider, editingBall.bi);
		}

		public void OnUnSelectMeClick()
		{
			// Matches the palette ball by number, returns it, clears the paddings, empties the
			// cell and moves it back to its grid spot. With no match, nothing changes and the
			// panel stays open.
			for (int i = 0; i < lstBallSelection.Count; i++)
			{
				if (lstBallSelection[i].ballNumber == editingBall.bi.ballNumber)
				{
					lstBallSelection[i].UnSetMeToPool();
					editingBall.bi.rowPadding = 0;
					editingBall.bi.colPadding = 0;
					editingBall.UnSetBall();

					Vector3 ballPos = ballRoot.transform.localPosition;
					editingBall.transform.localPosition = LevelData.GetBallPos(ballPos,ballRoot.ballSphereCollider, editingBall.bi);

					HideBallEditor();
					break;
				}
			}
		}
	}
}
