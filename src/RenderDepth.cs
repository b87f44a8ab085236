/*
 * Makes the attached camera render depth and normals, also in the editor.
 */
using UnityEngine;
 
[ExecuteInEditMode]
public class RenderDepth : MonoBehaviour {
    void OnEnable(){
       GetComponent<Camera>().depthTextureMode = DepthTextureMode.DepthNormals;
    }
}
