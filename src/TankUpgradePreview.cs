/*
 * Shows a preview built from one body and one head instance. UpdatePart swaps in a new instance of
 * the given prefab and hangs the head under the body when one exists. RefreshPositions then lines
 * up the two PointHeadConnect points.
 */
using UnityEngine;

public class TankUpgradePreview : MonoBehaviour
{
    private GameObject head;
    private GameObject body;

    void Start()
    {

    }

    public void UpdatePart(ButtonTankPart.TypePart type, GameObject prefabPart)
    {
        // Any type other than body is treated as a head.
        if (type == ButtonTankPart.TypePart.body)
        {
            // The head moves under the new body before the old one is destroyed at the end of
            // the frame, which would take a head still parented under it along.
            if (body)
                GameObject.Destroy(body);

            body = Instantiate(prefabPart);
            body.transform.parent = transform;
            if (head)
                head.transform.parent = body.transform;
        }
        else
        {
            if (head)
                GameObject.Destroy(head);

            head = Instantiate(prefabPart);

            if (body)
                head.transform.parent = body.transform;
            else
                head.transform.parent = transform;
        }

        RefreshPositions();
    }

    private void RefreshPositions()
    {
        if (head && body)
        {
            PointHeadConnect pointOnHead = head.GetComponent<PointHeadConnect>();
            PointHeadConnect pointOnBody = body.GetComponent<PointHeadConnect>();

            // Moves the head so its point lands on the body's point: a body point at (0,1,0) and a
            // head point at (0,-0.2,0) put the head at (0,1.2,0).
            if (pointOnHead && pointOnBody)
                head.transform.localPosition = pointOnBody.point.localPosition - pointOnHead.point.localPosition;
        }
    }
}
