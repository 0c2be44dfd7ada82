/*
 * Controls the thrown piece. While it is unthrown in Walking or Throwing, it fades toward
 * startFadeValue when PinChecker reports pins, and A and D rotate it during Throwing. Throw
 * detaches it from the player and applies force and spin, and GoToPlayer reattaches it without
 * physics. speed is the distance moved in each physics step.
 */
using UnityEngine;

public class MoelkkyMovement : MonoBehaviour {
	
	public float turnSpeed;
	public float throwAngle;
	public Main main;
	public float speed;
	Vector3 earlierPos;
	Vector3 nowPos;
	Vector3 distanceVector;
	
	GameObject player;
	public PinChecker pinChecker;
	
	public float fadeValue;
	public float fadeSpeed;
	float opacity;
	float startFadeValue;
	
	public float spinMin;
	public float spinFactor;
	public float spinRandom;
	
	float spin;
	
	void Start()
	{
		// Keeps the inspector value as the lowest opacity, so opacity is clamped between it and 1.
		startFadeValue=fadeValue;
		fadeValue=1f;
		opacity=1f;
		earlierPos=transform.position;
		player = GameObject.Find("Player");
		
		GoToPlayer();
	}
	
	void Update()
	{
		if(main.step=="Throwing" || main.step=="Walking")
		{
			if(!main.thrown){
				
				if(pinChecker.pinsHere==true){
					fadeValue=startFadeValue;
				} else {
					fadeValue=1f;
				}
				if(opacity<fadeValue)
					opacity+=Time.deltaTime*fadeSpeed;
				if(opacity>fadeValue)
					opacity-=Time.deltaTime*fadeSpeed;
					
				opacity=Mathf.Clamp(opacity,startFadeValue,1f);
				
				if(main.step!="Walking")
				{
					if(Input.GetKey(KeyCode.A))
						transform.Rotate(new Vector3(0,0,turnSpeed));
					if(Input.GetKey(KeyCode.D))
						transform.Rotate(new Vector3(0,0,-turnSpeed));
				}
			}
		}
		
		SetTransparency(opacity);
		
		// A piece that falls below y -50 is returned to the player.
		if(transform.position.y < -50)
			GoToPlayer();
	}
	
	public void Throw(float force)
	{
		
		//fade
		opacity=1f;
		fadeValue=1f;
		
		//parenting
		transform.parent = null;
		
		//going physical
		rigidbody.useGravity = true;
		
		//forward vector
		Vector3 vec = player.transform.forward;
		vec.Normalize();
		// Tilts the aim upward before scaling; for example, forward (0,0,1) with throwAngle 0.5
		// becomes (0,0.5,1), which is normalized and then multiplied by force.
		vec += Vector3.up * throwAngle;
		vec.Normalize();
		vec*=force;
		
		Vector3 angularMoment = new Vector3(1,0,0);
		// For example, force 3000 and spinFactor 0.01 give 10. That is raised to spinMin if lower,
		// then scaled by a random factor within ±spinRandom/2.
		spin = (force-2000f)*spinFactor;
		if(spin<spinMin)
			spin=spinMin;
		Debug.Log(spin);
		spin*=Random.Range(1f-spinRandom/2f,1f+spinRandom/2f);
		angularMoment*=spin;
		Debug.Log(spin);
		
		//throwing
		rigidbody.AddForce(vec);
		rigidbody.AddTorque(angularMoment);
	}
	
	public void GoToPlayer()
	{
		transform.parent = player.transform;
		rigidbody.useGravity=false;
		rigidbody.velocity = new Vector3(0,0,0);
		rigidbody.angularVelocity = new Vector3(0,0,0);
		transform.position = player.transform.position;
		transform.rotation = player.transform.rotation;
	}
	
	void FixedUpdate () {
		MeasureSpeed();
	}
	void MeasureSpeed()
	{
		nowPos = transform.position;
		distanceVector = nowPos - earlierPos;
		speed = Mathf.Abs(distanceVector.magnitude);
		earlierPos = nowPos;
	}
	
	void SetTransparency(float t)
	{
		Color col = renderer.material.color;
		col.a=t;
		renderer.material.color=col;
	}
}
