/*
 * Copies this object's own active flag onto copyObject when it starts, is enabled and is disabled,
 * and ignores a null copyObject.
 */
using UnityEngine;

public class CopyActive : MonoBehaviour 
{
    public GameObject copyObject;

    void Start()
    {
        if (copyObject != null)
        {
            copyObject.SetActive(gameObject.activeSelf);
        }
    }

    void OnEnable()
    {
        if (copyObject != null)
        {
            copyObject.SetActive(gameObject.activeSelf);
        }
    }

    void OnDisable()
    {
        if (copyObject != null)
        {
            copyObject.SetActive(gameObject.activeSelf);
        }
    }
}
