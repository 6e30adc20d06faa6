/*
 * Draws the path in the editor as a closed loop. Each child of this object is a node, marked by a
 * radius-2 wire sphere and joined by a line to the previous child, with the first child joined to
 * the last.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathScript : MonoBehaviour
{
    public Color lineColor;

    List<Transform> nodeList;

    private void OnDrawGizmos()
    {
        Gizmos.color = lineColor;
        Transform[] pathTransforms = gameObject.GetComponentsInChildren<Transform>();

        // The list is rebuilt on every gizmo pass, so added, removed or reordered children show at
        // once.
        nodeList = new List<Transform>();

        for (int i = 0; i < pathTransforms.Length; i++)
        {
            if (pathTransforms[i] != gameObject.transform)
            {
                nodeList.Add(pathTransforms[i]);
            }
        }

        for (int i = 0; i < nodeList.Count; i++)
        {
            Vector3 currentNode = nodeList[i].position;
            Vector3 previousNode = Vector3.zero;

            if (i == 0 && nodeList.Count > 1)
            {
                previousNode = nodeList[nodeList.Count - 1].position;
            }
            else if (i > 0)
            {
                previousNode = nodeList[i - 1].position;
            }

            Gizmos.DrawLine(previousNode, currentNode);
            Gizmos.DrawWireSphere(currentNode, 2f);
        }

    }

}
