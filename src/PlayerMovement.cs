/*
 * Moves the player by fixed local steps each frame with WASD. The height is then held at its
 * starting y and, when restrictToPlayerArea is set, x and z are clamped to a box.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour {
	
	public bool restrictToPlayerArea;
	public float moveSpeedSide;
	public float moveSpeedForward;
	public float playerHeight;
	
	Vector3 moveVectorSide;
	Vector3 moveVectorForward;
	
	public float xMin;
	public float xMax;
	public float zMin;
	public float zMax;

	void Start () {
	
		moveVectorSide = new Vector3(moveSpeedSide,0,0);
		moveVectorForward = new Vector3(0,0,moveSpeedForward);
		playerHeight = transform.position.y;
	}
	
	/// <summary>
	/// The steps are not scaled by deltaTime, so the movement speed depends on the frame rate.
	/// </summary>
	void Update () {
		
		if(Input.GetKey(KeyCode.A))
			transform.Translate(-moveVectorSide);
		if(Input.GetKey(KeyCode.D))
			transform.Translate(moveVectorSide);
		if(Input.GetKey(KeyCode.W))
			transform.Translate(moveVectorForward);
		if(Input.GetKey(KeyCode.S))
			transform.Translate(-moveVectorForward);
		
		transform.position = ClampToPlayerSpace(transform.position);
	}
	Vector3 ClampToPlayerSpace( Vector3 pos )
	{
		Vector3 newPos;
		if(restrictToPlayerArea){
			newPos.x=Mathf.Clamp(pos.x,xMin,xMax);
			newPos.z=Mathf.Clamp(pos.z,zMin,zMax);
		} else {
			newPos.x=pos.x;
			newPos.z=pos.z;
		}
		// Replacing y discards any vertical part of the translation.
		newPos.y=playerHeight;
		
		return newPos;
	}
}
