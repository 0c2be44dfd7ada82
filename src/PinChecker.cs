/*
 * Sets pinsHere while a collider tagged pin stays in this trigger and clears it when one leaves.
 */
using UnityEngine;

public class PinChecker : MonoBehaviour {
	
	public bool pinsHere;
	
	void Start()
	{
		
	}
	
	void Update()
	{
		
	}
	
	void OnTriggerStay(Collider collider)
	{
		if(collider.tag=="pin")
			pinsHere=true;
	}
	
	void OnTriggerExit(Collider collider)
	{
		if(collider.tag=="pin")
			pinsHere=false;
	}
}
