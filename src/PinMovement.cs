/*
 * Tracks one pin. It records the pin's start pose, size and colour, and measures speed as the
 * distance moved each frame. Fallen tests whether the pin lies flat, and StandUp and GoStartPos
 * reset it.
 */
using UnityEngine;

public class PinMovement : MonoBehaviour {
	public float height;
	public float halfWidth;
	public float tolerance;
	
	public int score;
	
    public float speed;
    private Vector3 earlierPos;
    private Vector3 nowPos;
    private Vector3 distanceVector;
	
	Quaternion startRotation;
	
	Color startColor;
	public Color blinkColor;
	
	Vector3 startPosition;
	
	void Start()
	{
		startRotation=transform.rotation;
		startPosition=transform.position;
		earlierPos=transform.position;
		height=collider.bounds.size.y;
		halfWidth=collider.bounds.extents.x;
		startColor=renderer.material.color;
	}
	
	void Update()
	{
		MeasureSpeed();
	}
	
	public void BlinkIfFallen()
	{
		if(Fallen())
			renderer.material.color=blinkColor;
		else
			renderer.material.color=startColor;
	}
	
	public void StandUp()
	{
		renderer.material.color=startColor;
		rigidbody.angularVelocity = new Vector3(0,0,0);
		rigidbody.velocity = new Vector3(0,0,0);
		transform.rotation = Quaternion.Euler(0,203,0);
	}
	
	public void GoStartPos()
	{
		transform.position=startPosition;
	}
	/// <summary>
	/// Casts down from the base and from a point height along the pin's own up axis. Only when both
	/// hit within halfWidth+tolerance is the pin lying down, since the top of an upright pin is too
	/// high to reach the ground.
	/// </summary>
	public bool Fallen()
	{
		
		Vector3 up = transform.up;
		up.Normalize();
		up*=height;
		
		Vector3 down = -Vector3.up;
		down.Normalize();
		down*=halfWidth+tolerance;
		
		Debug.DrawLine(transform.position,transform.position+down,Color.white);
		Debug.DrawLine(transform.position+up,transform.position+up+down,Color.white);
		
		if(Physics.Raycast(transform.position,down,halfWidth+tolerance)
		&& Physics.Raycast(transform.position+up,down,halfWidth+tolerance))
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Needs exact quaternion equality, so any small tilt counts as not standing.
	/// </summary>
	public bool Standing()
	{
		if(transform.rotation==startRotation)
			return true;
		return false;
	}
	
	/// <summary>
	/// Speed here is distance per rendered frame, not per second.
	/// </summary>
	void MeasureSpeed()
	{
		nowPos = transform.position;
		distanceVector = nowPos - earlierPos;
		speed = Mathf.Abs(distanceVector.magnitude);
		earlierPos = nowPos;
	}
}
