/*
 * Runs a turn-based throwing game as a state machine held in the string step, which Update
 * dispatches every frame. A turn goes Walking, then Throwing while both mouse buttons are held,
 * then ThrowMoelkky, which starts StartWatchingIn to switch to Watching. Watching scores once
 * nothing moves, and StartResultsIn then shows Results and hands the turn to the next player. Tab
 * and Escape park the current step in storeStep, BackToStoreStep restores it, and the coroutines
 * wait while anything is parked. playerScore is a column-by-player grid of running totals in which
 * the last column is the current throw.
 */
using UnityEngine;
using System.Collections;

public class Main : MonoBehaviour {
	
	public string step;
	public bool choosePlayerAmount;
	public bool test;
	
	public int playerAmount;
	public int maxPlayers;
	public int activePlayer;
	public int scoreBoardCols;
	
	public int playerAmountTemp = 2;
	public int roundCount = 1;

	/// <summary>
	/// Indexed [column, player]. A cell of 0 counts as a miss and -1 marks a throw not yet made.
	/// </summary>
	public int[,] playerScore;
	public string[] playerName;
	public bool[] playerActive;
	public int score;
	
	/// <summary>
	/// Countdown in seconds until CheckFallenPins next checks the pins.
	/// </summary>
	float checkCD;
	public float checkFallenInterval;
	
	public float pushPower;
	public float pushPowerMax;
	public float pushPowerTrigger;
	public float mouseY;
	public float throwFactor;
	public float throwAddend;
	
	float earlierPushPower;
	float highestPushPower;
	public bool pushPowerRising = true;
	public bool thrown;
	public float pushRise;
	public float pushFall;
	bool passedThreshold;
	public float averageFrames;
	public float frameTime;
	float frameTimeCD;
	float frameCounter;
	float pushSum;
	public bool stoppedMoving;

	public Color pinBlinkColor;
	
	public bool finalScoreBoard;
	
	public int winner;
	
	public MouseLook mouseLook;
	public MoelkkyMovement moelkky;
	public PlayerMovement player;
	public CameraZoom zoom;
	public GUIScript ui;
	
	public GameObject[] pinObjects;
	public Component[] pins;
	/// <summary>
	/// Empty means nothing is parked. Any other value means an overlay step is showing the parked
	/// step.
	/// </summary>
	public string storeStep = "";
	
	void Start()
	{
		
		//findind objects
		GameObject obj;
		obj = GameObject.Find("Moelkky");
		moelkky=(MoelkkyMovement)obj.GetComponent("MoelkkyMovement");
		obj = GameObject.Find("Player");
		player=(PlayerMovement)obj.GetComponent("PlayerMovement");
		obj = GameObject.Find("Main Camera");
		zoom=(CameraZoom)obj.GetComponent("CameraZoom");
		pinObjects=GameObject.FindGameObjectsWithTag("pin");
		obj = GameObject.Find("Pins");
		pins=obj.GetComponentsInChildren(typeof(PinMovement));
		
		foreach(PinMovement p in pins)
			p.blinkColor=pinBlinkColor;
			
		step="ChoosePlayers";
		
		mouseLook.enabled=false;
		player.enabled=false;
		
		activePlayer=1;
	}
	
	void Update () {
		
		UpdateCurrentStep();
	}
	void UpdateCurrentStep()
	{
		// Holding Tab shows the scoreboard; releasing it returns to whatever step was active. Like
		// Escape below, it leaves a step already parked in storeStep alone.
		if(Input.GetKeyDown(KeyCode.Tab) && storeStep=="")
		{
			Screen.lockCursor = true;
			storeStep=step;
			step="Results";
			
		}
		if(Input.GetKeyUp(KeyCode.Tab) && step!="Escape")
			BackToStoreStep();
			
		if(Input.GetKey(KeyCode.Escape) && step != "ChoosePlayers" && storeStep=="")
		{
			storeStep=step;
			step="Escape";
			Screen.lockCursor = false;
			mouseLook.enabled=false;
		}
		
		// "Escape" and "Winner" have no case, so nothing runs in them. Tab release is blocked
		// during Escape, so in this class only BackToStoreStep leaves Escape.
		switch(step)
		{
		case "ChoosePlayers":
			UpdateChoosePlayers();
			break;
		case "Walking":
			UpdateWalking();
			break;
		case "Throwing":
			UpdateThrowing();
			break;
		case "Watching":
			UpdateWatching();
			break;
		case "Results":
			UpdateResults();
			break;
		}
	}
	
	/// <summary>
	/// Only in-play steps lock the cursor again. Only Walking re-enables mouse look, because
	/// Throwing and Watching keep it off.
	/// </summary>
	public void BackToStoreStep()
	{
		if(storeStep != "")
		{
			step=storeStep;
			Screen.lockCursor = false;
			if(storeStep=="Walking" || storeStep=="Watching" || storeStep=="Throwing")
				Screen.lockCursor = true;
			if(storeStep=="Walking")
				mouseLook.enabled=true;
			storeStep="";
		}
	}
	
	void UpdateChoosePlayers()
	{
		if(Input.GetKeyDown(KeyCode.D)||Input.GetKeyDown(KeyCode.W)||Input.GetKeyDown(KeyCode.UpArrow)||Input.GetKeyDown(KeyCode.RightArrow))
			playerAmountTemp++;
		else if(Input.GetKeyDown(KeyCode.A)||Input.GetKeyDown(KeyCode.S)||Input.GetKeyDown(KeyCode.DownArrow)||Input.GetKeyDown(KeyCode.LeftArrow))
			playerAmountTemp--;
		
		// For example, with maxPlayers 4, pressing up at 4 stays at 4 and pressing down at 1 stays
		// at 1.
		playerAmountTemp = Mathf.Clamp(playerAmountTemp,1,maxPlayers);
		
		// When choosePlayerAmount is false, the game starts on the first frame with the current
		// playerAmountTemp.
		if(Input.GetKeyDown(KeyCode.Return) || !choosePlayerAmount)
			StartGame();
	}
	
	public void StartGame()
	{
		playerAmount = playerAmountTemp;
		playerName = new string[playerAmount];
		playerActive = new bool[playerAmount];
		
		for(int i=0;i<playerAmount;i++){
			
			// ui.names needs at least playerAmount entries.
			playerName[i]=ui.names[i];
			playerActive[i]=true;
		}
		
		// For example, 4 columns and 2 players give columns 0 to 2 filled with 0 and column 3
		// filled with -1.
		playerScore = new int[scoreBoardCols,playerAmount];
		
		//setting scoreboard to start state
		for(int i=0;i<scoreBoardCols;i++){
			
			for(int j=0;j<playerAmount;j++){
				
				playerScore[i,j]=0;
				
				if(i==scoreBoardCols-1)
					playerScore[i,j]=-1;
				
			}
		}
		
		step="Walking";
		mouseLook.enabled=true;
		player.enabled=true;
		Screen.lockCursor = true;
		activePlayer=1;
		
		if(test)
			step="Throwing";
		
		zoom.offset=zoom.startZ;
		zoom.realOffset=zoom.startZ;
		
		winner=-1;
		roundCount=1;
		
		SetStartPins();
		
		thrown=false;
		passedThreshold=false;
		finalScoreBoard=false;
		score=0;
	}
	
	void UpdateWalking()
	{
		CheckFallenPins();
		
		// Entering a throw clears the power tracking so values from the last attempt do not carry
		// over.
		if(Input.GetMouseButton(0) && Input.GetMouseButton(1))
		{
			step="Throwing";
			mouseLook.enabled=false;
			player.enabled=false;
			passedThreshold=false;
			highestPushPower=0f;
			frameCounter=0f;
			frameTimeCD=0f;
			pushSum=0f;
			
			zoom.Deactivate();
		}
	}
	
	void UpdateThrowing()
	{
		// Releasing both buttons before the power has passed pushPowerTrigger cancels the throw
		// and returns to Walking.
		if(!thrown && !passedThreshold && !Input.GetMouseButton(0) && !Input.GetMouseButton(1)){
			step="Walking";
			mouseLook.enabled=true;
			player.enabled=true;
			zoom.Activate();
		}
		
		//velocity
		pushPower += Input.GetAxis("Mouse Y") * Time.deltaTime * pushRise;
		// For example, with Mouse Y 0.5, deltaTime 0.02 and pushRise 100 the power gains 1, and
		// with pushFall 10 it loses 0.2 in the same frame.
		pushPower -= Time.deltaTime * pushFall;
		pushPower = Mathf.Clamp(pushPower,0,pushPowerMax);
		
		//threshold
		if(pushPower>pushPowerTrigger)
			passedThreshold=true;
		
		//throwing
		if(passedThreshold && !Input.GetMouseButton(0) && !Input.GetMouseButton(1) && !thrown)
		{
			// Fires on the first frame after the threshold has been passed with both buttons
			// released. thrown stops a second throw.
			ThrowMoelkky();
			thrown=true;
		}
		
		//recording the highest power
		if( pushPower > highestPushPower ) highestPushPower = pushPower;
		
		//whether rising or falling
		if( earlierPushPower <= pushPower )
			pushPowerRising=true;
		else
			pushPowerRising=false;
		
		earlierPushPower=pushPower;
	}
	
	void ThrowMoelkky()
	{
		mouseLook.enabled=false;
		// The force is linear in the power; for example, power 10, throwFactor 200 and throwAddend
		// 1000 give 3000.
		moelkky.Throw(pushPower*throwFactor+throwAddend);
		StartCoroutine( StartWatchingIn(1.0f) );
		stoppedMoving=false;
		pushPower=0f;
	}
	
	void UpdateWatching()
	{
		if(stoppedMoving)
			foreach(PinMovement p in pins)
				p.BlinkIfFallen();
		
		bool allStopped = NoPinsMoving();
		
		// The exact-zero velocity test together with the stoppedMoving flag makes scoring run once
		// per throw.
		if(moelkky.rigidbody.velocity.magnitude == 0f && allStopped && !stoppedMoving)
		{
			stoppedMoving=true;
			score=CountScore();
			AddScore(score);
			StartCoroutine( StartResultsIn(1.5f) );
		}
	}
	
	void UpdateResults()
	{
		// While Tab shows this step over another one, the pins are left as they lie, so a throw
		// still being watched keeps its fallen pins.
		if(storeStep=="")
			CheckFallenPins();
		if(Input.GetKey(KeyCode.Return) && storeStep=="")
			EndResults();
	}
	
	public void EndResults()
	{
		
		if(!finalScoreBoard)
			GoBackToWalking();
		else
			step="ChoosePlayers";
	}
	
	void GoBackToWalking()
	{
		
		step="Walking";
		thrown=false;
		mouseLook.enabled=true;
		player.enabled=true;
		zoom.offset=zoom.startZ;
		zoom.realOffset=zoom.startZ;
		Screen.lockCursor = true;
		
		score=0;
	}
	
	/// <summary>
	/// The parameter hides the field. A hit is added to the previous total, a miss stays 0, and a
	/// total over 50 drops to 25. For example, 45 plus 8 gives 53, which becomes 25.
	/// </summary>
	void AddScore(int score)
	{
		
		if(score>0)
			score += ActivePlayerScore();
		
		if(score > 50)
			score = 25;
		
		playerScore[scoreBoardCols-1,activePlayer-1] = score;
	}
	
	/// <summary>
	/// Walks left from the second-to-last column past zero cells to the latest nonzero total,
	/// stopping at column 0. For example, [12, 20, 0, 0, -1] returns 20.
	/// </summary>
	public int ActivePlayerScore()
	{
	
		int emptyCols=2;
		
		for(; playerScore[scoreBoardCols-emptyCols,activePlayer-1] == 0 && emptyCols<scoreBoardCols; emptyCols++);
			//if you missed three in a row before, continue counting
			
		return playerScore[scoreBoardCols-emptyCols,activePlayer-1];
		
	}
	/// <summary>
	/// Zeros in the last three columns, including the current one, count as misses. The cap on
	/// roundCount stops the initial zeros from counting early. In round 1 a miss gives a raw count
	/// of 3, which is capped to 1.
	/// </summary>
	public int ActivePlayerMisses()
	{
		
		int missesInARow=0;
		int cell;
		
		for(int i=1; i<=3; i++)
		{
			cell = playerScore[scoreBoardCols-i,activePlayer-1];
			if(cell == 0) missesInARow++;
		}
		if(missesInARow>roundCount)
			missesInARow=roundCount;
		
		return missesInARow;
	}
	
	int CountScore()
	{
		
		int score = CountFallenPins();
		
		// With several fallen pins the score is their count; for example, 3 fallen pins give 3.
		if(score==1) // then the score is the number of the fallen pin
		foreach(PinMovement p in pins){
			if(p.Fallen())
				score = p.score;
		}
		
		return score;
	}
	
	void NextPlayer()
	{
		
		// Three misses in a row take the player out. A lone player ends on the final scoreboard.
		if(ActivePlayerMisses() == 3)
		{
			playerActive[activePlayer-1] = false;
			Debug.Log("Deactivating " + activePlayer.ToString() );
			if(playerAmount==1){
				step="Results";
				finalScoreBoard=true;
			}
		}
		
		// Wrapping past the last player starts a new round.
		activePlayer++;
		if(activePlayer>playerAmount)
		{
			activePlayer=1;
			NextRound();
		}
		
	}
	
	void NextRound()
	{
		roundCount++;
		ShiftScoreBoard();
	}
	
	int CountActivePlayers()
	{
		int activePlayers = 0;
		for(int i=0; i<playerAmount; i++)
			if(playerActive[i]) activePlayers++;
		
		return activePlayers;
	}
	
	bool NoPinsMoving()
	{
		bool allStopped = true;
		
		foreach(PinMovement p in pins){
			if(p.speed > 0f) allStopped=false;
		}
			
		return allStopped;
	}
	
	int CountFallenPins()
	{
	
		int fallen = 0;
		
		foreach(PinMovement p in pins){
			if(p.Fallen()) fallen++;
		}
			
		return fallen;
	}
	
	int CountStandingPins()
	{
		
		int standing = 0;
		
		foreach(PinMovement p in pins){
			if(p.Standing()) standing++;
		}
			
		return standing;
	}
	
	void SetUpPins()
	{
		foreach(PinMovement p in pins){
			p.StandUp();
		}
	}
	
	void SetStartPins()
	{
		foreach(PinMovement p in pins)
			p.GoStartPos();
	}
	
	/// <summary>
	/// Every checkFallenInterval seconds, if fewer than 12 pins report Standing, all pins are stood
	/// up.
	/// </summary>
	void CheckFallenPins()
	{
		
		checkCD -= Time.deltaTime;
		
		if(checkCD < 0f){
			checkCD = checkFallenInterval;
			
			if( CountStandingPins()<12 )
				SetUpPins();
		}
	}
	
	/// <summary>
	/// Drops column 0, moves every column one place left and empties the last one; for example, [0,
	/// 12, 20] becomes [12, 20, -1].
	/// </summary>
	void ShiftScoreBoard()
	{
		for(int i=0;i<scoreBoardCols;i++){
			
			for(int j=0;j<playerAmount;j++){
				
				if(i<scoreBoardCols-1)
					playerScore[i,j]=playerScore[i+1,j];
				else
					playerScore[i,j]=-1;
				
			}
		}
	}
	
	void LookAtMoelkky()
	{
		Vector3 midpoint = Vector3.zero;
		foreach(GameObject obj in pinObjects)
			midpoint += obj.transform.position;
		
		// Turns this object toward the sum of the pin positions divided by 12, then zooms to 80%
		// of maxZoom.
		midpoint /= 12;
		
		transform.LookAt(midpoint);
		zoom.offset = zoom.maxZoom*0.8f;
	}
	
	IEnumerator StartWatchingIn(float delay){
		
		yield return new WaitForSeconds(delay);
		// Waits while Tab or Escape has a step parked, so releasing them cannot restore it over this one.
		while(storeStep!="") yield return null;
		
		step="Watching";
		
		zoom.Activate();
		LookAtMoelkky();
	}
	
	/// <summary>
	/// Returns the piece to the player, checks for an exact 50, and passes the turn on while
	/// skipping players who are out.
	/// </summary>
	IEnumerator StartResultsIn(float delay){
		
		yield return new WaitForSeconds(delay);
		while(storeStep!="") yield return null;
		
		mouseLook.enabled=false;
		player.enabled=false;
		Screen.lockCursor = false;
		moelkky.GoToPlayer();
		step="Results";
		
		// ActivePlayerScore reads the total before this throw, so adding the throw's score gives the new one.
		if(ActivePlayerScore()+score==50){
			winner=activePlayer;
			step="Winner";
			StartCoroutine( StartFinalResultsIn(4.0f) );
		}
		
		NextPlayer();
		
		// The count guard keeps the loop from running forever when no player is active.
		if(CountActivePlayers() > 0)
		while( !playerActive[activePlayer-1] ){
			NextPlayer();
		}
		
		// In a game with more than one player, the last player still active wins.
		if(playerAmount > 1 && CountActivePlayers()==1)
		{
			winner=activePlayer;
			step="Winner";
			StartCoroutine( StartFinalResultsIn(4.0f) );
		}
		
		SetUpPins();
	}
	
	IEnumerator StartFinalResultsIn(float delay){
		
		yield return new WaitForSeconds(delay);
		while(storeStep!="") yield return null;
		
		// This makes EndResults return to ChoosePlayers instead of Walking.
		finalScoreBoard=true;
		
		step="Results";
	}
}
