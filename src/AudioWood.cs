using UnityEngine;

public class AudioWood : MonoBehaviour {

    public AudioClip[] woodWood;
    public AudioSource audio;

    // Use this for initialization
    void Start () {
        GameObject obj = GameObject.Find("Moelkky");
        audio = obj.GetComponent<AudioSource>();
    }
	
	// Update is called once per frame
	void Update () {
	}

    void OnCollisionEnter(Collision collision) {
         
        string otherTag = collision.collider.tag;
        float speed = collision.relativeVelocity.magnitude;

        
      
        if (otherTag == "pin" || otherTag=="moelkky") {
                // Slow impacts under 2 units of speed scale the volume down, e.g. speed 0.5 gives
                // a quarter of the volume when it starts at 1.
                if(speed<2f)
                    audio.volume*=speed/2f;

                PlayWoodWood();
            
            // The volume is reset after playing so the next collision starts from full volume; the
            // clip keeps the lowered volume as its own scale.
            audio.volume = 1f;
        }
        
         

    }

    void PlayWoodWood() {
        int index = Random.Range(0, woodWood.Length);
        // Skips the clip while the shared source is still playing, so rapid collisions do not
        // stack sounds.
        if(!audio.isPlaying)
            audio.PlayOneShot(woodWood[index], audio.volume);
    }


}
