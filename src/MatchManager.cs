/*
 * Runs one pool level from loading to win or loss. Start loads saved progress and hearts, fills a
 * pool of sixteen ball objects and places the balls the level file lists. While waiting to shoot,
 * clicks aim the cue ball, and firing pushes it and starts a coroutine that waits for every ball
 * on the table to stop, then spends a turn. Pockets report balls here to be scored and faded, and
 * CheckGameOver then decides between loss, level completion or play on. gameStatus is the state
 * that gates input, and ChangeGameStatus applies each status's side effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only InTable balls are polled for movement, counted as left on the table or accepted by
/// BallHitPocket.
/// </summary>
public enum BallStatus {
    InTable,
    InPocket,
    Hide
}

/// <summary>
/// ChangeGameStatus acts only on WaitForFire and Fire, and CheckGameOver does nothing while
/// GameOver, LevelCompleted or Loading.
/// </summary>
public enum GameStatus {
    Loading,
    WaitForFire,
    Fire,
    GameOver,
    LevelCompleted,
    NoMoreLive
}

public class MatchManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake; the pocket, power and pause scripts reach the manager through it.
    /// </summary>
    public static MatchManager instance;

    public Rigidbody rbWhiteBall;
    public BallScr whiteBall;
    /// <summary>
    /// lstBallResource holds all sixteen pooled balls in child order 0 to 15, while lstBall holds
    /// only the balls placed for the current level.
    /// </summary>
    public List<BallScr> lstBallResource;
    public List<BallScr> lstBall;
    public GameObject goPoolBalls;

    public PowerScr powerScr;
    /// <summary>
    /// Becomes the slider's maximum in Start, and the slider value is used directly as the shot's
    /// impulse.
    /// </summary>
    public float maxPower = 0;

    public GameStatus gameStatus = GameStatus.Loading;

    public LineRenderer targetLine;

    public GameObject ballRoot;
    public GameObject ballHintTarget;
    private Vector3 ballRootPos;
    private SphereCollider ballRootSphereCollider;
    [HideInInspector]
    public UserData userData;
    /// <summary>
    /// Remembers the last aim point so returning to WaitForFire re-aims from the cue ball's new
    /// position toward it.
    /// </summary>
    private Vector3 lastClickPos = new Vector3(0, 0, 0);
    public Text txtLevelValue;
    public Text txtRemainTurnValue;

    public GameObject goGameOverContainer;
    public GameObject goLevelCompletedContainer;

    public ScoreContainerScr scoreContainer;
    public HeartContainerScr heartContainer;
    private int totalScore = 0;

    public GameObject goNoMoreLive;
    public Text txtCountDownNoMoreLive;

    public GameObject goTutorial;

    public GameObject goPauseMenu;

    public GameObject goPoolContainer;

    void Awake () {
        ProcessMultipleScreenSize();
        // A lower bounce threshold lets slower collisions still bounce, and a lower sleep
        // threshold keeps slow rolling balls simulated longer.
        Physics.bounceThreshold = 0.2f;
        Physics.sleepThreshold = 0.05f;
		instance = this;
        // Loading has no case in ChangeGameStatus, so this only stores the status; CheckGameOver
        // returns early while it is set.
        ChangeGameStatus(GameStatus.Loading);
        userData = new UserData();
        goGameOverContainer.SetActive(false);
        goLevelCompletedContainer.SetActive(false);
        goTutorial.SetActive(false);
	}

    private void ProcessMultipleScreenSize() {
    }

    // Use this for initialization
    void Start() {
        powerScr.sliderCue.minValue = 0f;
        powerScr.sliderCue.maxValue = maxPower;

        // LoadData must run first, since the heart refill is measured from the loaded countdown
        // start.
        userData.LoadData();
        userData.CalculateAndIncreaseHeart();

        // InitBall must precede LoadAndInitLevel, which needs the filled pool and the ball root's
        // position and collider.
        InitBall();

        LoadAndInitLevel();
        ChangeGameStatus(GameStatus.WaitForFire);
        SelectTarget(lastClickPos);

        // Hidden only after InitBall has read its position and collider.
        ballRoot.gameObject.SetActive(false);

        txtLevelValue.text = userData.currentLevel.ToString();
        DisplayLevelInfo();

        scoreContainer.SetScore(0);
        heartContainer.SetHeart(userData.currentHeart);
        heartContainer.ProcessIncreaseHeart();

        if (userData.currentLevel < 2) {
            goTutorial.SetActive(true);
        }

        // With no hearts the status becomes NoMoreLive, which stops both aiming in Update and
        // OnFireWhiteBall.
        if (userData.currentHeart <= 0) {
            NoMoreLive();
        }
    }

    private void NoMoreLive() {
        // Sets the status directly, so none of ChangeGameStatus's side effects run; firing is
        // still blocked because the status is not WaitForFire.
        gameStatus = GameStatus.NoMoreLive;
        goNoMoreLive.gameObject.SetActive(true);
    }

    private void DisplayLevelInfo() {
        txtRemainTurnValue.text = userData.remainningTurn.ToString();
    }

    /// <summary>
    /// Expects children named "0" to "15" under goPoolBalls, with "0" as the cue ball; all start
    /// inactive and the level activates the ones it uses.
    /// </summary>
    private void InitBall() {
        lstBall = new List<BallScr>();
        lstBallResource = new List<BallScr>();

        ballRootPos = ballRoot.transform.localPosition;
        ballRootSphereCollider = ballRoot.GetComponent<SphereCollider>();

        for (int i = 0; i <= 15; i++) {
            Transform tBall = goPoolBalls.transform.FindChild(i.ToString());
            BallScr bs = tBall.gameObject.GetComponent<BallScr>();
            bs.gameObject.SetActive(false);
            if (i == 0) {
                whiteBall = bs;
            }
            lstBallResource.Add(bs);
        }
    }

    /// <summary>
    /// Linear search by ball number that returns the first pooled ball matching, or logs an error
    /// and returns null.
    /// </summary>
    private BallScr GetBallFromResource(BallInfo bi) {
        for (int i = 0; i < lstBallResource.Count; i++) {
            if (lstBallResource[i].ballInfo.ballNumber == bi.ballNumber) {
                return lstBallResource[i];
            }
        }
        Debug.LogError("Ball không có trong danh sách resource- bi info: [row:" + bi.row + "][col:" + bi.col + "][ballNumber:" + bi.ballNumber + "]");
        return null;
    }

    private void LoadAndInitLevel() {
        // The level file is named by the level number, so level 3 loads "3"; remaining turns
        // restart at the level's total.
        LevelData ld = LevelData.LoadLevelFromFile(userData.currentLevel.ToString());
        userData.totalTurn = ld.totalTurn;
        userData.remainningTurn = ld.totalTurn;
        // A ball number listed twice maps to the same pooled object, which ends at the later
        // position and appears twice in lstBall.
        lstBall = new List<BallScr>();
        for (int i = 0; i < ld.lstBall.Count; i++) {
            BallInfo ballInfo = ld.lstBall[i];
            BallScr bs = GetBallFromResource(ballInfo);
            bs.gameObject.SetActive(true);
            bs.transform.localPosition = LevelData.GetBallPos(ballRootPos, ballRootSphereCollider, ballInfo);
            lstBall.Add(bs);
        }
    }

    // Update is called once per frame
    void Update() {
        // While the pause menu is open, aiming is skipped.
        if (goPauseMenu.activeSelf) {
            return;
        }
        switch (gameStatus) {
            case GameStatus.WaitForFire:
                ProcessWaitForFire();
                break;
            case GameStatus.Fire:
                break;
        }
    }

    private void ProcessWaitForFire() {
        // Clicks are ignored while the power slider is held, so dragging it does not move the aim.
        if (powerScr.selectingPower) {
            return;
        }
        // Holding the button re-aims every frame toward whatever the ray hits.
        if (Input.GetMouseButton(0)) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit)) {
                SelectTarget(hit.point);
            }
        }
    }

    /// <summary>
    /// Waits half a second so the cue ball is moving before the first check, then polls every 0.01
    /// s; each stopped ball still on the table is forced to rest.
    /// </summary>
    private IEnumerator ProcessFire() {
        yield return new WaitForSeconds(0.5f);
        while (true) {
            yield return new WaitForSeconds(0.01f);
            bool isAllBallStop = true;
            BallScr ball = null;
            for (int i = 0; i < lstBall.Count; i++) {
                ball = lstBall[i];
                if (ball.ballStatus == BallStatus.InTable) {
                    if (ball.IsBallMoving()) {
                        isAllBallStop = false;
                    }
                    else {
                        ball.ForceStopMove();
                    }
                }
            }
            if (isAllBallStop) {
                // The turn ends only while the shot is still in play: a pot's CheckGameOver may
                // already have ended the game. Status goes back to WaitForFire before
                // ProcessEndTurn so CheckGameOver can still run.
                if (gameStatus == GameStatus.Fire) {
                    ChangeGameStatus(GameStatus.WaitForFire);
                    ProcessEndTurn();
                }
                // Ends the coroutine, so one shot runs at most one end of turn.
                break;
            }
        }
    }

    /// <summary>
    /// Spends one turn, clamped at zero; with one turn left it becomes 0, and CheckGameOver then
    /// loses if coloured balls remain.
    /// </summary>
    private void ProcessEndTurn() {
        userData.remainningTurn--;
        if (userData.remainningTurn < 0) {
            userData.remainningTurn = 0;
        }
        DisplayLevelInfo();
        CheckGameOver();
    }

    /// <summary>
    /// Called at the end of each turn and after each pocketed ball fades. A pocketed cue ball is
    /// checked first, so it loses even when every coloured ball is also down.
    /// </summary>
    private void CheckGameOver() {
        if (gameStatus == GameStatus.GameOver) {
            return;
        }
        if (gameStatus == GameStatus.LevelCompleted) {
            return;
        }
        if (gameStatus == GameStatus.Loading) {
            return;
        }
        if (whiteBall.ballStatus != BallStatus.InTable) {
            GameOver();
            return;
        }
        for (int i = 0; i < lstBall.Count; i++) {
            if (lstBall[i].ballStatus == BallStatus.InTable && lstBall[i].ballInfo.ballNumber != 0) {
                // Running out of turns loses only while coloured balls remain, so a last shot
                // that pots every one of them wins.
                if (userData.remainningTurn == 0) {
                    GameOver();
                }
                return;
            }
        }
        LevelCompleted();
    }

    /// <summary>
    /// The lost heart is saved before the game-over panel appears.
    /// </summary>
    private void GameOver() {
        userData.DecreaseHeart();
        userData.SaveData();
        ChangeGameStatus(GameStatus.GameOver);
        goGameOverContainer.gameObject.SetActive(true);
    }

    /// <summary>
    /// Saves the next level number, which SaveData caps at 21.
    /// </summary>
    private void LevelCompleted() {
        ChangeGameStatus(GameStatus.LevelCompleted);
        goLevelCompletedContainer.gameObject.SetActive(true);
        userData.currentLevel++;
        userData.SaveData();
    }

    /// <summary>
    /// Only objects tagged "ball" are handled; anything else entering a pocket is ignored.
    /// </summary>
    public void SomeThingHitPocket(GameObject go) {
        switch (go.tag) {
            case "ball":
                BallHitPocket(go.GetComponent<BallScr>());
                break;
            default:

                break;
        }
    }

    /// <summary>
    /// The InTable guard keeps a ball from being scored again if it touches a pocket trigger twice.
    /// Making it kinematic stops its physics. Its status becomes Hide at once, before the fade, so
    /// ProcessFire and CheckGameOver treat it as off the table straight away. The cue ball goes
    /// through this path too.
    /// </summary>
    private void BallHitPocket(BallScr ballScr) {
        
        if (ballScr.ballStatus != BallStatus.InTable) {
            return;
        }
        ballScr.ballStatus = BallStatus.InPocket;
        ballScr.rRigidbody.isKinematic = true;
        StartCoroutine(HideBallInPocket(ballScr));

        ballScr.ballStatus = BallStatus.Hide;

        totalScore++;
        scoreContainer.SetScore(totalScore);
    }

    /// <summary>
    /// Lowers alpha by 0.1 every 0.1 s, so from full opacity the fade takes about a second; only
    /// then is the ball deactivated and the game state rechecked.
    /// </summary>
    private IEnumerator HideBallInPocket(BallScr ballScr) {
        while (true) {
            yield return new WaitForSeconds(.1f);
            Color color = ballScr.material.color;
            color.a -= 0.1f;
            if (color.a <= 0f) {
                color.a = 0f;
            }
            ballScr.material.color = color;
            if (color.a <= 0f) {
                break;
            }
        }
        ballScr.gameObject.SetActive(false);
        CheckGameOver();
    }

    /// <summary>
    /// WaitForFire re-enables and zeroes the slider, shows the aim line and re-aims; Fire disables
    /// the slider, hides the line and starts ProcessFire. Other statuses are only stored.
    /// </summary>
    public void ChangeGameStatus(GameStatus status) {
        gameStatus = status;
        switch (gameStatus) {
            case GameStatus.WaitForFire:
                powerScr.EnableMe();
                powerScr.ResetPower();
                targetLine.gameObject.SetActive(true);
                SelectTarget(lastClickPos);
                break;
            case GameStatus.Fire:
                powerScr.DisableMe();
                targetLine.gameObject.SetActive(false);
                StartCoroutine(ProcessFire());
                break;
        }
    }

    /// <summary>
    /// Flattens the click to the cue ball's height and raycasts from the cue ball that way; the
    /// first collider hit becomes the target, and with no hit the target and line stay as they
    /// were.
    /// </summary>
    public void SelectTarget(Vector3 clickPos) {
        Vector3 whiteBallPos = rbWhiteBall.gameObject.transform.position;
        clickPos.y = whiteBallPos.y;
        Vector3 vDir = (clickPos - whiteBallPos).normalized;
        RaycastHit hit;
        if (Physics.Raycast(whiteBallPos, vDir, out hit)) {
            whiteBallTarget = hit.point;
            lastClickPos = hit.point;
            targetLine.SetPosition(0, new Vector3(whiteBallPos.x, 0.1f, whiteBallPos.z));
            targetLine.SetPosition(1, new Vector3(whiteBallTarget.x, 0.1f, whiteBallTarget.z));
            ballHintTarget.transform.position = whiteBallTarget;
        }
    }

    /// <summary>
    /// Written by SelectTarget and read by FireWhiteBall.
    /// </summary>
    private Vector3 whiteBallTarget;
    public void FireWhiteBall() {
        // The body must be non-kinematic for the impulse to act; the direction uses the cue ball's
        // current position, so a slider value of 6 gives an impulse of 6 toward the target.
        whiteBall.rRigidbody.isKinematic = false;
        Vector3 vDir = (whiteBallTarget - rbWhiteBall.gameObject.transform.position).normalized;
        rbWhiteBall.AddForce(vDir * powerScr.sliderCue.value, ForceMode.Impulse);
        ChangeGameStatus(GameStatus.Fire);
    }

    /// <summary>
    /// Fires only while waiting with non-zero power; firing switches to Fire, so a second call does
    /// nothing.
    /// </summary>
    public void OnFireWhiteBall() {
        if (gameStatus != GameStatus.WaitForFire) {
            return;
        }
        if (powerScr.sliderCue.value == 0) {
            return;
        }
        FireWhiteBall();
    }

    public void OnPlayAgainClick() {
        // Both buttons reload the scene; Start reads the saved level, so after LevelCompleted the
        // same reload opens the next level.
        Application.LoadLevel("Match");
    }

    public void OnNextLevelClick() {
        Application.LoadLevel("Match");
    }

   

    public float iMass = 1f;
    public float iDrag = 0.035f;
    public float iAngularDrag = 4;
    /// <summary>
    /// Copies the inspector's mass and drag values onto each ball in the current level.
    /// </summary>
    public void OnTestClick() {
        for (int i = 0; i < lstBall.Count; i++) {
            BallScr bs = lstBall[i];
            bs.rRigidbody.mass = iMass;
            bs.rRigidbody.drag = iDrag;
            bs.rRigidbody.angularDrag = iAngularDrag;
        }
    }

    /// <summary>
    /// Hides the no-lives panel and returns to aiming through ChangeGameStatus.
    /// </summary>
    public void EndNoMoreLive() {
        goNoMoreLive.gameObject.SetActive(false);
        ChangeGameStatus(GameStatus.WaitForFire);
    }

    public void OnMenuClick() {
        // A time scale of 0 freezes physics and any WaitForSeconds coroutine until ResumeGame or
        // RestartGame sets it back to 1.
        Time.timeScale = 0;
        goPauseMenu.SetActive(true);
    }
    public void RestartGame() {
        // Time scale carries across scene loads, so it must be restored before reloading; the new
        // scene's Awake sets instance again.
        Time.timeScale = 1;
        instance = null;
        Application.LoadLevel("Match");
    }

    public void ResumeGame() {
        Time.timeScale = 1;
        goPauseMenu.SetActive(false);
    }
}
