/*
 * Eases this object toward a target on each physics step. An axis whose flag is false keeps its
 * own value, and the other axes close Snappiness of the remaining gap, so at 0.15 a gap of 10
 * units shrinks by 1.5.
 */
using UnityEngine;

public class Follow : MonoBehaviour
{

    [Range(0.05f,1f)]public float Snappiness = 0.15f;
    public bool X = true, Y = true, Z = true;
    public Vector3 Offset;
    public Transform ToFollow;
    public void FixedUpdate() 
    {
        if(ToFollow != null)
        {
            Vector3 target = Vector3.zero;
            if(!X)
                target += new Vector3(transform.position.x,0,0);
            else
                target += new Vector3(ToFollow.position.x,0,0);
            if(!Y)
                target += new Vector3(0,transform.position.y,0);
            else
                target += new Vector3(0,ToFollow.position.y,0);
            if(!Z)
                target += new Vector3(0,0,transform.position.z);
            else
                target += new Vector3(0,0,ToFollow.position.z);
            transform.position = Vector3.Lerp(transform.position, target, Snappiness);
        }
    }
}
