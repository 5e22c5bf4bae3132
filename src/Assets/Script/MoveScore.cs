/*
 * Moves its object upward each frame and shows a score as tens and units digit materials. Frames
 * are counted from the first Update, and speed stays 0 until OnStart is called. After 120 frames,
 * Destroy(this) removes only this component, so the object stops moving but stays in the scene.
 */
using UnityEngine;

public class MoveScore : MonoBehaviour
{
    public Material[] mats;
    public GameObject dec;
    public GameObject ed;
    private float speed;
    private int counter = 0;
    private int coutScore;
    private int cadrCount = 120;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        counter++;
        Vector3 pos = gameObject.transform.position;
        pos.y += speed;
        gameObject.transform.position = pos;
        if (counter == cadrCount)
        {
            Destroy(this);
        }
    }

    public void OnStart()
    {
        speed = 0.04f;
    }

    public void SetCountScore(int score)
    {
        coutScore = score;
        // The score is split with integer division. For example, 47 gives 4 and 7, and 123 gives 2
        // and 3. A tens digit of 0, as for 7, uses mats[10] instead, so mats needs at least 11
        // entries.
        int dec_int = Mathf.FloorToInt(score / 10) % 10;
        int ed_int = score % 10;
        dec.GetComponent<Renderer>().material = mats[dec_int != 0 ? dec_int : 10];
        ed.GetComponent<Renderer>().material = mats[ed_int];
    }
}
