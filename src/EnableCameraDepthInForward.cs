using UnityEngine;

/// <summary>
/// Component that makes camera write depth in forward rendering path.
/// <para>Some effects like water make use of depth texture, but in forward rendering path depth texture can not be automatically computed. It will keep the depth of rendered object in a depth buffer which can be accessed in shader as _CameraDepthTexture. Use this component to enable that on a specific camera.</para>
/// <para>In deferred rendering path this is done by default, so this script will have no effect.</para>
/// </summary>
[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour
{
    /// <summary>
    /// Runs once. Later changes to depthTextureMode are not undone.
    /// </summary>
    void Start()
    {
        Set();
    }


    void Set()
    {
        // Only None is replaced. Any mode already set, such as DepthNormals, is left as it is
        // rather than combined with Depth.
        if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
        {
            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
        }
    }
}
