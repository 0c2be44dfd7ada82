using UnityEngine;

public class GUIMenu : MonoBehaviour {
	
	float width;
	float height;
	float buttonWidthAbs;
	float buttonHeightAbs;
	
	public float buttonWidth;
	public float buttonHeight;
	public float y1;
	public float y2;
	public float y3;
	
	public float hideY;
	public float hideX;
	public float hideWidth;
	public float hideHeight;
	
	public Texture2D menuBG;
	
	Rect menuRect;
	
	public Rect rect1;
	public Rect rect2;
	public Rect rect3;
	public Rect rect4;
	
	Texture2D tex1;
	Texture2D tex2;
	Texture2D tex3;
	
	public Texture2D tex1Hover;
	public Texture2D tex2Hover;
	public Texture2D tex3Hover;
	public Texture2D tex1Normal;
	public Texture2D tex2Normal;
	public Texture2D tex3Normal;

	/// <summary>
	/// Screen size is read once here; a later resize changes width and height only if Start runs
	/// again.
	/// </summary>
	void Start () {
	
		//get the width and height of the screen/canvas
		width = Screen.width;
		height = Screen.height;
		
		//create the background texture rectangle
		menuRect = new Rect(0,0,Screen.width,Screen.height);
	}
	
	
	void OnGUI () {
		//drawing the objects in order from back to front
		
		//menu background
		GUI.DrawTexture(menuRect,menuBG);
		
		//buttons
		GUI.DrawTexture(rect1,tex1);
		GUI.DrawTexture(rect2,tex2);
		GUI.DrawTexture(rect3,tex3);
		
	}
	
	void Update () {
		
		if(Input.GetKey(KeyCode.Escape))
		{
			Application.Quit();
		}
		
		//update the sizes of different buttons
		//(done in realtime to make the screen resizable)
		UpdateButtonSizes();
		
		//calculate the new x and y values in Unity3D GUI space
		Vector2 mousePos = CalcMousePos(Input.mousePosition);
		
		// Swaps each button to its hover texture while the cursor is over it.
		if(rect1.Contains(mousePos))
			tex1=tex1Hover;
		else
			tex1=tex1Normal;
		if(rect2.Contains(mousePos))
			tex2=tex2Hover;
		else
			tex2=tex2Normal;
		if(rect3.Contains(mousePos))
			tex3=tex3Hover;
		else
			tex3=tex3Normal;
		
		//detecting a hit on a button
		if(Input.GetMouseButtonDown(0))
		{
			if(rect1.Contains(mousePos))
				Application.LoadLevel(1);
			if(rect2.Contains(mousePos))
				Application.LoadLevel(2);
			if(rect3.Contains(mousePos))
				Application.Quit();
			// rect4 is never drawn, so it acts as an invisible hotspot loading level 3.
			if(rect4.Contains(mousePos))
				Application.LoadLevel(3);
		}
	}

	/// <summary>
	/// Input.mousePosition has its origin bottom-left while GUI rects use top-left, so y is
	/// flipped.
	/// </summary>
	Vector2 CalcMousePos( Vector3 v )
	{
		Vector2 oldPos = v;
		Vector2 newPos;
		
		//new y is height minus old y
		newPos.x=oldPos.x;
		newPos.y=height-oldPos.y;
		
		return newPos;
	}

	void UpdateButtonSizes()
	{
		//calculating button width and height when the screen changes
		buttonWidthAbs = width*buttonWidth;
		buttonHeightAbs = height*buttonHeight;
		
		//assigning the new values
		rect1.width = buttonWidthAbs;
		rect1.height = buttonHeightAbs;
		rect2.width = buttonWidthAbs;
		rect2.height = buttonHeightAbs;
		rect3.width = buttonWidthAbs;
		rect3.height = buttonHeightAbs;
		
		//new button heights
		rect1.y=y1*height;
		rect2.y=y2*height;
		rect3.y=y3*height;
		
		//hiding button
		rect4.width = width*hideWidth;
		rect4.height = height*hideHeight;
		rect4.x = width*hideX;
		rect4.y = height*hideY;
	}
}
