/*
 * Scene component that exposes a loadingScreen object set in the Inspector; its Start and Update
 * are empty.
 */
using UnityEngine;


public class GlobalReferences : MonoBehaviour
{
	
    public GameObject loadingScreen;
	
	void Start ()
	{
	}
	
	
	void Update ()
	{
	}
}
