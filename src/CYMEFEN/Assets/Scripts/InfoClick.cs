using UnityEngine;
using UnityEngine.UI;

public class InfoClick : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    public void OnClick()
    {
        Debug.Log("image click");
    }
}
