/*
 * Defines the stat record for a tank part and a persistent, single-instance holder for the head,
 * body and team part arrays.
 */
using System;
using UnityEngine;

[Serializable]
public class TankPartInfo
{
    public string name;

    public int health;
    public int armor;

    public float damage;
    public float reloadDuration;

    public float moveSpeed;

    public GameObject prefabObject;


    /// <summary>
    /// Starts every stat at zero with no prefab, so a part made in code adds nothing until its
    /// fields are set.
    /// </summary>
    public TankPartInfo(string partName){
        name = partName;
        health = 0;
        armor = 0;

        damage = 0;
        reloadDuration = 0;

        moveSpeed = 0;

        prefabObject = null;
    }
}

public class TankPartsManager : MonoBehaviour
{
    public static TankPartsManager instance = null;

    public TankPartInfo[] partsHead;
    public TankPartInfo[] partsBody;
    public TankPartInfo[] partsTeam;


	private void Awake()
	{
		if(instance != null && instance != this){
			Destroy(gameObject);
			return;
		}
		
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	// Use this for initialization
	void Start ()
	{ 
		
	}
}
