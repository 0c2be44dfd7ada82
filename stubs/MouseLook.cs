// Stand-in for the engine's standard-asset MouseLook, not the asset: it turns its object about the vertical
// axis by the Mouse X axis. Main only switches it on and off.
using UnityEngine;

public class MouseLook : MonoBehaviour
{
    public float sensitivityX = 15f;

    void Update()
    {
        transform.Rotate(new Vector3(0, Input.GetAxis("Mouse X") * sensitivityX, 0));
    }
}
