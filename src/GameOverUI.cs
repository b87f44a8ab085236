/*
 * Empty MonoBehaviour that marks the game-over UI object.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverUI : MonoBehaviour 
{
	void Start () 
	{
		
	}
}
