/*
 * Keeps a list of objects in physical contact, adding them on enter and removing them on exit.
 * Triggers are tracked the same way only when touchTriggers is set. The tag queries first prune
 * entries whose objects were destroyed, then scan the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollisionHandler : MonoBehaviour
{
    public List<GameObject> touching;
    public bool touchTriggers = false;

    void OnCollisionEnter(Collision collision)
    {
        // An object whose several colliders enter is added once per contact. Remove drops one
        // matching entry per exit.
        touching.Add(collision.collider.gameObject);
    }

    void OnCollisionExit(Collision collision)
    {
        touching.Remove(collision.collider.gameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        if (touchTriggers)
        {
            touching.Add(other.gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (touchTriggers)
        {
            touching.Remove(other.gameObject);
        }
    }

    private void Validate()
    {
        // The index advances only when nothing was removed, so the element that shifts into slot i
        // is checked too.
        for (int i = 0; i < touching.Count; )
        {
            // A destroyed object's reference stays in the list but converts to false.
            if (!touching[i])
            {
                touching.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }

    public bool isTouchingTag(string tag)
    {
        Validate();
        for (int i = 0; i < touching.Count; i++)
        {
            if (touching[i].CompareTag(tag))
            {
                return true;
            }
        }
        return false;
    }

    public List<GameObject> GetTouchingTag(string tag)
    {
        Validate();
        List<GameObject> objsTouching = new List<GameObject>();

        for (int i = 0; i < touching.Count; i++)
        {
            if (touching[i].CompareTag(tag))
            {
                objsTouching.Add(touching[i]);
            }
        }
        return objsTouching;
    }
}
