/*
 * Moves the object endlessly around a WaypointGroup's points in list order, wrapping to the first
 * after the last. Start places it on a random waypoint facing the next one, then runs FollowCo.
 * FollowCo steps toward the current target each frame and turns toward it gradually.
 */
using System.Collections;
using UnityEngine;

public class FollowWaypoints : MonoBehaviour
{
    public float speed = 1;
    public float rotationSpeed = 0.5f;
    public float distanceThreshold = 0.1f;
    public WaypointGroup waypointGroup =  default;
    private int pathIndex = default;

    private void Start()
    {
        RandomizeStartingPoint();
        StartCoroutine(FollowCo());
    }

    private IEnumerator FollowCo()
    {
        while (true)
        {
            // On the first pass the target is the start waypoint itself, so the inner loop is
            // skipped and the index moves on.
            Transform target = waypointGroup.wayPoints[pathIndex];

            while (Vector3.Distance(transform.position, target.position) > distanceThreshold)
            {
                transform.position = Vector3.MoveTowards(transform.position, target.position, Time.deltaTime * speed);

                var targetDir = target.position - transform.position;
                float step = rotationSpeed * Time.deltaTime;
                // Turns at most rotationSpeed radians per second, so the heading lags behind the
                // direction to the target.
                var dir = Vector3.RotateTowards(transform.forward, targetDir, step, 0.0f);
                Debug.DrawRay(transform.position, dir, Color.red);
                transform.rotation = Quaternion.LookRotation(dir);

                yield return new WaitForEndOfFrame();
            }

            // Increase Waypoint index
            pathIndex += 1;

            // Reset current waypoint if enough waypoint passes
            if (pathIndex == waypointGroup.wayPoints.Count)
            {
                pathIndex = 0;
            }
        }
    }

    private void RandomizeStartingPoint()
    {
        pathIndex = Random.Range(0, waypointGroup.wayPoints.Count);
        transform.position = waypointGroup.wayPoints[pathIndex].position;

        int tempIndex = pathIndex + 1;
        if (tempIndex == waypointGroup.wayPoints.Count)
        {
            tempIndex = 0;
        }
        transform.LookAt(waypointGroup.wayPoints[tempIndex]);
    }
}
