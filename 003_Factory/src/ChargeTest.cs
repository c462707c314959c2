/*
 * Adds artificial CPU load by running a configurable number of float divisions in every frame's
 * Update.
 */
using UnityEngine;

public class ChargeTest : MonoBehaviour
{
    [SerializeField]
    private int nbFloatOperationPerFrame = 1500000;

    private void DoFloatOp(int i)
    {
        // At i = 0 the division yields infinity rather than throwing, because it is floating
        // point.
        float temp = 1.0f / (float)i;
    }

    private void Update()
    {
        for (int i = 0; i < nbFloatOperationPerFrame; ++i)
        {
            DoFloatOp(i);
        }
    }
}
