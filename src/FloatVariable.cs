/*
 * A ScriptableObject asset that holds one float and can be created from the asset creation menu.
 */
using UnityEngine;
[CreateAssetMenu]
public class FloatVariable : ScriptableObject
{
    public float Value;
}
