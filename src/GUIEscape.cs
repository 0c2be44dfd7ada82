/*
 * Shows a quit-confirmation dialog over the game while main.step is "Escape": a background texture
 * plus yes and no buttons whose textures swap on hover. Clicking yes reloads scene 0 and clicking
 * no hands control back to main through BackToStoreStep. Screen size is read once in Start, so all
 * placement uses the resolution at startup.
 */
using UnityEngine;

public class GUIEscape : MonoBehaviour {

    public Texture2D bg;
    public Texture2D yesNormal;
    public Texture2D yesHover;
    public Texture2D noNormal;
    public Texture2D noHover;
    private Texture2D yes;
    private Texture2D no;
    public float y;
    public float buttonY;
    public float buttonX;
    private Rect rectYes;
    private Rect rectNo;
    public float scaleButtonX;
    public float scaleButtonY;
    public float buttonOffsetX;
	public Main main;

    private float width;
    private float height;

	// Use this for initialization
	void Start () {
        width=Screen.width;
        height=Screen.height;
	}
	
	// Update is called once per frame
	void Update () {
	}

    void OnGUI() {
        Vector2 mousePos = CalcMousePos(Input.mousePosition);

        // Clicks count only while the dialog is open, and are checked against the rects from the
        // previous OnGUI pass, which are only built while the step is "Escape".
        if(Input.GetMouseButtonDown(0) && main.step == "Escape") {
            if(rectYes.Contains(mousePos))
                Application.LoadLevel(0);
            if(rectNo.Contains(mousePos))
                main.BackToStoreStep();
        }

        // Hover textures are chosen from the rects built on the previous pass, before this pass
        // rebuilds them.
        yes=yesNormal;
        if(rectYes.Contains(mousePos))
            yes=yesHover;
        
        no=noNormal;
        if(rectNo.Contains(mousePos))
            no=noHover;
		if (main.step == "Escape") {
				Rect r = new Rect (width / 2 - bg.width / 2, height * y - bg.height, bg.width, bg.height);
				GUI.DrawTexture (r, bg);


				// The yes button is right-aligned against a gap left of center and no starts the
				// same gap right of it; with width 1000, buttonX 0.05 and no offset, yes ends at x
				// 450 and no starts at 550.
				rectYes = new Rect (
						width / 2 - width * buttonX - yes.width * scaleButtonX + width * buttonOffsetX, 
						height * buttonY, 
						yes.width * scaleButtonX,
						yes.height * scaleButtonY);
				rectNo = new Rect (
						width / 2 + width * buttonX + width * buttonOffsetX, 
						height * buttonY, 
						no.width * scaleButtonX,
						no.height * scaleButtonY);	

				GUI.DrawTexture (rectYes, yes);
				GUI.DrawTexture (rectNo, no);
		}
    }

    /// <summary>
    /// Input.mousePosition counts y up from the bottom while GUI rects count down from the top, so
    /// y is flipped against the cached height.
    /// </summary>
    private Vector2 CalcMousePos(Vector3 v) {
        Vector2 v2;
        v2.x=v.x;
        v2.y=height-v.y;

        return v2;
    }
}
