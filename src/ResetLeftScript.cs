using UnityEngine;

public class ResetLeftScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Uses the 3D trigger callback, so it fires only for 3D colliders and not for 2D ones.
    /// </summary>
    private void OnTriggerStay(Collider collision)
    {
        collision.transform.position += new Vector3(10, 0, 0);
        Debug.LogError("He's touching me!");
    }
}
