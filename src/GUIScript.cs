/*
 * Draws the game's screen-space interface, choosing what to show from the string in main.step.
 * During "ChoosePlayers" Update rebuilds the button and name rects, picks hover textures and
 * handles clicks, and OnGUI then draws those same rects with a player count and editable name
 * fields. The play steps show a frame with the active player's running score, plus a crosshair or
 * push-power bar and the points message after a throw. "Results" shows a scoreboard with a
 * continue button and "Winner" a full-screen winner card. Layout values are fractions of the
 * screen size cached in Start.
 */
using UnityEngine;

public class GUIScript : MonoBehaviour {

    public Main main;
    public CameraZoom zoom;
    public GUIStyle myStyle;
    public Texture2D pushBar;
    public Texture2D pushBarFrame;
    public float pushOffsetX;
    public float pushOffsetY;
    public float pbHeight;
    public float scoreMsgOffset;

    private float pushWidth;
    private float pushHeight;
    private float width;
    private float height;

    public int sizeSmall;
    public int sizeBig;

    public Texture2D texStartNormal;
    public Texture2D texStartHover;
    public Texture2D texBackNormal;
    public Texture2D texBackHover;
    private Texture2D texStart;
    private Texture2D texBack;
    private Rect rectStart;
    private Rect rectBack;
    public float startHeight;
    public float startWidth;
    public float backHeight;
    public float backWidth;
    public float startY;
    public float backY;

    public Texture2D texUpNormal;
    public Texture2D texUpHover;
    public Texture2D texDownNormal;
    public Texture2D texDownHover;
    private Texture2D texUp;
    private Texture2D texDown;
    private Rect rectUp;
    private Rect rectDown;
    public float upDownHeight;
    public float upDownWidth;
    public float upY;
    public float downY;
    public float upX;
    public float downX;
    public float numX;
    public float numY;

    public string[] names;
    private Rect[] boxRects;
    private Rect[] nameRects;
    public float namesX;
    public float namesY;
    public float namesDist;
    public float namesWidth;
    public float namesHeight;
    public int maxNameLength;
    public float textY;
    private Texture2D texName;
    public Texture2D texBG;
    public Texture2D texNameNormal;
    public Texture2D texNameHover;
    private Rect bgRect;

    private Vector2 mousePos;

    public Color red;
    public Color lightBrown;
    public Color outColor;
    public Color white;
    public Color green;

    public Texture2D crosshair;
    public bool drawCrossHair;

    public Texture2D iconClick;
    public Texture2D iconPush;
    public bool displayIcons;

    public float scoreDistX;
    public float scoreDistY;
    public float scoreOffsetX;
    public float scoreOffsetY;
    public Texture2D scoreBG;

    public Texture2D goNormal;
    public Texture2D goHover;
    private Texture2D go;
    public float goY;
    public float goScaleX;
    public float goScaleY;

    public Texture2D frame;
    public float smallScoreX;
    public float smallScoreY;

    public Texture2D msgBG;
    public float msgWidth;
    public float msgHeight;
    public float msgY;

    public Texture2D winScreen;
    public float winY1;
    public float winY2;
    public float winFontScale;

    private float fontFactor;

	// Use this for initialization
	void Start () {
        height=Screen.height;
        width=Screen.width;
        pushWidth=pushBarFrame.width;
        pushHeight=pushBarFrame.height;
        bgRect=new Rect(0,0,Screen.width,Screen.height);

        // Every name slot up to maxPlayers gets a default, so boxes revealed later by raising the
        // count already hold a name.
        names=new string[main.maxPlayers];
        boxRects=new Rect[main.maxPlayers];
        nameRects=new Rect[main.maxPlayers];

        for(int i=0;i<main.maxPlayers;i++) {
            names[i]="Player"+(i+1).ToString();
        }

        // Font sizes are scaled from a 768-pixel-tall reference; at 1080 pixels a sizeSmall of 20
        // becomes (int)28.125 = 28.
        fontFactor=height/768f;
        sizeSmall=(int)(sizeSmall*fontFactor);
        sizeBig=(int)(sizeBig*fontFactor);
	}
	
	// Update is called once per frame
	void Update () {
        // Rects, hovers and clicks are only refreshed in this step, so the ChoosePlayers drawing
        // in OnGUI relies on this having run first.
        if(main.step=="ChoosePlayers") {
            mousePos=CalcMousePos(Input.mousePosition);
            CalcRects();
            UpdateHovers();
            CheckClicks();
        }
	}

    void CheckClicks() {

        // The checks are independent, so a click lands on every rect that contains it, and the
        // count is clamped afterwards to stay within 1 to maxPlayers whatever was clicked.
        if(Input.GetMouseButtonDown(0)) {
            if(rectStart.Contains(mousePos))
                main.StartGame();
            if(rectBack.Contains(mousePos))
                Application.LoadLevel(0);
            if(rectUp.Contains(mousePos))
                main.playerAmountTemp++;
            if(rectDown.Contains(mousePos))
                main.playerAmountTemp--;

            main.playerAmountTemp=Mathf.Clamp(main.playerAmountTemp,1,main.maxPlayers);
        }
    }

    void CalcRects() {
        //start, back
        rectStart.width=startWidth*width;
        rectStart.height=startHeight*height;
        // Start and back are right-aligned: their x is the screen width minus their own width.
        rectStart.x=width-rectStart.width;
        rectStart.y=height*startY;

        rectBack.width=backWidth*width;
        rectBack.height=backHeight*height;
        rectBack.x=width-rectBack.width;
        rectBack.y=height*backY;

        rectUp.width=upDownWidth*width;
        rectUp.height=upDownHeight*height;
        rectDown.width=upDownWidth*width;
        rectDown.height=upDownHeight*height;

        rectUp.x=width*upX;
        rectDown.x=width*downX;

        rectUp.y = height*upY;
        rectDown.y = height*downY;

        //playernames
        for(int i=0;i<main.maxPlayers; i++) {
            // Name boxes are stacked vertically, namesDist of the screen height apart; at height
            // 768 with namesY 0.2 and namesDist 0.1, box 2 starts at 153.6 + 153.6 = 307.2.
            boxRects[i]=new Rect(
                width*namesX,
                height*namesY+height*namesDist*i,
                namesWidth*width,
                namesHeight*height);

            // The text field uses the box rect shifted down by textY so the text sits inside the
            // drawn box.
            nameRects[i]=boxRects[i];
            nameRects[i].y+=height*textY;
        }
    }

    void UpdateHovers() {
        if(rectStart.Contains(mousePos))
            texStart=texStartHover;
        else
            texStart=texStartNormal;


        if(rectBack.Contains(mousePos))
            texBack=texBackHover;
        else
            texBack=texBackNormal;

        if(rectUp.Contains(mousePos))
            texUp=texUpHover;
        else
            texUp=texUpNormal;

        if(rectDown.Contains(mousePos))
            texDown=texDownHover;
        else
            texDown=texDownNormal;
    }

    void DrawNameBoxes(){
        
        // Return moves keyboard focus to the zero-size "Nothing" button named in OnGUI, which
        // takes focus off whichever name field was being edited.
        if(Event.current.Equals(Event.KeyboardEvent("return")))
            GUI.FocusControl("Nothing");

        myStyle.fontSize=sizeSmall;
        myStyle.normal.textColor=red;
        // Only the first playerAmountTemp boxes are drawn; names in hidden slots keep their text.
        for(int i=0;i<main.playerAmountTemp;i++) {
                
            
            if(boxRects[i].Contains(mousePos))
                texName=texNameHover;
            else
                texName=texNameNormal;

            GUI.DrawTexture(boxRects[i], texName);
            names[i]=GUI.TextField(nameRects[i], names[i],maxNameLength, myStyle);
        }
    }

    void DisplayScoreBoard() {
        GUI.DrawTexture(new Rect(0,0,width,height), scoreBG);

        myStyle.fontSize=sizeSmall;

        for(int i=0;i<main.playerAmount;i++) {
            // Colours override in order, so winner green beats out-of-game colour, which beats
            // active red; activePlayer and winner are 1-based, hence the -1.
            myStyle.normal.textColor=white;
            if(i==main.activePlayer-1) {
                myStyle.normal.textColor=red;
            }

            if(!main.playerActive[i]) {
                myStyle.normal.textColor=outColor;
            }

            if(i==main.winner-1) {
                myStyle.normal.textColor=green;
            }

            // Column -1 is the name column; the score columns follow, each scoreDistX of the width
            // apart.
            for(int j=-1;j<main.scoreBoardCols;j++) {
                Rect r=new Rect(j*scoreDistX*width+scoreOffsetX*width,i*scoreDistY*height+scoreOffsetY*height,0,0);
                if(j!=-1) {
                    // Scores are indexed by column first, then player; -1 shows as blank and 0 as
                    // an X.
                    string cellText=main.playerScore[j,i].ToString();
                    if(cellText=="-1")
                        cellText=string.Empty;
                    if(cellText=="0")
                        cellText="X";
                    if(cellText==null) {
                        Debug.Log(j);
                        Debug.Log(i);
                    }
                    // Only the last roundCount columns show text; with 10 columns and roundCount
                    // 3, columns 7 to 9 are filled and 0 to 6 stay blank.
                    if(j<main.scoreBoardCols-main.roundCount) {
                        cellText=string.Empty;
                    }
                    GUI.Label(r,cellText,myStyle);
                }
                else {
                    // Names are nudged 30 pixels left of their column position.
                    r.x-=30;
                    GUI.Label(r,main.playerName[i],myStyle);
                } 
            }
        }
    }

    void DisplayWinner() {
        GUI.DrawTexture(new Rect(0,0,width,height), winScreen);

        myStyle.normal.textColor=red;
        myStyle.fontSize=(int)(sizeBig*winFontScale);
        // Both labels use zero-size rects anchored at the horizontal center, with font sizes
        // scaled by winFontScale.
        GUI.Label(new Rect(width/2,height*winY1,0,0), main.playerName[main.winner-1], myStyle);

        myStyle.normal.textColor=white;
        myStyle.fontSize=(int)(sizeSmall*winFontScale);
        GUI.Label(new Rect(width/2,height*winY2,0,0), "You are the winner!", myStyle);
    }

    void OnGUI() {
        mousePos=CalcMousePos(Input.mousePosition);

        if(main.step=="Winner") {
            DisplayWinner();
        }

        // The three play steps share the frame and the score line, which shows the active player's
        // stored score plus main.score.
        if(main.step=="Walking" || main.step=="Throwing" || main.step == "Watching") {
            GUI.DrawTexture(new Rect(0,0,width,height), frame);
            float w=width*smallScoreX;
            float h=height*smallScoreY;
            Rect r=new Rect(width-w,0,w,h);
            
            myStyle.fontSize=(int)(sizeSmall*0.7f);

            myStyle.normal.textColor=red;
            string s=main.playerName[main.activePlayer-1]+"               "+(main.ActivePlayerScore()+main.score);

            r.y+=0.025f*height;
            GUI.Label(r,s,myStyle);
        }

        if(main.step=="ChoosePlayers") {
            GUI.DrawTexture(bgRect, texBG);

            myStyle.fontSize=sizeBig;
            myStyle.normal.textColor=red;
            GUI.Label(new Rect(width*numX, height/2+height*numY,0,0), main.playerAmountTemp.ToString(), myStyle);

            GUI.DrawTexture(rectStart, texStart);
            GUI.DrawTexture(rectBack, texBack);
            GUI.DrawTexture(rectUp,texUp);
            GUI.DrawTexture(rectDown,texDown);

            // This zero-size, empty button exists only as the named focus target used by
            // DrawNameBoxes.
            GUI.SetNextControlName("Nothing");
            GUI.Button(new Rect(0,0,0,0), string.Empty);

            DrawNameBoxes();
        }

        if(main.step=="Walking") {
            // The crosshair is only drawn once the zoom's realOffset is above 0.01.
            if(zoom.realOffset>0.01f && drawCrossHair)
                GUI.DrawTexture(new Rect(width/2-crosshair.width/2,height/2-crosshair.height/2,crosshair.width,crosshair.height),crosshair);
            if(displayIcons)
                GUI.DrawTexture(new Rect(0,height-iconClick.height,iconClick.width,iconClick.height),iconClick);
        }

        if(main.step=="Throwing") {
            pbHeight=pushBarHeight();
            // The bar group shares the frame's bottom edge but is only pbHeight tall, clipping the
            // bar so it fills upward; with a 200-pixel frame at half power the group top sits 100
            // above that edge and it is 90 pixels tall.
            GUI.Label(new Rect(width*pushOffsetX-pushWidth,height*pushOffsetY-pushHeight,pushWidth,pushHeight),pushBarFrame);
            GUI.BeginGroup(new Rect(width*pushOffsetX-pushWidth,height*pushOffsetY-pbHeight,pushWidth,pbHeight-10));
            GUI.DrawTexture(new Rect(0,0,pushWidth,pushHeight),pushBar);
            GUI.EndGroup();
            if(displayIcons)
                GUI.DrawTexture(new Rect(0,height-iconPush.height,iconPush.width,iconPush.height),iconPush);
        }

        if(main.step=="Watching" && main.stoppedMoving) {
            myStyle.fontSize=sizeSmall;
            myStyle.normal.textColor=red;
            string sMSG=string.Empty;
            int sc=main.score;

            // Exactly 1 gets the singular text, above 1 the plural, and 0 reads as a miss that
            // adds an out notice at exactly three misses.
            if(sc==1)
                sMSG=sc+" point!";
            if(sc>1)
                sMSG=sc+" points!";
            if(sc==0) {
                sMSG="Miss!";
                int misses=main.ActivePlayerMisses();
                if(misses==3)
                    sMSG+=" You're out.";
            }
            // The message background is centered horizontally by shifting left half its width.
            float offsetbg=width*msgWidth/2;
            Rect rMSG=new Rect(width/2-offsetbg,height*msgY, width*msgWidth, height*msgHeight);
            GUI.DrawTexture(rMSG,msgBG);
            rMSG.y+=height*0.03f;
            GUI.Label(rMSG,sMSG,myStyle);
        }

        if(main.step=="Results") {
            DisplayScoreBoard();

            // The continue button only appears while storeStep is empty, and EndResults runs while
            // the left button is held over it.
            if(main.storeStep==string.Empty) {
                Rect r=new Rect(width-goNormal.width*goScaleX,height*goY,goNormal.width*goScaleX,goNormal.height*goScaleY);
                go=goNormal;
                if(r.Contains(mousePos)) {
                    go=goHover;
                    if(Input.GetMouseButton(0))
                        main.EndResults();
                }

                GUI.DrawTexture(r, go);

            }
        }
    }

    float pushBarHeight() {
        // Power is taken as a fraction of pushPowerMax and clamped to 0..1, logging when it falls
        // outside; 30 of 60 gives half the frame height.
        float p=main.pushPower/main.pushPowerMax;
        if(p<0) {
            p=0;
            Debug.Log("Power low of range");
        }
        if(p>1) {
            p=1;
            Debug.Log("Power high of range");
        }
        return pushHeight*p;
    }

    private Vector2 CalcMousePos(Vector3 v) {
        Vector2 v2;
        v2.x=v.x;
        v2.y=height-v.y;

        return v2;
    }
}
