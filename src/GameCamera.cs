/*
 * Once at startup, enlarges the orthographic size when the screen shows fewer than devWidth world
 * units across, scaling the background by the same ratio.
 */
using UnityEngine;
using DG.Tweening;


public class GameCamera : MonoBehaviour
{
    public Transform background;

    public float devWidth = 12.8f; 

	void Start () 
	{
        UpdateOrtho();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

    void UpdateOrtho()
    {
        float cameraSize = GetComponent<Camera>().orthographicSize;
        
       
        float deviceRadio = Screen.width*1f/Screen.height;
        float width = cameraSize*2*deviceRadio;
        
        if (width < devWidth)
        {
            // For example, on a 1080x1920 screen with size 5, the ratio is 0.5625, the visible
            // width is 5.625, and the new size is 12.8/1.125 ≈ 11.38.
            float scale = devWidth / (deviceRadio * 2);

            if (background != null)
                background.localScale *= scale / cameraSize;

            cameraSize = devWidth / (deviceRadio * 2);

            GetComponent<Camera>().orthographicSize = cameraSize;
        }
        
    }
}
