using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour
{
    private float accum   = 0f; // FPS accumulated over the interval
    private int frames    = 0; // Frames drawn over the interval
    private float timeleft;  // Left time for current interval
    public float updateInterval = 0.5f;
    ArrayList  sum = new ArrayList(); // Последние значения FPS
    private float count;
    bool flagStop;

    // Use this for initialization
    void Start ()
    {
        timeleft = updateInterval;
    }
	
	// Update is called once per frame
	void Update ()
	{
	    if (!flagStop)
	    {
	        // Add the current amount of frames per second to the FPS accumulated over this interval
	        timeleft -= Time.deltaTime;
	        accum += Time.timeScale/ Time.deltaTime;
	        ++frames;

	        float val = accum / frames;
	        if (sum.Count >= 50)
	        {
	            sum.RemoveAt(0);
	            sum.Add(val);
	        }
	        else
	        {
	           
	            sum.Add(val);
	        }

	        accum = 0;
	        frames = 0;
	        if (sum.Count > 49)
	        {
	            if (SummFPS() < 6)
	            {
	                flagStop = true;
	                Analytics.SendMessage(Analytics.MESSAGE_FPS_LOW6 + SceneManager.GetActiveScene().name);
	            }

	            if (SummFPS() < 8)
	            {
	                flagStop = true;
	                Analytics.SendMessage(Analytics.MESSAGE_FPS_LOW8 + SceneManager.GetActiveScene().name);
	            }
	            if (SummFPS() < 10)
	            {
	                flagStop = true;
	                Analytics.SendMessage(Analytics.MESSAGE_FPS_LOW10 + SceneManager.GetActiveScene().name);
	            }
	            if (SummFPS() < 12)
	            {
	                flagStop = true;
	                Analytics.SendMessage(Analytics.MESSAGE_FPS_LOW12 + SceneManager.GetActiveScene().name);
	            }
            }
	    }
    }

    float SummFPS()
    {
        float result = 0;
        count = 0;
        foreach (float s in sum)
        {
            result += s;
        }

        return result / sum.Count;
    }
}
