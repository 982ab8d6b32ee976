/*
 * Component with empty Start and Update hooks, so it has no behaviour.
 */
using UnityEngine;

public class ParametrData : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
