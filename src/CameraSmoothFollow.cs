/*
 * Moves the camera each physics step toward a target. X eases toward the target when enabled. Y
 * eases toward the target while the runner sprints, and toward a fixed height otherwise. Z keeps
 * whatever Start set.
 */
using UnityEngine;

public class CameraSmoothFollow : MonoBehaviour
{

    public GameObject cameraTarget;
    public float smoothTime = 0.1f;
    public bool cameraFollowX = true;
    public bool cameraFollowY = true;
    /// <summary>
    /// Holds the SmoothDamp speed between steps. X and y each keep their own state, so the two axes
    /// ease independently.
    /// </summary>
    Vector2 velocity;

    public float maxFOV;
    public float minFOV;
    public float destinationFOV;

    Camera mainCamera;

    public float shakeAmount = 0.3f;
    public float decreaseFactor = 1f;

    Vector3 cameraTargetdestination;
    public float cameraShiftSpeed;
    public Vector3 cameraTargetMaxPos;
    public Vector3 cameraTargetMinPos;
    public float shakeTimer;
    public float constantYPos;
    private void Start()
    {
        mainCamera = GetComponent<Camera>();

        // Snaps to the target's full position, Z included. Because FixedUpdate never changes Z,
        // the camera keeps this depth.
        mainCamera.transform.position = cameraTarget.transform.position;
    }

    /// <summary>
    /// Only records the duration and strength into shakeTimer and shakeAmount.
    /// </summary>
    public void ShakeCamera(float time, float intensity)
    {
        this.shakeTimer = time;
        this.shakeAmount = intensity;
    }

    private void FixedUpdate()
    {
     
        Vector3 destinationPos = transform.position;
        float destinationFOV = mainCamera.fieldOfView;
        if(cameraFollowX)
        {
            destinationPos.x = Mathf.SmoothDamp(transform.position.x, cameraTarget.transform.position.x, ref velocity.x, smoothTime);
        }
        // With smoothTime at 0.1, either Y branch trails its goal by roughly a tenth of a second.
        if (Runner.isSprinting)
        {
            destinationPos.y = Mathf.SmoothDamp(transform.position.y, cameraTarget.transform.position.y, ref velocity.y, smoothTime);
        }
        else
        {
            destinationPos.y = Mathf.SmoothDamp(transform.position.y, constantYPos, ref velocity.y, smoothTime);
        }

        transform.position = destinationPos;
    }
}
