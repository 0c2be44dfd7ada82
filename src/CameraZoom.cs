using UnityEngine;

public class CameraZoom : MonoBehaviour {

    public Transform cam;
    public Transform player;

    private float mWheel;
    public float offset;
    public float startZ;
    public float maxZoom;
    public float zoomSpeed;
    public float zoomFollowSpeed;
    public float realOffset;
    public float distance;
    public bool testViewBlocked;

    private bool disableInput;
	// Use this for initialization
	void Start () {
        startZ = cam.localPosition.z;
        offset = startZ;
        // maxZoom is set in the inspector as a distance and becomes an absolute local z here, e.g.
        // startZ -5 and maxZoom 3 give 3 + (-5) = -2.
        maxZoom = startZ+maxZoom;
	}
	
	// Update is called once per frame
	void Update () {
        if(!disableInput) {
            mWheel = Input.GetAxis("Mouse ScrollWheel");
            if(mWheel!=0) {
                offset+=Time.deltaTime*zoomSpeed*mWheel;
            }

            // Keeps the zoom target between the start position and maxZoom, so scrolling can never
            // go past either end.
            offset=Mathf.Clamp(offset,startZ,maxZoom);
            realOffset=Follow(realOffset,offset,zoomFollowSpeed);
        }

        // Pulls the camera in by 0.01 per step until the raycast from the player is clear, all in
        // one frame; it stops once the camera reaches the player, so a view that stays blocked
        // cannot hold the frame.
        while(ViewBlocked() && realOffset<0f) {
            offset+=0.01f;
            realOffset+=0.01f;
            UpdateCamPos();
        }

        testViewBlocked=ViewBlocked();
        UpdateCamPos();
    }

    void UpdateCamPos() {
        Vector3 p=cam.localPosition;
        p.z=realOffset;
        cam.localPosition=p;
    }

    bool ViewBlocked() {
        Vector3 dir = cam.position-player.position;
        // The ray is extended by distance beyond the camera, so obstacles just behind the camera
        // also count as blocking.
        return Physics.Raycast(player.position,dir,dir.magnitude+distance);
    }

    /// <summary>
    /// Moves a toward b by at most speed * deltaTime per call and never overshoots, e.g. a 0, b 1,
    /// speed 2 at 0.1 s gives 0.2.
    /// </summary>
    float Follow(float a, float b, float speed=1) {

        if(a<b) {
            a+=Time.deltaTime*speed;
            if(a>b)
                a=b;
        }
        else if(a>b) {
            a-=Time.deltaTime*speed;
            if(a<b)
                a=b;
        }

        return a;
    }

    public void Deactivate() {
        // Snaps the camera back to its start offset; the clamp and follow logic are skipped until
        // Activate is called.
        realOffset=startZ;
        disableInput=true;
    }

    public void Activate() {
        disableInput=false;
    }
}
