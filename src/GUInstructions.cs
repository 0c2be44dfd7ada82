using UnityEngine;

public class GUInstructions : MonoBehaviour {
	
	public Texture2D buttonNormal;
	public Texture2D buttonHover;
	public Texture2D BG;
	Texture2D button;
	
	public float buttonY;
	public float buttonWidth;
	public float buttonHeight;
	
	float width;
	float height;
	
	Vector2 mousePos;
	
	void Start () {
		
		//get the width and height of the screen/canvas
		width = Screen.width;
		height = Screen.height;
	}
	
	void Update () {
		
		//calculate the new x and y values in Unity3D GUI space
		mousePos = CalcMousePos(Input.mousePosition);
		
		// Escape returns to the menu scene at index 0.
		if(Input.GetKey(KeyCode.Escape))
		{
			Application.LoadLevel(0);
		}
	}
	
	void OnGUI () {
		//drawing the objects in order from back to front
		
		//BG
		GUI.DrawTexture(new Rect(0,0,width,height),BG);
		
		//calc the place of the button
		Rect buttonRect = new Rect(width-width*buttonWidth,height*buttonY-height*buttonHeight/2,width*buttonWidth,height*buttonHeight);
		
		//detect if hovering over the button
		button=buttonNormal;
		if(buttonRect.Contains(mousePos))
		{
			button=buttonHover;
			// The click is handled in OnGUI, which can run several times per frame.
			if(Input.GetMouseButtonDown(0))
				Application.LoadLevel(0);
		}
		
		//visualising the button
		GUI.DrawTexture(buttonRect,button);
		
	}
	
	Vector2 CalcMousePos( Vector3 v )
	{
		Vector2 oldPos = v;
		Vector2 newPos;
		
		//new y is height minus old y
		newPos.x=oldPos.x;
		newPos.y=height-oldPos.y;
		
		return newPos;
	}
	
}
