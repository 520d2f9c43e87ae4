/*
 * Keeps the attached game object alive when a new scene loads.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour
{

    #region DontDestroyOnLoad

    public static DontDestroy instance = null;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
    #endregion
}
