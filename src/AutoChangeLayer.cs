/*
 * Keeps this object's layer equal to the layer picked in the inspector mask, and puts it back in
 * any frame where it differs.
 */
using UnityEngine;

public class AutoChangeLayer : MonoBehaviour
{


  
    public LayerMask Layer;
    private ConfigGame _conf;
    private	int _layerIndex;

  
    private void Start()
    {
        _conf = ConfigManager.GetConfig();
        // Turns the mask bit into a layer index by log2, so a mask of 256 gives layer 8.
        _layerIndex = (int) Mathf.Log(Layer,2);

    }


    private void Update()

    {
        if (gameObject.layer != _layerIndex)
        {
            Debug.Log("SET NEW LAYER "+_layerIndex);
            gameObject.layer = _layerIndex;
        }
    }
}
