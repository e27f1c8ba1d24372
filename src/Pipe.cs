/*
 * Moves the object left at ScreenSpeed units per second and destroys it once its x passes
 * DeadZone, so pipes that have gone past do not pile up.
 */
using UnityEngine;

public class Pipe : MonoBehaviour
{
    public float ScreenSpeed = 8f;
    public float DeadZone = -14f;

    void Update()
    {
        transform.position = transform.position + (Vector3.left * ScreenSpeed * Time.deltaTime);
        if(transform.position.x < DeadZone)
        {
            Destroy(gameObject);
        }
    }
}
