/*
 * Shows a random line from dialogues in a speech-bubble canvas at random intervals and turns the
 * canvas toward the main camera. A timer counts down in Count, which is repeated every 0.5 s while
 * the object is enabled. still keeps the bubble up until the object is disabled, and tutorial uses
 * shorter delays and a 12 s display.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scr_BubbleSpeech : MonoBehaviour
{
    public GameObject canvas;
    Text text;
    GameObject cam;

    float counter;

    public string[] dialogues;
    int dialogPick;

    public bool still;

    public bool tutorial;



    // Start is called before the first frame update
    void Start()
    {
        if(dialogues.Length <= 0)
        {
            // Destroy is deferred, so the rest of Start still runs this frame.
            Destroy(this);
        }
        cam = GameObject.Find("Main Camera");
        text = canvas.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>();
        canvas.SetActive(false);

        if (!still)
        {
            // A still bubble starts at 0 and shows on the first Count. The tutorial value set
            // below overrides either choice.
            counter = Random.Range(2f, 10f);
        }
        else
        {
            counter = 0;
        }

        if (tutorial)
        {
            counter = Random.Range(0.1f, 0.5f);
        }

    }

    void OnEnable()
    {
        // Runs after every enable, so Count comes back when the character stops fighting.
        InvokeRepeating("Count", 0.5f, 0.5f);
    }

    void Count()
    {
        counter -= Time.deltaTime;
        if (counter <= 0)
        {
            ShowBubble();

            // This is the int overload, so the delay is a whole number from 2 to 9.
            counter = Random.Range(2, 10);

            if(tutorial)
            {
                counter = Random.Range(0.5f, 1f);
            }
        }


        if (canvas.activeSelf)
        {
            Quaternion targetRotation = Quaternion.LookRotation(cam.transform.position - canvas.transform.position);
            // The look rotation is turned 180 degrees about the vertical axis so the canvas front
            // faces the camera.
            targetRotation *= Quaternion.Euler(0, 180, 0);
            canvas.transform.rotation = Quaternion.Slerp(canvas.transform.rotation, targetRotation, 200 * Time.deltaTime);
        }
    }

    void ShowBubble()
    {
        int pick = Random.Range(0, dialogues.Length);


        canvas.SetActive(true);
        text.text = dialogues[pick];
        // When still is set without tutorial, no hide is scheduled and the bubble stays until
        // OnDisable.
        if (!still && !tutorial)
        {
            Invoke("HideBubble", 6f);
        }
        else if(tutorial)
        {
            Invoke("HideBubble", 12f);
        }

    }

    void HideBubble()
    {
        canvas.SetActive(false);
    }

    void OnDisable()
    {
        // This also stops the repeating Count; OnEnable starts it again.
        CancelInvoke();
        HideBubble();
    }
}
