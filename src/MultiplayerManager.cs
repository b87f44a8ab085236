/*
 * Holds a player prefab reference; its Unity callbacks do nothing.
 */
using UnityEngine;

public class MultiplayerManager : MonoBehaviour
{
	public Transform playerPrefab;


    private void Start() {

    }

    private void Awake() {
        
    }

    private void Update() {
        
    }
}
