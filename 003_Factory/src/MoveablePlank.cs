/*
 * Moves a released plank in two straight legs, first to centerPoint and then to exitPoint, at a
 * fixed number of units per second, and deactivates it when it arrives.
 */
using System.Collections;
using UnityEngine;


public class MoveablePlank : MonoBehaviour
{
    public Transform centerPoint;
    public Transform exitPoint;

    public float moveToCenterSpeed = 5f;
    public float moveToExitSpeed = 2f;

    public void ExitPlank()
    {
        StartCoroutine(MoveToCenter());
    }

    IEnumerator MoveToCenter()
    {
        // Each leg ends within 0.1 units of its point; at the default speed of 5, a 2-unit leg
        // takes about 0.38 s.
        while (Vector3.Distance(transform.position, centerPoint.position) > 0.1f)
        {
            transform.position = Vector3.MoveTowards(transform.position, centerPoint.position, moveToCenterSpeed * Time.deltaTime);
            yield return null;
        }

        StartCoroutine(MoveToExit());
    }

    IEnumerator MoveToExit()
    {
        while (Vector3.Distance(transform.position, exitPoint.position) > 0.1f)
        {
            transform.position = Vector3.MoveTowards(transform.position, exitPoint.position, moveToExitSpeed * Time.deltaTime);
            yield return null;
        }
        gameObject.SetActive(false);
    }
}
