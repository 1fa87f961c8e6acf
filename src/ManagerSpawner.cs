/*
 * Instantiates each prefab in managerList once at Start, then destroys its own game object.
 */
#region Include

using UnityEngine;

#endregion

#region ManagerSpawner

public class ManagerSpawner : MonoBehaviour 
{
    #region Members
    public GameObject[] managerList;
    #endregion

	#region MonoBehavior Methods

	void Start () 
    {
        foreach(var manager in managerList)
        {
            Instantiate(manager);
        }
        Destroy(gameObject);
	}
	#endregion

}

#endregion
