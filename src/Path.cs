/*
 * Draws editor gizmos for a looped path built from every descendant transform of this object. Each
 * node gets a wire sphere and a line from the node before it, and the first node is joined back
 * from the last.
 */
using System.Collections.Generic;
using UnityEngine;

public class Path : MonoBehaviour
{
    public Color lineColor;
    private List<Transform> nodes = new List<Transform>();

    void OnDrawGizmos()
    {
        Gizmos.color = lineColor;
        Transform[] pathTransforms = GetComponentsInChildren<Transform>();
        nodes = new List<Transform>();
        for (int i = 0; i < pathTransforms.Length; i += 1)
        {
            // GetComponentsInChildren also returns this object's own transform, so it is skipped
            // here.
            if (pathTransforms[i] != transform)
            {
                nodes.Add(pathTransforms[i]);
            }
        }

        for (int i = 0; i < nodes.Count; i += 1)
        {
            Vector3 currentN = nodes[i].position;
            // With a single node there is no predecessor, so that node's line starts at the world
            // origin.
            Vector3 previousN = Vector3.zero;
            if (i > 0)
            {
                previousN = nodes[i - 1].position;
            }
            else if (i == 0 && nodes.Count > 1)
            {
                previousN = nodes[nodes.Count - 1].position;
            }
            Gizmos.DrawLine(previousN, currentN);
            Gizmos.DrawWireSphere(currentN, 0.3f);
        }
    }
}
