using UnityEngine;

/// <summary>
/// Holds a text reference set in the Inspector; Start and Update do nothing.
/// </summary>
public class EndThron : MonoBehaviour {
    public GameObject text;
    // Use this for initialization
    void Start () {
    
    }
    
    // Update is called once per frame
    void Update () {
    
    }
}
